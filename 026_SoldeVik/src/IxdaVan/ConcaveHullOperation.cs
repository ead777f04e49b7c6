/*
 * Produces polygon output by running the concave hull aggregation over grouped features.
 * ConvertFeatures copies the tool parameters into CutOffOptions and passes them, together with the
 * input layer's table and selection flag, to a GroupAggregateOperator.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Algorithms.ArcGIS;
using SoldeVik.IxdaVan.Tools.ConcaveHull;

namespace IxdaVan
{
    internal sealed class ConcaveHullOperation : GroupedConverter<ConcaveHullParams>
    {
        public ConcaveHullOperation(ConcaveHullParams parameters) : base(parameters)
        {
        }
        protected override ESRI.ArcGIS.Geometry.esriGeometryType GeometryType
        {
            get { return ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon; }
        }

        protected override GroupedRowOperation ConvertFeatures(IFeatureClass input, GroupConverterData gcd)
        {
            // ClustersAllowed feeds ClipStart and HolesAllowed feeds KeepOriginal; the cut-off
            // mode is cast directly, so its numeric values must line up with CutOffMode.
            var cutOffOptions = new CutOffOptions
            {
                CutOff = (CutOffMode) (Parameters.CutOffMode),
                Scale = Parameters.CutOffValue,
                ClipStart = Parameters.ClustersAllowed,
                KeepOriginal = Parameters.HolesAllowed
            };

            return new GroupAggregateOperator(Parameters.InputLayer as IAttributeTable, Parameters.UseSelected,
                                              cutOffOptions, null, input, gcd);
        }
    }
}
