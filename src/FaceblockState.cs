/// <summary>
/// A faceblock in the gallery: not met yet, met in a level (shown as new), or looked at in the
/// gallery. The order is the order of progress.
/// </summary>
public enum FaceblockState
{
	Locked,
	Unlocked,
	Viewed,
}
