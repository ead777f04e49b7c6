/*
 * ReportFeature wraps a feature identify result for the feature report and exposes its geometry as
 * a lazily built array of report attributes. BuildAttributes reads the feature's shape and picks
 * coordinate units and number formats from the shape's spatial reference and from the
 * FeatureReportTool singleton's settings. It may project a clone of the shape into the tool's
 * output spatial reference, then appends rows for the geometry type, such as counts, length, area,
 * end points and extent. Length and area are measured on the possibly projected clone, while
 * counts, coordinates and extents come from the unprojected shape. GeometryInfo caches the result
 * until ClearCache resets it, and any exception while building is logged and yields the rows
 * gathered up to that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using IxdaVan;

namespace SoldeVik.IxdaVan.Tools.FeatureReport
{
    /// <summary>
    /// Report entry for one feature; the identify object is passed to the base constructor and is
    /// also kept here with its feature-specific type.
    /// </summary>
    public class ReportFeature : ReportObject
    {
        /// <summary>
        /// Typed reference to the same identify object given to the base, so Row and FeatureLayer
        /// can be read as feature data.
        /// </summary>
        readonly XtFeatureIdentifyObject featureObject;
        /// <summary>
        /// Cache for GeometryInfo; null means it has not been built yet or was cleared by
        /// ClearCache.
        /// </summary>
        ReportAttribute[] geometryInfo;
        /// <summary>
        /// Built once in the constructor and not reset by ClearCache, unlike geometryInfo.
        /// </summary>
        readonly ReportShapeInfo shapeInfo;

        public ReportFeature(XtFeatureIdentifyObject identifyObject)
            : base(identifyObject)
        {
            // Assigned before shapeInfo is created because ReportShapeInfo receives this field.
            featureObject = identifyObject;
            shapeInfo = new ReportShapeInfo(featureObject);
        }

        internal override IDataset Layer
        {
            // The feature layer is cast to IDataset with an explicit cast, which throws
            // InvalidCastException if the layer object does not implement that interface.
            get { return (IDataset) featureObject.FeatureLayer; }
        }

        internal IFeature Feature
        {
            // The identify object's row cast to IFeature; this is the value GeometryInfo hands to
            // BuildAttributes.
            get { return (IFeature) featureObject.Row; }
        }

        internal IFeatureLayer FeatureLayer
        {
            get { return featureObject.FeatureLayer; }
        }

        /// <summary>
        /// Returns general information about the Geometry.
        /// </summary>
        public ReportAttribute[] GeometryInfo
        {
            get
            {
                // BuildAttributes runs only on the first read after construction or after
                // ClearCache; each IXtAttribute is wrapped in a ReportAttribute and the array is
                // stored. An empty array from a null shape is cached too, because it is not null.
                return geometryInfo ?? (geometryInfo = BuildAttributes(Feature).Select(attr => new ReportAttribute(attr)).ToArray());
            }
        }

        public ReportShapeInfo Shape
        {
            get { return shapeInfo; }
        }

        /// <summary>
        /// Resets any transient data such as cached formatted attributes.
        /// </summary>
        internal override void ClearCache()
        {
            // Base cache is cleared first, then the geometry rows, so the next GeometryInfo read
            // rebuilds them and picks up the tool settings current at that time.
            base.ClearCache();
            geometryInfo = null;
        }

        /// <summary>
        /// Builds the geometry rows for one feature and returns an empty array when the feature or
        /// its shape is null. The first row is always the geometry type; then come either the
        /// annotation/dimension rows or the rows for the geometry type, and unsupported types get
        /// only the type row.
        /// </summary>
        internal static IXtAttribute[] BuildAttributes(IFeature f)
        {
            // Values shared by the switch cases: p holds the point count, seg the segment count, l
            // the length and ar the area.
            int p = 0, seg = 0; double l = 0, ar = 0;
            // Ring totals, filled only by the polygon case.
            int ringCount = 0, intRingCount = 0;
            IEnvelope e = null;
            
            // Check for null geometry
            IGeometry g = null;
            if (f != null)
                g = f.Shape;
            // Returning here, before the try, keeps a null shape from being logged as an error.
            if (g == null)
                return new IXtAttribute[] { };
             
            // Rows accumulate in this list so that the final catch can still return whatever was
            // added before a failure.
            List<XtSimpleAttribute> attrs = new List<XtSimpleAttribute>();

            try
            {

                // Get Spatial Reference of the geometry.
                var sref = g.SpatialReference;
                
                // Get the precision for data formatting
                string precision, z_Precision;
                // Both format and unit defaults come from StringLookup; precision starts equal to
                // z_Precision and is replaced only for geographic coordinate systems.
                z_Precision = StringLookup.Decrypt("", 62946);
                // xyUnits keeps this lookup value unless a coordinate unit is found further down.
                string xyUnits = StringLookup.Decrypt("", 59931);
                ILinearUnit zUnit = sref.ZCoordinateUnit;
                // Z units fall back to the same lookup value used for xyUnits when the spatial
                // reference has no Z coordinate unit.
                string zUnits = zUnit != null ? zUnit.Name : null;
                if (zUnits == null)
                    zUnits = StringLookup.Decrypt("", 59931);
                precision = z_Precision;
                // Settings read from the tool: the output spatial reference, the units assumed for
                // unknown coordinate systems and the output units for length and area.
                FeatureReportTool gptool = XtSingleton<FeatureReportTool>.Instance;

                // geom starts as the stored shape and is replaced by a projected clone only in the
                // branch below; g itself is never projected.
                IGeometry geom = g;
                Units sourceUnits = gptool.SourceUnitsForUnknownCS;

                // Projection happens only when the tool has an output spatial reference of type
                // SoldeVikOutput and the shape's own reference is not an unknown coordinate
                // system.
                if (gptool.SpatialReference != null && gptool.SpatialReference.SpatialReferenceType == XtSpatialReferenceType.SoldeVikOutput)
                {
                    if (!(sref is IUnknownCoordinateSystem))
                    {
                        // CloneAndProject works on a copy, so later counts, coordinates and
                        // extents still come from the source coordinates in g.
                        geom = GeometryUtils.CloneAndProject(geom, (ISpatialReference)gptool.SpatialReference.OriginalObject);
                    }
                }

                // Spatial reference of the measured geometry; it picks the length and area
                // conversion path and whether output units are forced to square meters.
                ISpatialReference temp_sref = geom.SpatialReference;

                // Sort out the units
                IUnit gUnit = null;
                IGeographicCoordinateSystem geographicCoordinateSystem;
                IProjectedCoordinateSystem projectedCoordinateSystem;
                // Units are chosen from the source reference sref, not the projected one; a
                // geographic source also switches XY formatting to the Points_Format_8 resource.
                if ((geographicCoordinateSystem = sref as IGeographicCoordinateSystem) != null)
                {
                    gUnit = geographicCoordinateSystem.CoordinateUnit;
                    precision = FeatureReportResources.Points_Format_8;
                }
                else if ((projectedCoordinateSystem = sref as IProjectedCoordinateSystem) != null)
                {
                    gUnit = projectedCoordinateSystem.CoordinateUnit;
                }
                else if (sourceUnits != Units.Unknown)
                {
                    // For a reference that is neither geographic nor projected, the tool's
                    // SourceUnitsForUnknownCS supplies the unit, and when that is Units.Unknown
                    // gUnit stays null.
                    gUnit = UnitConverter.CreateUnit(sourceUnits);
                }
                // Without a unit found, xyUnits keeps its lookup default.
                if (gUnit != null)
                    xyUnits = gUnit.Name;

                // General feature attributes
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Type, g.DescribeGeometry(), null, null));

                // Annotation and dimension feature attributes
                if (f.FeatureType == esriFeatureType.esriFTAnnotation ||
                    f.FeatureType == esriFeatureType.esriFTCoverageAnnotation ||
                    f.FeatureType == esriFeatureType.esriFTDimension)
                {
                    // Annotation and dimension features return early with only units and the
                    // envelope extent; no counts, length or area are added, because the feature
                    // type is checked before the geometry type.
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                    // The Z units row appears only when the shape carries Z values.
                    if (g.HasZ())
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Units,
                                                        zUnits, null, null));

                    IEnvelope extent = g.Envelope;
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Min,
                                                        extent.XMin, precision, null));
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Max,
                                                        extent.XMax, precision, null));
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Min,
                                                        extent.YMin, precision, null));
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Max,
                                                        extent.YMax, precision, null));

                
                    // Z extent uses z_Precision, while the X and Y extent use precision.
                    if(extent.HasZ())
                    {
                        attrs.Add(new XtSimpleAttribute(
                                      FeatureReportResources.GeometryInfo_Extent_Z_Min, extent.ZMin,
                                      z_Precision, null));
                        attrs.Add(new XtSimpleAttribute(
                                      FeatureReportResources.GeometryInfo_Extent_Z_Max, extent.ZMax,
                                      z_Precision, null));
                    }
                    // Returning here skips the geometry-type switch entirely.
                    return attrs.ToArray();
                }

                // Concrete feature sub-types
                Units unitsToConvertTo = ((temp_sref is IGeographicCoordinateSystem)
                                              ? Units.SquareMeters
                                              : gptool.OutputUnits);
                // unitsToConvertTo is square meters whenever the measured geometry is geographic
                // and otherwise the tool's OutputUnits; its display name labels the length and
                // area rows.
                string displayName = unitsToConvertTo.GetEnumDisplayName();

                IPolygon4 polygon = null;
                IPoint pt;
                // Each case appends its rows and returns, except multipatch, which breaks to the
                // shared extent block at the end.
                switch (g.GeometryType)
                {

                    // esrigeometrytype.esriGeometryPoint
                    case esriGeometryType.esriGeometryPoint:
                        // Coordinates are read from the source shape, not the projected clone.
                        pt = (IPoint)g;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_X_Value,
                            pt.X, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Y_Value,
                            pt.Y, precision, null));
                        // Z and M are turned into strings here with z_Precision and passed with no
                        // format, unlike X and Y, which pass the number and precision.
                        if(g.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Value,
                                pt.Z.ToString(z_Precision), null, null));
                        if (g.HasM())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_M_Value,
                                pt.M.ToString(z_Precision), null, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                        if (g.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Units, zUnits, null, null));
                        return attrs.ToArray();

                    // esrigeometrytype.esriGeometryMultipoint
                    case esriGeometryType.esriGeometryMultipoint:
                        // A multipoint reports only its point count, units and extent.
                        var mp = (IPointCollection) g;
                        int count = mp.PointCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Points, count, null, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                        if (g.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Units, zUnits, null, null));

                        // Multipoint extent comes from the source shape's envelope.
                        e = g.Envelope;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Min, e.XMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Max, e.XMax, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Min, e.YMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Max, e.YMax, precision, null));
                        if (e.HasZ())
                        {
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Min,
                                e.ZMin, z_Precision, null));
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Max, e.ZMax, z_Precision, null));
                        }
                        return attrs.ToArray();

                    // esrigeometrytype.esriGeometryPolyline
                    case esriGeometryType.esriGeometryPolyline:
                        // Counts come from the source shape; a polyline with two parts of 3 points
                        // each and straight segments gives 6 points, 4 segments and 2 parts.
                        p = ((IPointCollection)g).PointCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Points, p, null, null));
                        seg = ((ISegmentCollection)g).SegmentCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Segments, seg, null, null));
                        int lineParts = ((IGeometryCollection)g).GeometryCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Parts, lineParts, null, null));

                        // Length comes from the possibly projected clone; with an unknown
                        // coordinate system the conversion uses gUnit, otherwise the spatial
                        // reference itself.
                        l = ((IPolyline)geom).Length;
                        l = temp_sref is IUnknownCoordinateSystem
                                ? UnitConverter.ConvertUnits(l, gUnit, unitsToConvertTo)
                                : UnitConverter.ConvertUnits(l, temp_sref, unitsToConvertTo);

                        // Length label is Units_Prefix followed by the display name of
                        // unitsToConvertTo.
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Length, l, precision, FeatureReportResources.Units_Prefix + displayName));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                        if (g.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Units, zUnits, null, null));

                        // End points are read from the source shape, so they stay in source
                        // coordinates even when the length was measured on a projected clone.
                        IPolycurve llc = (IPolycurve)g;
                        IPoint fp = llc.FromPoint;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_X,
                            fp.X, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_Y, 
                            fp.Y, precision, null));
                        // Z and M rows for each end point depend on that point, not on the whole
                        // shape.
                        if (fp.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_Z, fp.Z, z_Precision, null));
                        if (fp.HasM())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_M, fp.M, z_Precision, null));
                        IPoint tp = llc.ToPoint;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_X, tp.X, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_Y, tp.Y, precision, null));
                        if (tp.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_Z, tp.Z, z_Precision, null));
                        if (tp.HasM())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_M, tp.M, z_Precision, null));

                        // Extent again uses the source shape's envelope.
                        e = g.Envelope;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Min, e.XMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Max, e.XMax, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Min, e.YMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Max, e.YMax, precision, null));
                        if (e.HasZ())
                        {
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Min,
                                e.ZMin, z_Precision, null));
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Max, e.ZMax, z_Precision, null));
                        }
                        return attrs.ToArray();

                    // esrigeometrytype.esriGeometryPolygon
                    case esriGeometryType.esriGeometryPolygon:
                        // Polygon rows: ring counts, point, segment and part counts, perimeter,
                        // area, units, end points and extent.
                        polygon = (IPolygon4) g;
                        // Ring counting has its own try, so a failure there is logged and the
                        // remaining polygon rows are still added, possibly without the ring rows.
                        try
                        {
                            ringCount = polygon.ExteriorRingCount;
                            intRingCount = 0;
                            // Interior rings are summed per exterior ring; two exterior rings with
                            // 1 and 2 holes give 3 interior rings.
                            if (ringCount > 0)
                            {
                                IEnumGeometry exteriorRings = (IEnumGeometry) polygon.ExteriorRingBag;
                                // Reset puts the enumerator before the first ring so that Next
                                // starts from the beginning.
                                exteriorRings.Reset();
                                IGeometry ring;
                                while ((ring = exteriorRings.Next()) != null)
                                {
                                    intRingCount += polygon.get_InteriorRingCount((IRing) ring);
                                }
                            }
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_ExteriorRings, ringCount, null, null));
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_InteriorRings, intRingCount, null, null));
                        }
                        catch (Exception ex)
                        {
                            // Logged, then execution continues with the point and segment counts
                            // below.
                            Logger.Error(ex, FeatureReportResources.MessageBasicPython_7_0_0);
                        }

                        p = ((IPointCollection)g).PointCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Points, p, null, null));
                        seg = ((ISegmentCollection)g).SegmentCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Segments, seg, null, null));
                        int parts = ((IGeometryCollection)g).GeometryCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Parts, parts, null, null));

                        // Perimeter of the measured polygon, converted the same way as a polyline
                        // length.
                        l = ((IPolygon) geom).Length;
                        l = temp_sref is IUnknownCoordinateSystem
                                ? UnitConverter.ConvertUnits(l, gUnit, unitsToConvertTo)
                                : UnitConverter.ConvertUnits(l, temp_sref, unitsToConvertTo);
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Length, l, precision, FeatureReportResources.Units_Prefix + displayName));
   
                        // Area is in the square of the measured geometry's units and may be
                        // negative; the sign is kept through the conversion.
                        ar = ((IArea) geom).Area;

                        // Conversion is skipped for square meters, so geographic geometries report
                        // the unconverted area value.
                        if (unitsToConvertTo != Units.SquareMeters)
                        {
                            int arSign = Math.Sign(ar);
                            // Area is converted through its side length: square root of the
                            // magnitude, converted linearly to meters, then squared again.
                            double linearAR = Math.Sqrt(Math.Abs(ar));
                            double newAr = (temp_sref is IUnknownCoordinateSystem
                                                ? UnitConverter.ConvertUnits(linearAR, gUnit, Units.Meters)
                                                : UnitConverter.ConvertUnits(linearAR, temp_sref, Units.Meters));
                            Type convType = typeof (Units);
                            string convName = Enum.GetName(convType, unitsToConvertTo);
                            // Reads the ConversionFactorAttribute on the Units enum member; First
                            // throws if that member has none, which the outer catch logs.
                            ConversionFactorAttribute[] cfa = convType.GetField(convName).GetAttributes<ConversionFactorAttribute>(false);
                            double convFactor = cfa.Select(attr => attr.Factor).First();
                            // Example: ar = -9 gives sign -1 and side 3; if the side converts to 3
                            // meters and the factor is 10, the result is -1*3*3/(10*10) = -0.09.
                            ar = arSign*newAr*newAr / (convFactor*convFactor);
                        }
                        // Area label joins Units_Prefix, Units_SquarePrefix, Units_Prefix again
                        // and the display name.
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Area, ar, precision,
                            FeatureReportResources.Units_Prefix + FeatureReportResources.Units_SquarePrefix + FeatureReportResources.Units_Prefix + displayName));

                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                        if (g.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Z_Units, zUnits, null, null));

                        // Polygon end points come from the source shape, like the polyline case.
                        IPolycurve polycurve = (IPolycurve)g;
                        IPoint firstPt = polycurve.FromPoint;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_X,  firstPt.X, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_Y, firstPt.Y, precision, null));
                        if (firstPt.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_Z, 
                                firstPt.Z, z_Precision, null));
                        if (firstPt.HasM())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_FirstPoint_M, 
                                firstPt.M, z_Precision, null));
                        IPoint lastPoint = polycurve.ToPoint;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_X, lastPoint.X, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_Y, lastPoint.Y, precision, null));
                        if (lastPoint.HasZ())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_Z, lastPoint.Z, z_Precision, null));
                        if (lastPoint.HasM())
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_LastPoint_M, lastPoint.M, z_Precision, null));

                        // Polygon extent from the source shape's envelope.
                        e = g.Envelope;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Min, e.XMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Max, e.XMax, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Min, e.YMin, precision, null));
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Max, e.YMax, precision, null));
                        if (e.HasZ())
                        {
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Min, 
                                e.ZMin, z_Precision, null));
                            attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Max, e.ZMax, z_Precision, null));
                        }
                        return attrs.ToArray();

                    // esrigeometrytype.esriGeometryMultiPatch
                    case esriGeometryType.esriGeometryMultiPatch:
                        // Multipatch reports points and parts but no segment count.
                        int mpp = ((IPointCollection)g).PointCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Points,
                                                        mpp, null, null));
                        int mp_parts = ((IGeometryCollection)g).GeometryCount;
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Parts, mp_parts,
                                                        null, null));

                        // Multipatch area uses the same side-length conversion as polygons, on the
                        // possibly projected clone.
                        ar = ((IArea)geom).Area;

                        if (unitsToConvertTo != Units.SquareMeters)
                        {
                            int arSign = Math.Sign(ar);
                            double linearAR = Math.Sqrt(Math.Abs(ar));
                            double newAr = (temp_sref is IUnknownCoordinateSystem
                                                ? UnitConverter.ConvertUnits(linearAR, gUnit, Units.Meters)
                                                : UnitConverter.ConvertUnits(linearAR, temp_sref, Units.Meters));
                            Type convType = typeof(Units);
                            string convName = Enum.GetName(convType, unitsToConvertTo);
                            ConversionFactorAttribute[] cfa = convType.GetField(convName).GetAttributes<ConversionFactorAttribute>(false);
                            double convFactor = cfa.Select(attr => attr.Factor).First();
                            ar = arSign * newAr * newAr / (convFactor * convFactor);
                        }
                        attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Area, ar, precision,
                            FeatureReportResources.Units_Prefix + FeatureReportResources.Units_SquarePrefix + FeatureReportResources.Units_Prefix + displayName));
                        // break leads to the shared block below, which adds XY units and the
                        // extent; multipatch gets no Z units row.
                        break;

                    // Other geometry types return with only the type row.
                    default:
                        return attrs.ToArray();
                }

                // Reached only from the multipatch case; extent comes from the source shape.
                e = g.Envelope;
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_XY_Units, xyUnits, null, null));
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Min, e.XMin, precision, null));
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_X_Max, e.XMax, precision, null));
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Min, e.YMin, precision, null));
                attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Y_Max, e.YMax, precision, null));
                // Z extent rows are added only when the envelope has Z values.
                if (e.HasZ())
                {
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Min,
                        e.ZMin, z_Precision, null));
                    attrs.Add(new XtSimpleAttribute(FeatureReportResources.GeometryInfo_Extent_Z_Max, e.ZMax, z_Precision, null));
                }
            }
            catch (Exception ex)
            {
                // Any failure after the null check lands here; it is logged and the rows added so
                // far are returned instead of an exception.
                Logger.Error(ex, FeatureReportResources.MessageBasicPython_7_39);
            }

            // Also reached after the multipatch rows, or after a logged exception with a partial
            // list.
            return attrs.ToArray();
        }
    }
}
