/// <summary>
/// The tabs of the gallery screen, in the order of MenuScreenGallery's tab array, which it indexes
/// with these values; Block is the first tab and Help the last.
/// </summary>
public enum GalleryTab
{
	Block,
	Maya,
	Robot,
	Music,
	Achievement,
	Options,
	Help,
}
