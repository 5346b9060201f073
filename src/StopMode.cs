/// <summary>
/// How an animation stops: at the end of its current loop, or at once.
/// </summary>
public enum StopMode
{
    FinishLoop,
    Interrupt,
}
