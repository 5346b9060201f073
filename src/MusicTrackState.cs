/// <summary>
/// A gallery music track as the profile knows it: not heard yet, heard in play, or listened to in
/// the gallery.
/// </summary>
public enum MusicTrackState
{
	Locked,
	Unlocked,
	Viewed,
}
