/// <summary>
/// An entry of BtmInputManager's listener stack; only the top entry may listen.
/// </summary>
public class BtmInputListener
{
	public InputListenerType type { get; private set; }

	//////////
	public BtmInputListener(InputListenerType _type)
	{
		type = _type;
	}
}
