// Stand-in for Algorithms.HeuristicFormula (path-finder plug-in): the distance estimates a grid path search can use.
namespace Algorithms
{
	public enum HeuristicFormula
	{
		Manhattan = 1,
		MaxDXDY = 2,
		DiagonalShortCut = 3,
		Euclidean = 4,
		EuclideanNoSQR = 5,
	}
}
