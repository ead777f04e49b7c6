/*
 * Report display mode: a list view or a paged view.
 */
namespace  SoldeVik.IxdaVan.Tools.FeatureReport
{
	public enum ViewType
	{
		List,
		Page
	}
}
