/*
 * Chooses whether a cut-off value is absolute or relative.
 */
namespace SoldeVik.IxdaVan.Tools.ConcaveHull
{
	public enum CutOffMode
	{
		Absolute = 1,
		Relative = 2
	}
}
