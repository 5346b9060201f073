// Stand-in for the MiniJSON plug-in: BtmBlockGroup.cs names its namespace in a using line and calls nothing in it,
// so the namespace holds only this marker.
namespace MiniJSON
{
	internal static class Json
	{
	}
}
