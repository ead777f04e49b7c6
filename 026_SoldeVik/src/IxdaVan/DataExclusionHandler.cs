/*
 * Handles renderers implementing IDataExclusion by removing any exclusion clause rather than
 * rewriting it for the transformed table.
 */
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Utilities;

namespace IxdaVan
{
	/// <summary>
	/// Summary description for DataExclusionHandler.
	/// </summary>
	internal sealed class DataExclusionHandler : FeatureRendererBase
	{
		public DataExclusionHandler(bool a)
			: base(a)
		{
		}


		public override bool __n0b3edbad315b449626d018b2(IFeatureRenderer pRend)
		{
			return pRend is IDataExclusion;
		}


		public override bool __n484a6faa015631815fedf69a(IFeatureRenderer pRend, TableTransformationInfo info)
		{
			IDataExclusion modifier = pRend as IDataExclusion;
			if (modifier.ExclusionClause.Length == 0)
			{
				return true;
			}
			else
			{
				// A non-empty clause is dropped and false is returned, so such a renderer comes
				// out unfiltered and flagged as not fully converted.
				modifier.ExclusionClause = "";
				return false;
			}
		}
	}
}
