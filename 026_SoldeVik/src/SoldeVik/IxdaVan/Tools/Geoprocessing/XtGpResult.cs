/*
 * Outcome of a geoprocessing run: success, cancelled or failed, Success being zero.
 */
namespace SoldeVik.IxdaVan.Tools.Geoprocessing
{
	public enum XtGpResult
	{
		Success,
		Cancel,
		Failure
	}
}
