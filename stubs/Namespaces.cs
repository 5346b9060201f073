// Stand-in for the plug-in namespaces Lacquer and ScB: game files name them in a using line and take nothing from them.
// A namespace only reaches another assembly through a type in it, hence the one internal marker class in each.
namespace Lacquer
{
	internal static class NamespaceMarker
	{
	}
}

namespace ScB
{
	internal static class NamespaceMarker
	{
	}
}
