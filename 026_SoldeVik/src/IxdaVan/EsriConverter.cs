using System;
using System.Collections.Generic;
using System.Linq;

using SoldeVik.Utils;
using SoldeVik.Utils.Configurator.Configs;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;

namespace IxdaVan
{
    /// <summary>
    /// Provides methods for converting KML elements to ArcObjects geometries and field definitions
    /// </summary>
    internal class EsriConverter
    {
        private static readonly Dictionary<Type, esriFieldType> sFieldTypesByType = new Dictionary<Type, esriFieldType>
        {
            { typeof(string), esriFieldType.esriFieldTypeString },
            { typeof(int), esriFieldType.esriFieldTypeInteger },
            { typeof(uint), esriFieldType.esriFieldTypeInteger },
            { typeof(short), esriFieldType.esriFieldTypeSmallInteger },
            { typeof(ushort), esriFieldType.esriFieldTypeSmallInteger },
            { typeof(float), esriFieldType.esriFieldTypeSingle },
            { typeof(double), esriFieldType.esriFieldTypeDouble },
            { typeof(bool), esriFieldType.esriFieldTypeSmallInteger }
        };
        private static readonly Dictionary<esriFieldType, Type> sTypesByFieldType = new Dictionary<esriFieldType, Type>
        {
            { esriFieldType.esriFieldTypeSmallInteger, typeof(int) },
            { esriFieldType.esriFieldTypeInteger, typeof(int) },
            { esriFieldType.esriFieldTypeSingle, typeof(float) },
            { esriFieldType.esriFieldTypeDouble, typeof(double) },
            { esriFieldType.esriFieldTypeString, typeof(string) },
            { esriFieldType.esriFieldTypeDate, typeof(string) },
            { esriFieldType.esriFieldTypeOID, typeof(string) },
            { esriFieldType.esriFieldTypeGeometry, null },
            { esriFieldType.esriFieldTypeBlob, null },
            { esriFieldType.esriFieldTypeRaster, null },
            { esriFieldType.esriFieldTypeGUID, typeof(string) },
            { esriFieldType.esriFieldTypeGlobalID, typeof(string) },
            { esriFieldType.esriFieldTypeXML, null }
        };
        /// <summary>
        /// Converts <see cref="Coordinate"/> instance to
        /// <see cref="IPoint"/>
        /// </summary>
        /// <param name="pPoint"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPoint ToEsriPoint(Coordinate pPoint, bool pDoCheckZCoordinates)
        {
            if (pPoint == null)
                return null;

            IPoint vPoint = new PointClass();
            vPoint.PutCoords(pPoint.X, pPoint.Y);

            if (pDoCheckZCoordinates)
                vPoint.Z = pPoint.Z;

            return vPoint;
        }
        /// <summary>
        /// Transforms specified <see cref="CoordinateList"/> into a point collection of the given geometry type
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pGeometry"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        private static T ToPointCollection<T>(CoordinateList pGeometry, bool pDoCheckZCoordinates) where T : IPointCollection, new()
        {
            T vResult = new T();

            List<Coordinate> vGeometry = pGeometry.Coordinates;
            if (vGeometry == null)
                return vResult;

            object vMissing = Type.Missing;
            foreach (IPoint vPoint in vGeometry.Select(vPoint => ToEsriPoint(vPoint, pDoCheckZCoordinates)))
            {
                vResult.AddPoint(vPoint, ref vMissing, ref vMissing);
            }

            return vResult;
        }
        /// <summary>
        /// Transforms specified instance of <see cref="List{LineString}"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pPaths"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToPointList(List<LineString> pPaths, bool pDoCheckZCoordinates)
        {
            if (pPaths == null || pPaths.Count == 0)
            {
                return null;
            }

            IGeometryCollection vResult = new PolylineClass();
            foreach (PathClass pPath in from path in pPaths select ToPointCollection<PathClass>(path.Coordinates, pDoCheckZCoordinates))
            {
                object vMissing = Type.Missing;
                vResult.AddGeometry(pPath, ref vMissing, ref vMissing);
            }

            return vResult as IPolyline;
        }
        /// <summary>
        /// Transforms specified instance of <see cref="LineString"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pPolyline"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToPolyline(LineString pPolyline, bool pDoCheckZCoordinates)
        {
            return ToPointCollection<PolylineClass>(pPolyline.Coordinates, pDoCheckZCoordinates);
        }
        /// <summary>
        /// Transforms specified instance of <see cref="List{LinearRing}"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pRings"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToPointList(List<LinearRing> pRings, bool pDoCheckZCoordinates)
        {
            if (pRings == null || pRings.Count == 0)
            {
                return null;
            }

            IGeometryCollection vResult = new PolylineClass();
            foreach (PathClass vPath in from ring in pRings select ToPointCollection<PathClass>(ring.Coordinates, pDoCheckZCoordinates))
            {
                object vMissing = Type.Missing;
                vResult.AddGeometry(vPath, ref vMissing, ref vMissing);
            }

            return vResult as IPolyline;
        }
        /// <summary>
        /// Transforms specified instance of <see cref="LinearRing"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pRing"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToPolylineFromSection(LinearRing pRing, bool pDoCheckZCoordinates)
        {
            return ToPointCollection<PolylineClass>(pRing.Coordinates, pDoCheckZCoordinates);
        }
        /// <summary>
        /// Transforms specified instance of <see cref="KmlTrack"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pSegPolyline"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToPath(KmlTrack pSegPolyline, bool pDoCheckZCoordinates)
        {
            if (pSegPolyline == null)
            {
                return null;
            }

            IGeometryCollection vResult = new PolylineClass();
            {
                PathClass vPath = new PathClass();
                IPointCollection vPointCollection = vPath;
                object vMissing = Type.Missing;
                foreach (IPoint pPoint in pSegPolyline.Timestamps.Select(pPoint => ToEsriPoint(pPoint, pDoCheckZCoordinates)))
                {
                    vPointCollection.AddPoint(pPoint, ref vMissing, ref vMissing);
                }
                vResult.AddGeometry(vPath, ref vMissing, ref vMissing);
            }

            return vResult as IPolyline;
        }
        /// <summary>
        /// Transforms specified instance of <see cref="MultiTrack"/> to
        /// <see cref="IPolyline"/>
        /// </summary>
        /// <param name="pSegPolygon"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolyline ToMultiPolyline(MultiTrack pSegPolygon, bool pDoCheckZCoordinates)
        {
            if (pSegPolygon == null || pSegPolygon.Tracks == null || pSegPolygon.Tracks.Count == 0)
            {
                return null;
            }

            object vMissing = Type.Missing;
            IGeometryCollection vResult = new PolylineClass();
            if (!pSegPolygon.Interpolate)
            {
                foreach (KmlTrack pPolyline in pSegPolygon.Tracks)
                {
                    PathClass vPath = new PathClass();
                    IPointCollection vPointCollection = vPath;
                    foreach (IPoint pPoint in pPolyline.Timestamps.Select(pPoint => ToEsriPoint(pPoint, pDoCheckZCoordinates)))
                    {
                        vPointCollection.AddPoint(pPoint, ref vMissing, ref vMissing);
                    }
                    vResult.AddGeometry(vPath, ref vMissing, ref vMissing);
                }
            }
            else
            {
                PathClass vPath = new PathClass();
                IPointCollection vPointCollection = vPath;
                foreach (IPoint pPoint in pSegPolygon.Tracks.SelectMany(pPolyline => pPolyline.Timestamps).Select(pPoint => ToEsriPoint(pPoint, pDoCheckZCoordinates)))
                {
                    vPointCollection.AddPoint(pPoint, ref vMissing, ref vMissing);
                }
                vResult.AddGeometry(vPath, ref vMissing, ref vMissing);
            }

            return vResult as IPolyline;
        }
        /// <summary>
        /// Transforms specified instances of <see cref="KmlTrack"/> to a collection of <see cref="IPoint"/>
        /// </summary>
        /// <param name="pPolylines"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static List<IPoint> ToPointList(List<KmlTrack> pPolylines, bool pDoCheckZCoordinates)
        {
            if (pPolylines == null || pPolylines.Count == 0)
            {
                return null;
            }

            List<IPoint> vResult = new List<IPoint>();
            foreach (KmlTrack pPolyline in pPolylines)
            {
                vResult.AddRange(pPolyline.Timestamps.Select(pPoint => ToEsriPoint(pPoint, pDoCheckZCoordinates)));
            }

            return vResult;
        }
        /// <summary>
        /// Converts <see cref="PolygonElement"/> instance to
        /// <see cref="IPolygon"/>
        /// </summary>
        /// <param name="pShape"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolygon ToPolygon(PolygonElement pShape, bool pDoCheckZCoordinates)
        {
            IPolygon vReturnValue = new PolygonClass();
            IGeometryCollection vGeometry = vReturnValue as IGeometryCollection;
            IPointCollection vPoints = ToPointCollection<RingClass>(pShape.OuterBoundary.Coordinates, pDoCheckZCoordinates);
            object vMissing = Type.Missing;
            if (vGeometry != null)
            {
                vGeometry.AddGeometry((IGeometry)vPoints, ref vMissing, ref vMissing);
            }

            foreach (IPointCollection vPoint in pShape.InnerBoundaries.Select(pRing => ToPointCollection<RingClass>(pRing.Coordinates, pDoCheckZCoordinates)))
            {
                vGeometry?.AddGeometry((IGeometry)vPoint, ref vMissing, ref vMissing);
            }

            return vReturnValue;
        }
        /// <summary>
        /// Converts list of <see cref="PolygonElement" /> instances to
        /// <see cref="IPolygon"/>
        /// </summary>
        /// <param name="pShapes"></param>
        /// <param name="pDoCheckZCoordinates"></param>
        /// <returns></returns>
        internal static IPolygon ToPointList(List<PolygonElement> pShapes, bool pDoCheckZCoordinates)
        {
            if (pShapes == null || pShapes.Count == 0)
            {
                return null;
            }

            IPolygon vReturnValue = new PolygonClass();
            IGeometryCollection vGeometry = (IGeometryCollection)vReturnValue;
            foreach (PolygonElement pShape in pShapes)
            {
                IPointCollection vPoints = ToPointCollection<RingClass>(pShape.OuterBoundary.Coordinates, pDoCheckZCoordinates);
                object vMissing = Type.Missing;
                vGeometry.AddGeometry((IGeometry)vPoints, ref vMissing, ref vMissing);

                foreach (IPointCollection vPoints2 in pShape.InnerBoundaries.Select(pRing => ToPointCollection<RingClass>(pRing.Coordinates, pDoCheckZCoordinates)))
                {
                    vGeometry.AddGeometry((IGeometry)vPoints2, ref vMissing, ref vMissing);
                }
            }

            return vReturnValue;
        }
        /// <summary>
        /// Converts a size in display pixels to points
        /// </summary>
        /// <param name="pSizeInPixel">Size in pixels of display</param>
        /// <returns>size in points, or 0.01 when the result is zero</returns>
        internal static double ScaleToMapUnits(double pSizeInPixel)
        {
            WindowDpiReader vSMap = new WindowDpiReader(IntPtr.Zero);

            double vGroundPixelSize = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(pSizeInPixel / vSMap.Dpi, esriUnits.esriInches, esriUnits.esriPoints);
            if (Math.Abs(vGroundPixelSize - 0d) < double.Epsilon)
                return 0.01;

            return vGroundPixelSize;
        }
        /// <summary>
        /// Converts a size in points to display pixels
        /// </summary>
        /// <param name="pSizeInPoints">Size in <see cref="esriUnits.esriPoints"/></param>
        /// <returns>size in display pixels, rounded to two decimals</returns>
        internal static double ToRoundedDisplayLength(double pSizeInPoints)
        {
            WindowDpiReader vSMap = new WindowDpiReader(IntPtr.Zero);
            float vPixelValue = vSMap.Dpi; //pixels per Inch
            var vInches = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(pSizeInPoints, esriUnits.esriPoints, esriUnits.esriInches);
            return Math.Round(vPixelValue*vInches, 2);
        }
        internal static SchemaField ToEsriField(FieldDescriptor2 pFieldScheme)
        {
            esriFieldType vType;
            if (!sFieldTypesByType.TryGetValue(pFieldScheme.Type, out vType))
                return null;

            return new SchemaField(pFieldScheme.Name, vType);
        }
        /// <summary>
        /// Transforms specified instance of <see cref="FieldDescriptor3"/> to 
        /// <see cref="SimpleData"/>. If transformation failed it returns null
        /// </summary>
        /// <param name="pField"></param>
        /// <param name="pValue"></param>
        /// <returns></returns>
        internal static SimpleData ToFieldValue(FieldDescriptor3 pField, object pValue)
        {
            bool vCanGetType = sTypesByFieldType.TryGetValue(pField.Type, out Type vType);
            if (!vCanGetType || vType == null)
                return null;

            return new SimpleData {Name = pField.Name, Value = pValue};
        }
        /// <summary>
        /// Transforms specified instance of <see cref="IField"/> to 
        /// <see cref="FieldDescriptor2"/>. If transformation failed it returns null
        /// </summary>
        /// <param name="pField"></param>
        /// <returns></returns>
        internal static FieldDescriptor2 ToFieldDescriptor(IField pField)
        {
            bool vCanGetType = sTypesByFieldType.TryGetValue(pField.Type, out Type vType);
            if (!vCanGetType || vType == null)
                return null;

            return new FieldDescriptor2 {Name = pField.Name, DisplayName = pField.AliasName, Type = vType};
        }
        /// <summary>
        /// Transforms specified instance of collection of <see cref="FieldDescriptor3"/> and <see cref="IFeature"/> to
        /// <see cref="ExtendedDataSection"/>
        /// </summary>
        /// <param name="pMapFields"></param>
        /// <param name="pFeature"></param>
        /// <param name="pSchemeInformation"></param>
        /// <returns></returns>
        internal static ExtendedDataSection ToLayerSource(FieldDescriptor3[] pMapFields, IFeature pFeature, SchemaElement pSchemeInformation)
        {
            if (pSchemeInformation == null)
                return null;

            var vResult = new ExtendedDataSection
            {
                Links = new List<SchemaData>(1) {new SchemaData {Url = pSchemeInformation.Url, Simples = CollectSimpleData(pFeature, pMapFields)}}
            };
            return vResult;
        }
        /// <summary>
        /// Collects the values of the visible fields of the feature
        /// </summary>
        /// <param name="pFeature"></param>
        /// <param name="pMapFields"></param>
        /// <returns></returns>
        private static List<SimpleData> CollectSimpleData(IFeature pFeature, FieldDescriptor3[] pMapFields)
        {
            int vLength = pMapFields.Length;
            var vResult = new List<SimpleData>(vLength);

            for (var i = 0; i < vLength; ++i)
            {
                var pField = pMapFields[i];

                if (!pField.Visible)
                    continue;

                var vGenericField = ToFieldValue(pField, pFeature.get_Value(i));

                if (vGenericField == null)
                    continue;

                vResult.Add(vGenericField);
            }

            return vResult;
        }
        /// <summary>
        /// Collects a scheme information for given layer
        /// </summary>
        /// <param name="pLayer"></param>
        /// <param name="pLayerNameFormat"></param>
        /// <returns></returns>
        internal static SchemaElement ToLayerDescriptor(IFeatureLayer pLayer, IStringResolver pLayerNameFormat = null)
        {
            ILayerFields pFields = (ILayerFields)pLayer;

            IFeatureClass pFeatureClass = pLayer.FeatureClass;
            string vUrl = ((IDataset) pFeatureClass).Name;
            string vLayerName = vUrl;

            try
            {
                vLayerName = pFeatureClass.AliasName;
            }
            catch
            {
            }

            if (pLayerNameFormat != null)
            {
                vUrl = pLayerNameFormat.Resolve(vLayerName);
            }

            var vResult = new SchemaElement(vUrl) { Name = vLayerName };

            for (var i = 0; i < pFields.FieldCount; i++)
            {
                if (!pFields.get_FieldInfo(i).Visible)
                    continue;

                var pGenericField = ToFieldDescriptor(pFields.get_Field(i));
                if (pGenericField == null)
                    continue;
                vResult.Fields.Add(pGenericField);
            }

            return vResult;
        }
        /// <summary>
        /// Converts an extrusion height given in the specified unit to meters
        /// </summary>
        /// <param name="pUnit"></param>
        /// <param name="pPointUnit"></param>
        /// <returns>the height in meters</returns>
        internal static double ToExtrudeHeight(ExtrudeAltUnits pUnit, double pPointUnit)
        {
            switch (pUnit)
            {
                case ExtrudeAltUnits.Meters:
                    return pPointUnit;
                case ExtrudeAltUnits.Feet:
                    pPointUnit = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(pPointUnit, esriUnits.esriFeet, esriUnits.esriMeters);
                    return pPointUnit;
                default:
                    throw new NotImplementedException(string.Format(StringLookup.Decrypt("", 61445), pUnit));
            }
        }
    }
}
