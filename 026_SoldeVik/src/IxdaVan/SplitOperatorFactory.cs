using System;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan
{
    internal sealed class SplitOperatorFactory
    {
        /// <summary>
        /// Creates a splitter instance.
        /// </summary>
        /// <param name="method">The method of splitting.</param>
        /// <param name="geometryType">Type of the geometry.</param>
        /// <returns></returns>
        /// <exception cref="System.NotSupportedException">The method of splitting is not supported.</exception>
        public static GeometryReaderBase CreateOperator( SplitMultipartMethod method, esriGeometryType geometryType )
        {
            switch ( method )
            {
                case SplitMultipartMethod.AdjacentPolylines:
                    return CreateAdjacentSplitter( geometryType );
                case SplitMultipartMethod.OverlappingPolygons:
                    return CreateOverlappingSplitter( geometryType );
                default:
                    throw new NotSupportedException( StringLookup.Decrypt( "", 59083 ) );
            }
        }

        /// <summary>
        /// Creates a splitter of multipart adjacent features.
        /// </summary>
        /// <param name="geometryType">Type of the geometry.</param>
        /// <exception cref="NotSupportedException">The geometry type is not supported by this method of splitting.</exception>
        private static GeometryReaderBase CreateAdjacentSplitter( esriGeometryType geometryType )
        {
            switch ( geometryType )
            {
                case esriGeometryType.esriGeometryPolyline:
                    return new BufferedGeometryReader();
                case esriGeometryType.esriGeometryPolygon:
                    return new PolygonNormalizer();
                default:
                    throw new NotSupportedException( StringLookup.Decrypt( "", 61674 ) );
            }
        }

        /// <summary>
        /// Creates a splitter of multipart overlapping features.
        /// </summary>
        /// <param name="geometryType">Type of the geometry.</param>
        /// <exception cref="NotSupportedException">The geometry type is not supported by this method of splitting.</exception>
        private static GeometryReaderBase CreateOverlappingSplitter( esriGeometryType geometryType )
        {
            switch ( geometryType )
            {
                case esriGeometryType.esriGeometryMultipoint:
                    return new MultipointGeometryConverter();
                case esriGeometryType.esriGeometryPoint:
                    return new IdentityGeometryConverter();
                case esriGeometryType.esriGeometryPolyline:
                    return new PolylineReader();
                case esriGeometryType.esriGeometryPolygon:
                    return new RingToPolygonConverter();
                default:
                    throw new NotSupportedException( StringLookup.Decrypt( "", 61674 ) );
            }
        }
    }
}
