/// <summary>
/// Shared base for layers and groups, holding a name, an index and a depth.
/// </summary>
public abstract class PsdElement
{
	public string name;
	public int index;
	public int depth;
}
