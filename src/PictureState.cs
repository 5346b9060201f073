/// <summary>
/// A gallery picture (Maya or robot): not earned yet, earned (shown as new), or looked at in the
/// gallery. The order is the order of progress.
/// </summary>
public enum PictureState
{
	Locked,
	Unlocked,
	Viewed,
}
