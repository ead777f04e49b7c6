/*
 * Provides the shared base for exporting a data source's attribute rows to a file, while derived
 * classes do the writing through ExecuteExport and DefaultFileExtension. Execute runs that export
 * inside a cancellation tracker, logs and rethrows any failure, and then opens the written file
 * when OpenAfterCreation is set and the run was not cancelled. Around it sit helpers for derived
 * exporters: filtering fields by type, creating a cursor that tolerates COM failures, checking
 * parameters, formatting angles held in radians as degrees, minutes and seconds, and building a
 * multipoint of selected vertices such as ends, centres, label points or self-intersections of a
 * geometry.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Executors;

namespace BriteTra.Executors
{
    public abstract partial class ExportAttributesToFileExecutor
    {
        /// <summary>
        /// Sets the text layout that FormatCoordinate uses; it accepts only DMS and DDM, and any
        /// other mode throws when a value is formatted.
        /// </summary>
        private XyConvertMode _angularUnitsMode;
        private ExportAttributesDataSource _dataSource;
        private bool _domainAndSubtypeDescriptions;
        private bool _exportFieldAliases;
        private string _fileName;
        private bool _openAfterCreation;
        private ExportPointCategory _pointType;
        private string _sourceName;

        public abstract string DefaultFileExtension { get; }

        /// <summary>
        /// Does the actual writing; Execute calls it once with the tracker it owns, so an
        /// implementation can check for cancellation through CheckForCancellation.
        /// </summary>
        internal abstract void ExecuteExport(TrackCancelHelper tracker);

        public XyConvertMode AngularUnitsMode
        {
            get { return _angularUnitsMode; }

            set { _angularUnitsMode = value; }
        }

        public ExportAttributesDataSource DataSource
        {
            get { return _dataSource; }

            set { _dataSource = value; }
        }

        public bool DomainAndSubtypeDescriptions
        {
            get { return _domainAndSubtypeDescriptions; }

            set { _domainAndSubtypeDescriptions = value; }
        }

        public bool ExportFieldAliases
        {
            get { return _exportFieldAliases; }

            set { _exportFieldAliases = value; }
        }

        public string FileName
        {
            get { return _fileName; }

            set { _fileName = value; }
        }

        public bool OpenAfterCreation
        {
            get { return _openAfterCreation; }

            set { _openAfterCreation = value; }
        }

        public ExportPointCategory PointType
        {
            get { return _pointType; }

            set { _pointType = value; }
        }

        public string SourceName
        {
            get { return _sourceName; }

            set { _sourceName = value; }
        }

        /// <summary>
        /// Invariant culture keeps numeric separators, such as the decimal point in fractional
        /// seconds, the same on every machine regardless of its regional settings.
        /// </summary>
        protected IFormatProvider FormatProvider
        {
            get { return CultureInfo.InvariantCulture; }
        }

        /// <summary>
        /// A null field counts as unsupported instead of throwing.
        /// </summary>
        public static bool IsFieldSupported(IField field)
        {
            return field != null && IsFieldTypeSupported(field.Type);
        }

        /// <summary>
        /// Accepts numeric, string, date, object ID, GUID and GlobalID fields; it rejects geometry,
        /// blob, raster, XML and any type not listed.
        /// </summary>
        public static bool IsFieldTypeSupported(esriFieldType fieldType)
        {
            switch (fieldType)
            {
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                    return false;
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeString:
                case esriFieldType.esriFieldTypeDate:
                case esriFieldType.esriFieldTypeOID:
                    return true;
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                    return true;
                case esriFieldType.esriFieldTypeXML:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for every type except the object ID type, so it works as a filter that drops OID
        /// columns.
        /// </summary>
        public static bool IsNotOIDFieldType(esriFieldType fieldType)
        {
            return fieldType != esriFieldType.esriFieldTypeOID;
        }

        /// <summary>
        /// The loop body runs at most once and only when topoOp is not null, so it acts as a null
        /// guard; the same object is simplified in place and returned, and null input returns null.
        /// With forceSimplify, IsKnownSimple is cleared on operators that expose it, so the
        /// simplify call is not skipped as already done.
        /// </summary>
        public static ITopologicalOperator SimplifyGeometry2(ITopologicalOperator topoOp, bool forceSimplify = true)
        {
            for (var tmpTopoOp = topoOp; tmpTopoOp != null; tmpTopoOp = null)
            {
                if (topoOp is ITopologicalOperator2 && forceSimplify)
                {
                    ((ITopologicalOperator2) topoOp).IsKnownSimple = false;
                }

                simplify_geom(topoOp);
            }
            return topoOp;
        }

        /// <summary>
        /// The tracker is disposed before the catch block runs, and any exception is logged and
        /// then rethrown with its original stack. The file is passed to Process.Start only when
        /// OpenAfterCreation is set, no cancellation is pending and FileName exists on disk.
        /// </summary>
        public void Execute(ITrackCancel trackCancel = null)
        {
            try
            {
                using (var tracker = new TrackCancelHelper(trackCancel))
                {
                    ExecuteExport(tracker);

                    if (OpenAfterCreation == false)
                    {
                        return;
                    }
                    if (tracker.CancellationPending || !File.Exists(FileName))
                    {
                        // cancellation occured or file does not exist => return
                        return;
                    }

                    // process start
                    System.Diagnostics.Process.Start(FileName);
                }
            }
            catch (Exception excception)
            {
                Logger.Error(excception);
                throw;
            }
        }

        /// <summary>
        /// Keeps the data source's field order and returns a materialized list, so callers can
        /// index it by position and enumerate it more than once.
        /// </summary>
        internal static IReadOnlyList<FieldInfo> GetSupportedFields(ExportAttributesDataSource dataSource)
        {
            return dataSource.GetFieldInfos().Where(x => IsFieldSupported(x.Field)).ToList();
        }

        /// <summary>
        /// Points from every requested category collect in one multipoint that copies the source's
        /// spatial reference and Z awareness; for example, START plus END on a polyline yields its
        /// first and last vertex. Curve-based categories skip null or empty geometry, and
        /// area-based ones skip anything that is not an IArea.
        /// </summary>
        internal IEnumVertex BuildPointVertices(IGeometry geometry, params ExportPointCategory[] pointCategories)
        {
            var hasZ = GeometryUtils.HasZ(geometry);
            var multipoint = new MultipointClass {SpatialReference = geometry.SpatialReference, ZAware = hasZ};
            IPointCollection newGeometry = multipoint;
            var geometryType = geometry.GeometryType;
            foreach (var category in pointCategories)
            {
                switch (category)
                {
                    // Replaces the target instead of adding to it, so the source's own vertices
                    // are enumerated; a geometry that is not a point collection leaves null, which
                    // the final check turns into a null result.
                    case ExportPointCategory.ALL:
                        newGeometry = geometry as IPointCollection;
                        break;
                    case ExportPointCategory.START:
                        {
                            var curve = geometry as ICurve;
                            if (!GeometryUtils.IsNullOrEmpty(curve))
                            {
                                newGeometry.AddPoint(curve.FromPoint);
                            }
                        }
                        break;
                    case ExportPointCategory.END:
                        {
                            var curve = geometry as ICurve;
                            if (!GeometryUtils.IsNullOrEmpty(curve))
                            {
                                newGeometry.AddPoint(curve.ToPoint);
                            }
                        }
                        break;
                    case ExportPointCategory.BOTH_ENDS:
                        {
                            var curve = geometry as ICurve;
                            if (!GeometryUtils.IsNullOrEmpty(curve))
                            {
                                newGeometry.AddPoint(curve.FromPoint);
                                newGeometry.AddPoint(curve.ToPoint);
                            }
                        }
                        break;
                    // Lines get the point halfway along their length (ratio 0.5 with asRatio
                    // true), polygons get their centroid, and any other type gets the plain
                    // average of its vertex coordinates.
                    case ExportPointCategory.CENTER:
                        {
                            if (geometryType == esriGeometryType.esriGeometryPolyline ||
                                geometryType == esriGeometryType.esriGeometryLine)
                            {
                                var curve = geometry as ICurve;
                                if (!GeometryUtils.IsNullOrEmpty(curve))
                                {
                                    var point = new PointClass {SpatialReference = geometry.SpatialReference, ZAware = hasZ};
                                    curve.QueryPoint(esriSegmentExtension.esriNoExtension, 0.5, true, point);
                                    newGeometry.AddPoint(point);
                                }
                            }
                            else if (geometryType == esriGeometryType.esriGeometryPolygon)
                            {
                                var area = geometry as IArea;
                                if (area != null)
                                {
                                    newGeometry.AddPoint(area.Centroid);
                                }
                            }
                            else
                            {
                                var pointCollection = geometry as IPointCollection;
                                var point = GetCentroid(pointCollection);
                                if (point != null)
                                {
                                    newGeometry.AddPoint(point);
                                }
                            }
                        }
                        break;
                    case ExportPointCategory.INTERSECTION:
                        {
                            // Tolerances from the geometry's spatial reference decide which
                            // intersection points coincide; afterwards the whole multipoint is
                            // simplified, including points added by earlier categories.
                            foreach (var point in GetSelfIntersectionPoints(geometry, hasZ))
                            {
                                newGeometry.AddPoint(point);
                            }
                            SimplifyGeometry2(newGeometry as ITopologicalOperator);
                        }
                        break;
                    case ExportPointCategory.LABEL:
                        {
                            // Only areas have label points, so lines and points add nothing here.
                            var area = geometry as IArea;
                            if (area != null)
                            {
                                newGeometry.AddPoint(area.LabelPoint);
                            }
                        }
                        break;
                }
            }
            return newGeometry == null ? null : newGeometry.EnumVertices;
        }

        /// <summary>
        /// Whole turns are removed first by truncating radians/2π toward zero, so the remainder
        /// keeps the input's sign and stays within one turn either way. Seconds are rounded half
        /// away from zero to hundredths. Every output carries the sign, and sign is also returned
        /// on its own because degrees is 0 for angles under one degree. Example: 10.5° gives 10,
        /// 30, 0 with sign 1; -10.5° gives -10, -30, 0 with sign -1.
        /// </summary>
        private void GetAngularValues(double radians, out int degrees, out int minutes, out double seconds, out int sign)
        {
            var intPart = (int) (radians/(2*Math.PI));
            radians -= 2*Math.PI*intPart;

            var degValue = radians*180.0/Math.PI;
            degrees = (int) degValue;
            sign = degValue >= 0 ? 1 : -1;

            seconds = (int) ((degValue - degrees)*3600*100 + 0.5*sign);
            seconds = seconds/100.0;
            // Rounding can reach a full degree of seconds; for example, 10.999999° gives 3600.00
            // seconds, so degrees step to 11 and seconds fall back to 0.
            if (Math.Abs(seconds) >= 3600)
            {
                // over flow
                degrees += sign;
                seconds -= sign*3600;
            }

            // Minutes truncate toward zero, which leaves a remainder below 60 with the same sign
            // as the seconds.
            minutes = (int) (seconds/60.0);
            seconds = seconds - minutes*60;
        }

        /// <summary>
        /// value is in radians. The sign goes after the number: with addDirection, negatives end in
        /// W and positives in E; without it, negatives get a trailing minus and positives get
        /// nothing. Zero counts as positive. Example: -10.5° in DMS without direction gives
        /// 10.30.0-, and in DDM with direction gives 10.30W.
        /// </summary>
        internal string FormatCoordinate(double value, bool addDirection)
        {
            int degrees;
            int minutes;
            double seconds;
            int sign;
            GetAngularValues(value, out degrees, out minutes, out seconds, out sign);
            var decimalMinutes = minutes + seconds/60.0;
            string direction;
            switch (AngularUnitsMode)
            {
                case XyConvertMode.DMS:
                    direction = string.Format(FormatProvider, "{0}.{1}.{2}", Math.Abs(degrees), Math.Abs(minutes),
                                              Math.Abs(seconds));
                    break;
                case XyConvertMode.DDM:
                    direction = string.Format(FormatProvider, "{0}.{1}", Math.Abs(degrees), Math.Abs(decimalMinutes));
                    break;
                default:
                    throw new NotSupportedException("Selected angular units mode is not supported");
            }

            return direction + ((sign > 0
                                     ? addDirection ? "E" : string.Empty
                                     : addDirection ? "W" : "-"));
        }

        /// <summary>
        /// Averages X and Y over every vertex and ignores Z; returns null for a null or empty
        /// collection. Example: vertices (0,0), (4,0) and (2,6) give (2,2).
        /// </summary>
        private IPoint GetCentroid(IPointCollection pointCollection)
        {
            IPoint newGeometry = null;
            if (pointCollection != null)
            {
                if (pointCollection.PointCount > 0)
                {
                    newGeometry = new PointClass {SpatialReference = ((IGeometry) pointCollection).SpatialReference};
                    double totalX = 0;
                    double totalY = 0;

                    foreach (var vertex in GeometryUtils.AsEnumerable(pointCollection))
                    {
                        double x;
                        double y;
                        vertex.QueryCoords(out x, out y);
                        totalX += x;
                        totalY += y;
                    }

                    newGeometry.PutCoords(totalX/pointCollection.PointCount, totalY/pointCollection.PointCount);
                }
            }
            return newGeometry;
        }

        private static IEnumerable<IPoint> GetSelfIntersectionPoints(IGeometry geometry, bool hasZ)
        {
            // The direct cast throws InvalidCastException if the spatial reference does not expose
            // tolerances, and a null spatial reference fails when XYTolerance is read.
            var srt = (ISpatialReferenceTolerance) geometry.SpatialReference;
            var xyTolerance = srt.XYTolerance;
            var zTolerance = srt.ZTolerance;
            var comparator = new Point3DComparator(xyTolerance, zTolerance, hasZ);

            return
                GeometryUtils.GetSelfIntersectionPoints(geometry, comparator, hasZ);
        }

        /// <summary>
        /// Hands UserCancelException to the tracker as the exception type for a pending
        /// cancellation.
        /// </summary>
        protected static void CheckForCancellation(TrackCancelHelper tracker)
        {
            tracker.VerifyCancellation<UserCancelException>();
        }

        /// <summary>
        /// A COMException while opening the cursor is logged and not rethrown, which leaves cursor
        /// null, so callers must check it before use; other exception types propagate.
        /// </summary>
        protected void PrepareDataSource(out ICursor cursor, out int count)
        {
            count = 0;
            cursor = null;
            try
            {
                cursor = DataSource.CreateCursor(null, true, out count);
            }
            catch (COMException exception)
            {
                Logger.Error(exception, "Failed create cursor for export");
            }
        }

        /// <summary>
        /// Derived classes can add checks; here only a non-null DataSource and a non-empty
        /// SourceName are required, and FileName is not checked.
        /// </summary>
        protected virtual void ValidateParameters()
        {
            if (DataSource == null)
            {
                throw new RequiredParameterNullException("DataSource");
            }
            if (string.IsNullOrEmpty(SourceName))
            {
                throw new RequiredParameterNullException("SourceName");
            }
        }

        /// <summary>
        /// Chooses the simplify routine by geometry type: multipoints use Simplify, polygons use
        /// SimplifyPreserveFromTo, and polylines use SimplifyNonPlanar when IPolyline6 is available
        /// or SimplifyNetwork otherwise; other types are left unchanged. The loop runs at most once
        /// and skips operators that are not geometries.
        /// </summary>
        private static void simplify_geom(ITopologicalOperator topoOp)
        {
            for (var geom = topoOp as IGeometry; geom != null; geom = null)
            {
                switch (geom.GeometryType)
                {
                    case esriGeometryType.esriGeometryMultipoint:
                        topoOp.Simplify();
                        break;
                    case esriGeometryType.esriGeometryPolygon:
                        ((IPolygon) geom).SimplifyPreserveFromTo();
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                        {
                            var polyline = geom as IPolyline6;
                            if (polyline != null)
                            {
                                polyline.SimplifyNonPlanar();
                            }
                            else
                            {
                                ((IPolyline) geom).SimplifyNetwork();
                            }
                        }
                        break;
                }
            }
        }
    }
}
