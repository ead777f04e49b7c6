/*
 * Holds the polygon split tool's inputs on top of the shared conversion parameters: the split
 * method, the source feature or graphics layer, selection use, and where buffer distances come
 * from.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Properties;

namespace IxdaVan
{
    internal sealed class SplitPolygonsParameters : FeatureConversionParameters
    {
        public SplitPolygonsMethod Method { get; set; }
        public IFeatureLayer SourceLayer { get; set; }
        public IGraphicsLayer GraphicsLayer { get; set; }
        public bool UseSourceSelection { get; set; }
        public SplitPolygonsBufferSource BufferSource { get; set; }
        public string BufferFieldName { get; set; }
        /// <summary>
        /// SplitPolygonsTool.Run rewrites BufferDistance and this unit in place to meters or
        /// decimal degrees.
        /// </summary>
        public double BufferDistance { get; set; }
        public esriUnits BufferUnits { get; set; }
    }
}
