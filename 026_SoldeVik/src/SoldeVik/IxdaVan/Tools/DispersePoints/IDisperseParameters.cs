/*
 * Carries the inputs and outputs of a point-dispersal run: an input feature layer with OID, X and
 * Y field indexes, read-only tolerance and radius, output point and line feature classes, and a
 * dictionary of result geometries keyed by integer.
 */
using SoldeVik.Utils.Configurator.Configs;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Tools.DispersePoints
{
	public interface IDisperseParameters
	{
		IFeatureLayer InputLayer { get; set; }

		bool UseSelectedFeatures { get; set; }

		double RealTolerance { get; }
		
		double RealDisperseRadius { get; }

		DispersePattern Pattern { get; set; }

		int OIDFieldIndex { get; set; }

		int XFieldIndex { get; set; }

		int YFieldIndex { get; set; }

		IFeatureClass OutputPointsFC { get; set; }

		IFeatureClass OutputLinesFC { get; set; }

		List<int> FieldMapping { get; set; }

		Dictionary<int, IGeometry> OutputPoints { get; set; }
	}
}
