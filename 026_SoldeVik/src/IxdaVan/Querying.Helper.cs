/*
 * Works out which SQL attribute operators and spatial operators a query builder may offer for
 * given data, using fixed lookup tables that the static constructor builds once. Attribute
 * operators start from the workspace's supported-predicate bitmask, which is mapped through two
 * predicate tables. That list is then widened with operators implied by the ones already present,
 * and can be trimmed to suit a field type. Spatial operators come from a table keyed by the
 * ordered pair of geometry types of two datasets, and a set of membership tests sorts single
 * operators into groups. Feature layers can also be turned into a byte array and back through an
 * in-memory object stream.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;

namespace IxdaVan
{
    static partial class SqlOperatorLookup
    {
        #region Statics

        /// <summary>
        /// Holds the six operators of spatialOperatorsSupportingZ1 and spatialOperatorsSupportingZ2
        /// together; IsSupportedSpatialOperator tests membership here.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ;
        /// <summary>
        /// Together with spatialOperatorsSupportingZ5, this forms the set that
        /// IsPrimarySpatialOperator tests.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ1;
        /// <summary>
        /// Holds the negated forms of spatialOperatorsSupportingZ1; together with
        /// spatialOperatorsSupportingZ6 it forms the set that IsSecondarySpatialOperator tests.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ2;
        /// <summary>
        /// Tested alone by IsExclusiveSpatialOperator.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ3;
        /// <summary>
        /// Tested alone by IsRelationSpatialOperator.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ4;
        /// <summary>
        /// Holds the positive forms of the general relations; spatialOperatorsSupportingZ6 holds
        /// their NOT_ counterparts one for one.
        /// </summary>
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ5;
        static HashSet<XtSqlSpatialOperator> spatialOperatorsSupportingZ6;
        /// <summary>
        /// Keyed by an ordered (first, second) geometry pair, so direction matters: (Point,
        /// Polygon) maps to the WITHIN family and (Polygon, Point) maps to the CONTAINS family.
        /// </summary>
        static Dictionary<Tuple<esriGeometryType, esriGeometryType>, HashSet<XtSqlSpatialOperator>> supportedSpatialOps;
        static HashSet<XtSqlSpatialOperator> unsupportedSpatialOps;
        /// <summary>
        /// Maps each single predicate flag to exactly one attribute operator.
        /// </summary>
        static Dictionary<esriSQLPredicates, XtSqlAttributeOperator> sqlClausePredicateOperatorMap;
        /// <summary>
        /// Maps a predicate flag to several operators at once; for example, one LIKE flag enables
        /// three pattern operators.
        /// </summary>
        static Dictionary<esriSQLPredicates, List<XtSqlAttributeOperator>> sqlClauseCaseMap;
        /// <summary>
        /// The three sets below are whitelists used by FilterOperatorsByFieldType, which picks one
        /// of them by field type.
        /// </summary>
        static HashSet<XtSqlAttributeOperator> stringOperators;
        static HashSet<XtSqlAttributeOperator> longIntegerOperators;
        static HashSet<XtSqlAttributeOperator> floatOperators;


        /// <summary>
        /// Returns a <c>IEnumerable(of <see cref="XtSqlAttributeOperator"/>)</c> containing all supported
        /// attribute operators for the given single feature class or table
        /// </summary>
        /// <param name="fc">feature class name or table name as string</param>
        public static IEnumerable<XtSqlAttributeOperator> AttributeOperatorsFromPath(string fc)
        {
            try
            {
                // Any failure while opening the dataset or reading its workspace is swallowed, so
                // callers get an empty sequence rather than an exception.
                return SqlOperatorLookup.SupportedAttributeOperators(GpUtilities.OpenFeatureClassFromString(fc));
            }
            catch
            {
                return Enumerable.Empty<XtSqlAttributeOperator>();
            }
        }

        /// <summary>
        /// Returns a <c>IEnumerable(of <see cref="XtSqlAttributeOperator"/>)</c> containing all supported
        /// attribute operators for the given single feature class or table
        /// </summary>
        /// <param name="fc">feature class or table object</param>
        public static IEnumerable<XtSqlAttributeOperator> SupportedAttributeOperators(IFeatureClass fc)
        {
            try
            {
                // Falls back to 0 when the workspace does not implement ISQLSyntax. A null fc, or
                // one that is not an IDataset, throws NullReferenceException here, which the catch
                // below turns into an empty result.
                int supported = (fc as IDataset).Workspace as ISQLSyntax != null ? (
                    (fc as IDataset).Workspace as ISQLSyntax).GetSupportedPredicates() : 0;
                // A bitmask of -1 has every bit set, so every value of the operator enum is
                // returned without consulting the maps.
                if (supported == -1)
                    return Enum.GetValues(typeof(XtSqlAttributeOperator)).Cast<XtSqlAttributeOperator>().ToList();
                else if (supported == 0)
                    return Enumerable.Empty<XtSqlAttributeOperator>();

                // The result lists single-predicate operators first and LIKE/NOT_LIKE/EXISTS
                // groups after, in the order the dictionaries enumerate their keys.
                List<XtSqlAttributeOperator> operators = new List<XtSqlAttributeOperator>();
                foreach (var key in sqlClausePredicateOperatorMap.Keys)
                {
                    // Bitwise test of one flag. Example: if only the EQ and LIKE bits are set,
                    // this yields EQUAL_TO here, and the second loop adds CONTAINS, STARTS_WITH
                    // and ENDS_WITH.
                    if ((key & (esriSQLPredicates)supported) != 0)
                        operators.Add(sqlClausePredicateOperatorMap[key]);
                }
                foreach (var key in sqlClauseCaseMap.Keys)
                {
                    if ((key & (esriSQLPredicates)supported) != 0)
                        operators.AddRange(sqlClauseCaseMap[key]);
                }
                return operators;
            }
            catch
            {
                // Any exception raised inside the try block, including the null or wrong-type
                // cases above, ends here with an empty sequence.
                return Enumerable.Empty<XtSqlAttributeOperator>();
            }
        }

        /// <summary>
        /// Returns the given <c>IEnumerable(of <see cref="XtSqlAttributeOperator"/>)</c>
        /// extended by the operators that are implied by the ones it already contains
        /// </summary>
        /// <param name="possibleOperators"><c>IEnumerable(of <see cref="XtSqlAttributeOperator"/>)</c></param>
        public static IEnumerable<XtSqlAttributeOperator> WithImpliedOperators(IEnumerable<XtSqlAttributeOperator> possibleOperators)
        {
            // The input is copied to a new list, so the caller's sequence is never modified, and
            // any duplicates in it are kept.
            var col = possibleOperators.ToList();
            // BETWEEN is added only when both LESS_THAN_OR_EQUAL_TO and LESS_THAN are present;
            // having just one of them is not enough.
            if (col.FindIndex(oper => oper == XtSqlAttributeOperator.BETWEEN) < 0)
            {
                if (col.FindIndex(oper => oper == XtSqlAttributeOperator.LESS_THAN_OR_EQUAL_TO) >= 0)
                {
                    if (col.FindIndex(oper => oper == XtSqlAttributeOperator.LESS_THAN) >= 0)
                        col.Add(XtSqlAttributeOperator.BETWEEN);
                }
            }
            // NOT_BETWEEN follows the same rule as BETWEEN. Example: [EQUAL_TO, LESS_THAN,
            // LESS_THAN_OR_EQUAL_TO] gains BETWEEN, NOT_BETWEEN and IN, but not NOT_IN, because
            // NOT_EQUAL_TO is absent.
            if (col.FindIndex(oper => oper == XtSqlAttributeOperator.NOT_BETWEEN) < 0)
            {
                if (col.FindIndex(oper => oper == XtSqlAttributeOperator.LESS_THAN_OR_EQUAL_TO) >= 0)
                {
                    if (col.FindIndex(oper => oper == XtSqlAttributeOperator.LESS_THAN) >= 0)
                        col.Add(XtSqlAttributeOperator.NOT_BETWEEN);
                }
            }

            // IN is implied by EQUAL_TO, and NOT_IN by NOT_EQUAL_TO; an operator that is already
            // present is never added a second time.
            if (col.FindIndex(oper => oper == XtSqlAttributeOperator.IN) < 0)
            {
                if (col.FindIndex(oper => oper == XtSqlAttributeOperator.EQUAL_TO) >= 0)
                    col.Add(XtSqlAttributeOperator.IN);
            }
            if (col.FindIndex(oper => oper == XtSqlAttributeOperator.NOT_IN) < 0)
            {
                if (col.FindIndex(oper => oper == XtSqlAttributeOperator.NOT_EQUAL_TO) >= 0)
                    col.Add(XtSqlAttributeOperator.NOT_IN);
            }
            // Added operators go at the end of the list, after the original entries.
            return col;
        }

        /// <summary>
        /// Public entry point by path: collects what the workspace supports, then widens it with
        /// implied operators. A path that cannot be opened yields an empty result, because
        /// WithImpliedOperators adds nothing to an empty list.
        /// </summary>
        public static IEnumerable<XtSqlAttributeOperator> GetSupportedAttributeOperators(string fc)
        {
            return SqlOperatorLookup.WithImpliedOperators(SqlOperatorLookup.AttributeOperatorsFromPath(fc));
        }

        /// <summary>
        /// The same pipeline as the string overload, but it starts from an already-open feature
        /// class.
        /// </summary>
        public static IEnumerable<XtSqlAttributeOperator> GetSupportedAttributeOperators(IFeatureClass fc)
        {
            return SqlOperatorLookup.WithImpliedOperators(SqlOperatorLookup.SupportedAttributeOperators(fc));
        }

        private static IEnumerable<XtSqlSpatialOperator> GetSpatialOperators(esriGeometryType fc1Shape, esriGeometryType fc2Shape)
        {
            // Geometry types outside the five used to build the table have no key, so they yield
            // no operators.
            if (!supportedSpatialOps.ContainsKey(Tuple.Create(fc1Shape, fc2Shape)))
                return Enumerable.Empty<XtSqlSpatialOperator>();
            // Builds the result from the enum values rather than from the set, so operators come
            // back in enum declaration order. Pairs that are in the table with an empty set, such
            // as (Polygon, Polygon), end up empty after the filter.
            var col = Enum.GetValues(typeof(XtSqlSpatialOperator)).Cast<XtSqlSpatialOperator>().ToList();
            col.RemoveAll(a => !supportedSpatialOps[Tuple.Create(fc1Shape, fc2Shape)].Contains(a));
            return col;
        }

        /// <summary>
        /// Finds the shape field by its name and reads whether its geometry definition carries Z
        /// values.
        /// </summary>
        static Boolean HasZ(IFeatureClass classPoly1)
        {
            var fieldShape = classPoly1.ShapeFieldName;
            var iSpatial = classPoly1.FindField(fieldShape);
            return classPoly1.Fields.get_Field(iSpatial).GeometryDef.HasZ;
        }

        /// <summary>
        /// Returns a <c>IEnumerable(of <see cref="XtSqlSpatialOperator"/>)</c> containing all supported
        /// spatial operators supported for the given two feature classes. This could be useful when creating
        /// a UI component that allows the user to specify a Spatial relationship between two datasets.
        /// </summary>
        /// <param name="fc1">name of the first feature class or table</param>
        /// <param name="fc2">name of the second feature class or table</param>
        public static IEnumerable<XtSqlSpatialOperator> SpatialOperatorsFromPaths(string fc1, string fc2)
        {
            // If either dataset fails to open, or any later step throws, the result is an empty
            // sequence.
            try
            {
                // Only the first result is cast explicitly; both results are passed to a
                // GetSpatialOperators overload that takes the two opened classes.
                var classPoly1 = (IFeatureClass)GpUtilities.OpenFeatureClassFromString(fc1);
                var classPoly2 = GpUtilities.OpenFeatureClassFromString(fc2);
                return GetSpatialOperators(classPoly1, classPoly2);
            }
            catch
            {
                return Enumerable.Empty<XtSqlSpatialOperator>();
            }
        }

        public static IEnumerable<XtSqlAttributeOperator> FilterOperatorsByFieldType(
            IEnumerable<XtSqlAttributeOperator> ops, esriFieldType fldType)
        {
            // Works on a copy and removes operators that are not on the whitelist for the field
            // type, keeping the original order. Example: [CONTAINS, EQUAL_TO, BETWEEN] for a
            // string field becomes [CONTAINS, EQUAL_TO].
            var col = ops.ToList();
            switch (fldType)
            {
                // All integer, real and OID fields share floatOperators, which also allows EXISTS
                // and NOT_EXISTS.
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                case esriFieldType.esriFieldTypeOID:
                    col.RemoveAll(oper => !floatOperators.Contains(oper));
                    break;
                case esriFieldType.esriFieldTypeString:
                    col.RemoveAll(oper => !stringOperators.Contains(oper));
                    break;
                // Date fields use longIntegerOperators, which matches floatOperators without
                // EXISTS and NOT_EXISTS.
                case esriFieldType.esriFieldTypeDate:
                    col.RemoveAll(oper => !longIntegerOperators.Contains(oper));
                    break;
            }

            // Field types with no case above, such as GUID or blob, fall through with the list
            // unchanged.
            return col;
        }

        public static bool IsSupportedSpatialOperator(XtSqlSpatialOperator op)
        {
            // Membership test against the six operators in spatialOperatorsSupportingZ.
            return spatialOperatorsSupportingZ.Contains(op);
        }

        public static bool IsPrimarySpatialOperator(XtSqlSpatialOperator op)
        {
            // Primary means positive forms, drawn from the Z1 and Z5 sets.
            return spatialOperatorsSupportingZ1.Contains(op) || spatialOperatorsSupportingZ5.Contains(op);
        }

        public static bool IsSecondarySpatialOperator(XtSqlSpatialOperator op)
        {
            // Secondary means the NOT_ forms, drawn from the Z2 and Z6 sets.
            return spatialOperatorsSupportingZ2.Contains(op) || spatialOperatorsSupportingZ6.Contains(op);
        }

        public static bool IsExclusiveSpatialOperator(XtSqlSpatialOperator op)
        {
            return spatialOperatorsSupportingZ3.Contains(op);
        }

        public static bool IsRelationSpatialOperator(XtSqlSpatialOperator op)
        {
            return spatialOperatorsSupportingZ4.Contains(op);
        }

        public static byte[] SerializeFeatureLayer(IFeatureLayer layer)
        {
            object stringResult = null;
            // A null layer gives a null array, and DeserializeFeatureLayer maps a null array back
            // to null.
            if (layer == null)
                return null;

            IMemoryBlobStream memBlobStream = new MemoryBlobStreamClass();
            // Wraps the memory blob stream so that COM objects can be persisted into it.
            var objStreamW = new ObjectStreamClass { Stream = (IStream)memBlobStream };

            uint num;
            byte[] byRef = { 1 };
            const uint cPres = sizeof(uint);
            // Writes a prefix ahead of the object; DeserializeFeatureLayer reads the same number
            // of bytes before it calls LoadObject, so the two methods must stay in step or loading
            // starts at the wrong position.
            objStreamW.RemoteWrite(ref byRef[0], cPres, out num);

            objStreamW.SaveObject(layer);
            ((IMemoryBlobStreamVariant)memBlobStream).ExportToVariant(out stringResult);
            // The `as` cast yields null if the exported variant is not a byte array.
            return stringResult as byte[];
        }

        public static IFeatureLayer DeserializeFeatureLayer(byte[] bytes)
        {
            if (bytes == null)
                return null;
            IMemoryBlobStream memBlobStream = new MemoryBlobStreamClass();
            ((IMemoryBlobStreamVariant)memBlobStream).ImportFromVariant(bytes);
            var objStreamR = new ObjectStreamClass { Stream = (IStream)memBlobStream };
            byte cookie;
            uint num1;

            const uint cPres = sizeof(uint);
            // Consumes the prefix written by SerializeFeatureLayer so that the stream is
            // positioned at the saved object.
            objStreamR.RemoteRead(out cookie, cPres, out num1);
            Guid g = typeof(IFeatureLayer).GUID;
            // Requests the object through the IFeatureLayer interface GUID; the `as` cast below
            // yields null if the stored object is not a feature layer.
            Object lay = objStreamR.LoadObject(ref g, null);
            return lay as IFeatureLayer;

        }
        #endregion

        #region Static ctor
        /// <summary>
        /// Runs once, before any static member of the class is first used, so every lookup table is
        /// filled before the methods read it.
        /// </summary>
        static SqlOperatorLookup()
        {
            #region Spatial Operator Configurations
            // This set is exactly spatialOperatorsSupportingZ1 and spatialOperatorsSupportingZ2
            // combined.
            spatialOperatorsSupportingZ = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.SHARE_LINE_SEGMENT, XtSqlSpatialOperator.CROSSES,
                XtSqlSpatialOperator.CROSSED_BY_OUTLINE, XtSqlSpatialOperator.NOT_SHARE_LINE_SEGMENT,
                XtSqlSpatialOperator.NOT_CROSSES, XtSqlSpatialOperator.NOT_CROSSED_BY_OUTLINE };

            spatialOperatorsSupportingZ1 = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.SHARE_LINE_SEGMENT, XtSqlSpatialOperator.CROSSES,
                XtSqlSpatialOperator.CROSSED_BY_OUTLINE };

            spatialOperatorsSupportingZ2 = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.NOT_SHARE_LINE_SEGMENT, XtSqlSpatialOperator.NOT_CROSSES,
                XtSqlSpatialOperator.NOT_CROSSED_BY_OUTLINE };

            // Mixes positive and negated operators, so an operator can be exclusive and also
            // primary or secondary at the same time.
            spatialOperatorsSupportingZ3 = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.CROSSES, XtSqlSpatialOperator.NOT_CROSSES,
                XtSqlSpatialOperator.HAVE_CENTER_IN, XtSqlSpatialOperator.NOT_HAVE_CENTER_IN };

            spatialOperatorsSupportingZ4 = new HashSet<XtSqlSpatialOperator>();
            spatialOperatorsSupportingZ4.Add(XtSqlSpatialOperator.CROSSED_BY_OUTLINE);
            spatialOperatorsSupportingZ4.Add(XtSqlSpatialOperator.NOT_CROSSED_BY_OUTLINE);

            spatialOperatorsSupportingZ5 = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.ENVELOPE_INTERSECT, XtSqlSpatialOperator.HAVE_CENTER_IN,
                XtSqlSpatialOperator.ARE_IDENTICAL_TO, XtSqlSpatialOperator.BOUNDARY_TOUCHES,
                XtSqlSpatialOperator.WITHIN_DISTANCE_OF, XtSqlSpatialOperator.INTERSECT,
                XtSqlSpatialOperator.WITHIN, XtSqlSpatialOperator.COMPLETELY_WITHIN,
                XtSqlSpatialOperator.WITHIN_CLEMENTINI, XtSqlSpatialOperator.CONTAINS,
                XtSqlSpatialOperator.COMPLETELY_CONTAINS, XtSqlSpatialOperator.CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.INTERSECT_3D };

            spatialOperatorsSupportingZ6 = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.NOT_ENVELOPE_INTERSECT, XtSqlSpatialOperator.NOT_HAVE_CENTER_IN,
                XtSqlSpatialOperator.NOT_ARE_IDENTICAL_TO, XtSqlSpatialOperator.NOT_BOUNDARY_TOUCHES,
                XtSqlSpatialOperator.NOT_WITHIN_DISTANCE_OF, XtSqlSpatialOperator.NOT_INTERSECT,
                XtSqlSpatialOperator.NOT_WITHIN, XtSqlSpatialOperator.NOT_COMPLETELY_WITHIN,
                XtSqlSpatialOperator.NOT_WITHIN_CLEMENTINI, XtSqlSpatialOperator.NOT_CONTAINS,
                XtSqlSpatialOperator.NOT_COMPLETELY_CONTAINS, XtSqlSpatialOperator.NOT_CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.NOT_INTERSECT_3D };

            // Used when both sides are points or multipoints: only intersection, identity and
            // distance tests, with their negations.
            var pointOperators = new[] { XtSqlSpatialOperator.INTERSECT, XtSqlSpatialOperator.NOT_INTERSECT,
                XtSqlSpatialOperator.ARE_IDENTICAL_TO, XtSqlSpatialOperator.NOT_ARE_IDENTICAL_TO,
                XtSqlSpatialOperator.WITHIN_DISTANCE_OF, XtSqlSpatialOperator.NOT_WITHIN_DISTANCE_OF };
            // Used when a point is the first operand: the point can lie within, or touch the
            // boundary of, the other shape.
            var pointToShapeOperators = new[] { XtSqlSpatialOperator.INTERSECT, XtSqlSpatialOperator.NOT_INTERSECT,
                XtSqlSpatialOperator.ARE_IDENTICAL_TO, XtSqlSpatialOperator.NOT_ARE_IDENTICAL_TO,
                XtSqlSpatialOperator.WITHIN_DISTANCE_OF, XtSqlSpatialOperator.NOT_WITHIN_DISTANCE_OF,
                XtSqlSpatialOperator.WITHIN, XtSqlSpatialOperator.COMPLETELY_WITHIN, XtSqlSpatialOperator.WITHIN_CLEMENTINI,
                XtSqlSpatialOperator.NOT_WITHIN, XtSqlSpatialOperator.NOT_COMPLETELY_WITHIN, XtSqlSpatialOperator.NOT_WITHIN_CLEMENTINI,
                XtSqlSpatialOperator.BOUNDARY_TOUCHES, XtSqlSpatialOperator.NOT_BOUNDARY_TOUCHES };
            // The mirror of pointToShapeOperators, with CONTAINS in place of WITHIN for when the
            // point is the second operand.
            var shapeToPointOperators = new[] { XtSqlSpatialOperator.INTERSECT, XtSqlSpatialOperator.NOT_INTERSECT,
                XtSqlSpatialOperator.WITHIN_DISTANCE_OF, XtSqlSpatialOperator.NOT_WITHIN_DISTANCE_OF,
                XtSqlSpatialOperator.CONTAINS, XtSqlSpatialOperator.COMPLETELY_CONTAINS, XtSqlSpatialOperator.CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.NOT_CONTAINS, XtSqlSpatialOperator.NOT_COMPLETELY_CONTAINS, XtSqlSpatialOperator.NOT_CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.BOUNDARY_TOUCHES, XtSqlSpatialOperator.NOT_BOUNDARY_TOUCHES };
            // Line to polygon allows only within-type and boundary-touch tests;
            // polygonToLineOperators is its mirror image.
            var lineToPolygonOperators = new[] {
                XtSqlSpatialOperator.WITHIN, XtSqlSpatialOperator.COMPLETELY_WITHIN, XtSqlSpatialOperator.WITHIN_CLEMENTINI,
                XtSqlSpatialOperator.NOT_WITHIN, XtSqlSpatialOperator.NOT_COMPLETELY_WITHIN, XtSqlSpatialOperator.NOT_WITHIN_CLEMENTINI,
                XtSqlSpatialOperator.BOUNDARY_TOUCHES, XtSqlSpatialOperator.NOT_BOUNDARY_TOUCHES };
            var polygonToLineOperators = new[] {
                XtSqlSpatialOperator.CONTAINS, XtSqlSpatialOperator.COMPLETELY_CONTAINS, XtSqlSpatialOperator.CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.NOT_CONTAINS, XtSqlSpatialOperator.NOT_COMPLETELY_CONTAINS, XtSqlSpatialOperator.NOT_CONTAINS_CLEMENTINI,
                XtSqlSpatialOperator.BOUNDARY_TOUCHES, XtSqlSpatialOperator.NOT_BOUNDARY_TOUCHES };

            // includes (m)points to (m)points, (m)points to other shapes, other shapes to (m)points, lines to polygons and polygons to lines
            supportedSpatialOps = new Dictionary<Tuple<esriGeometryType, esriGeometryType>, HashSet<XtSqlSpatialOperator>>();
            // Five shapes give 25 ordered pairs, and each pair receives an entry, possibly an
            // empty one.
            var shapes = new[] { esriGeometryType.esriGeometryPoint, esriGeometryType.esriGeometryMultipoint,
                esriGeometryType.esriGeometryPolyline, esriGeometryType.esriGeometryPolygon, esriGeometryType.esriGeometryMultiPatch };
            foreach (var onePt in shapes)
                foreach (var twoPt in shapes)
                {
                    // Multipoints are treated exactly like points for choosing an operator list.
                    bool oneIsPoint = onePt == esriGeometryType.esriGeometryPoint || onePt == esriGeometryType.esriGeometryMultipoint;
                    bool twoIsPoint = twoPt == esriGeometryType.esriGeometryPoint || twoPt == esriGeometryType.esriGeometryMultipoint;
                    IEnumerable<XtSqlSpatialOperator> ops;
                    // The point checks come first, so any pair that has a point on either side is
                    // settled before the line/polygon cases are reached. Example: (Point,
                    // Polyline) takes pointToShapeOperators and (Multipatch, Point) takes
                    // shapeToPointOperators.
                    if (oneIsPoint && twoIsPoint)
                        ops = pointOperators;
                    else if (oneIsPoint)
                        ops = pointToShapeOperators;
                    else if (twoIsPoint)
                        ops = shapeToPointOperators;
                    else if (onePt == esriGeometryType.esriGeometryPolyline && twoPt == esriGeometryType.esriGeometryPolygon)
                        ops = lineToPolygonOperators;
                    else if (onePt == esriGeometryType.esriGeometryPolygon && twoPt == esriGeometryType.esriGeometryPolyline)
                        ops = polygonToLineOperators;
                    else
                        ops = Enumerable.Empty<XtSqlSpatialOperator>();
                    // Copying into a HashSet gives fast Contains checks in GetSpatialOperators and
                    // drops any duplicates in the source arrays.
                    supportedSpatialOps[Tuple.Create(onePt, twoPt)] = new HashSet<XtSqlSpatialOperator>(ops);
                }

            unsupportedSpatialOps = new HashSet<XtSqlSpatialOperator>
            { XtSqlSpatialOperator.HAVE_CENTER_IN, XtSqlSpatialOperator.NOT_HAVE_CENTER_IN,
                XtSqlSpatialOperator.CROSSES, XtSqlSpatialOperator.NOT_CROSSES };
            #endregion
            #region Attribute Operator Configurations
            // Each entry links one predicate bit to one operator; SupportedAttributeOperators
            // tests these keys against the workspace bitmask.
            sqlClausePredicateOperatorMap = new Dictionary<esriSQLPredicates, XtSqlAttributeOperator>
            { { esriSQLPredicates.esriSQL_BETWEEN, XtSqlAttributeOperator.BETWEEN },
                { esriSQLPredicates.esriSQL_NOT_BETWEEN, XtSqlAttributeOperator.NOT_BETWEEN },
                { esriSQLPredicates.esriSQL_EQ, XtSqlAttributeOperator.EQUAL_TO },
                { esriSQLPredicates.esriSQL_NOT_EQ, XtSqlAttributeOperator.NOT_EQUAL_TO },
                { esriSQLPredicates.esriSQL_GE, XtSqlAttributeOperator.GREATER_THAN_OR_EQUAL_TO },
                { esriSQLPredicates.esriSQL_LE, XtSqlAttributeOperator.LESS_THAN_OR_EQUAL_TO },
                { esriSQLPredicates.esriSQL_GT, XtSqlAttributeOperator.GREATER_THAN },
                { esriSQLPredicates.esriSQL_LT, XtSqlAttributeOperator.LESS_THAN },
                { esriSQLPredicates.esriSQL_IN, XtSqlAttributeOperator.IN },
                { esriSQLPredicates.esriSQL_NOT_IN, XtSqlAttributeOperator.NOT_IN },
                { esriSQLPredicates.esriSQL_IS_NULL, XtSqlAttributeOperator.IS_NULL },
                { esriSQLPredicates.esriSQL_IS_NOT_NULL, XtSqlAttributeOperator.IS_NOT_NULL } };
            // LIKE and NOT_LIKE each enable three pattern operators, and EXISTS enables both
            // EXISTS and NOT_EXISTS, so a single bit can add several operators.
            sqlClauseCaseMap = new Dictionary<esriSQLPredicates, List<XtSqlAttributeOperator>>
            { { esriSQLPredicates.esriSQL_LIKE, new List<XtSqlAttributeOperator>
                                                            { XtSqlAttributeOperator.CONTAINS, 
                                                                XtSqlAttributeOperator.STARTS_WITH, XtSqlAttributeOperator.ENDS_WITH}},
                { esriSQLPredicates.esriSQL_NOT_LIKE, new List<XtSqlAttributeOperator>
                                                                            { XtSqlAttributeOperator.DOES_NOT_CONTAIN, 
                                                                                XtSqlAttributeOperator.DOES_NOT_START_WITH, 
                                                                                XtSqlAttributeOperator.DOESNOT_END_WITH}},
                { esriSQLPredicates.esriSQL_EXISTS, new List<XtSqlAttributeOperator>
                                                                            { XtSqlAttributeOperator.EXISTS, 
                                                                                XtSqlAttributeOperator.NOT_EXISTS}}};
            // String fields allow equality, pattern, list and null tests, but no ordering or range
            // operators.
            stringOperators = new HashSet<XtSqlAttributeOperator> { 
                XtSqlAttributeOperator.EQUAL_TO, XtSqlAttributeOperator.NOT_EQUAL_TO, XtSqlAttributeOperator.CONTAINS, XtSqlAttributeOperator.DOES_NOT_CONTAIN, 
                XtSqlAttributeOperator.STARTS_WITH, XtSqlAttributeOperator.DOES_NOT_START_WITH, XtSqlAttributeOperator.ENDS_WITH, XtSqlAttributeOperator.DOESNOT_END_WITH, 
                XtSqlAttributeOperator.IN, XtSqlAttributeOperator.NOT_IN, XtSqlAttributeOperator.IS_NULL, XtSqlAttributeOperator.IS_NOT_NULL };
            floatOperators = new HashSet<XtSqlAttributeOperator> {
                XtSqlAttributeOperator.EQUAL_TO, XtSqlAttributeOperator.NOT_EQUAL_TO, XtSqlAttributeOperator.GREATER_THAN, 
                XtSqlAttributeOperator.LESS_THAN, XtSqlAttributeOperator.GREATER_THAN_OR_EQUAL_TO, XtSqlAttributeOperator.LESS_THAN_OR_EQUAL_TO, 
                XtSqlAttributeOperator.IN, XtSqlAttributeOperator.NOT_IN, XtSqlAttributeOperator.BETWEEN, XtSqlAttributeOperator.NOT_BETWEEN, 
                XtSqlAttributeOperator.EXISTS, XtSqlAttributeOperator.NOT_EXISTS, XtSqlAttributeOperator.IS_NULL, XtSqlAttributeOperator.IS_NOT_NULL };
            longIntegerOperators = new HashSet<XtSqlAttributeOperator> { 
                XtSqlAttributeOperator.EQUAL_TO, XtSqlAttributeOperator.NOT_EQUAL_TO, XtSqlAttributeOperator.GREATER_THAN, 
                XtSqlAttributeOperator.LESS_THAN, XtSqlAttributeOperator.GREATER_THAN_OR_EQUAL_TO, XtSqlAttributeOperator.LESS_THAN_OR_EQUAL_TO, 
                XtSqlAttributeOperator.IN, XtSqlAttributeOperator.NOT_IN, XtSqlAttributeOperator.BETWEEN, XtSqlAttributeOperator.NOT_BETWEEN, 
                XtSqlAttributeOperator.IS_NULL, XtSqlAttributeOperator.IS_NOT_NULL };
            #endregion
        }

        #endregion

    }
}
