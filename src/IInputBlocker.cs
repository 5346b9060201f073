/// <summary>
/// Something that keeps actors from taking the input focus while it runs (BtmLevel.DeclareInputBlocker).
/// </summary>
public interface IInputBlocker
{
	bool IsBlockingInput();
}
