/*
 * Defines the base of every expression node and the type rules shared across the tree. A node
 * computes a value for a row through Calculate and reports its result kind through ExprType.
 * Static helpers map .NET types, field types and type names onto ExpressionDataType, decide which
 * kinds can convert to which, and supply display names for error messages. ChangeType converts
 * child values to delegate parameter types, and the two string parsers turn text, such as script
 * output, into typed field values.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Core
{
    public abstract class XtExpression
    {
        /// <summary>
        /// Keyed by the short Type.Name: "DateTime", "String", "Double", "Int32" and "IXtGeometry".
        /// It is filled once by the static constructor and only read afterwards.
        /// </summary>
        private static Dictionary<string, ExpressionDataType> strTypeDict;

        public string Text { get; set; }

        public abstract object Calculate(IXtRow row, bool wrap);
        public abstract ExpressionDataType ExprType();

        /// <summary>
        /// Runs before any static member is first used, and its capacity of 5 matches the five
        /// entries. Types not listed, including float and short, map to Unknown.
        /// </summary>
        static XtExpression()
        {
            strTypeDict = new Dictionary<string, ExpressionDataType>(5);
            strTypeDict.Add(typeof(System.DateTime).Name, ExpressionDataType.Date);
            strTypeDict.Add(typeof(string).Name, ExpressionDataType.String);
            strTypeDict.Add(typeof(double).Name, ExpressionDataType.Numeric);
            strTypeDict.Add(typeof(int).Name, ExpressionDataType.Numeric);
            strTypeDict.Add(typeof(IXtGeometry).Name, ExpressionDataType.Geometry);
        }

        /// <summary>
        /// Identical kinds always convert. Otherwise only conversion to String is allowed, and
        /// never from Geometry or Blob. For example, Numeric to String is true, Date to Numeric is
        /// false, and Blob to String is false.
        /// </summary>
        public static bool Convertible(ExpressionDataType srcType, ExpressionDataType targetType)
        {
            if (srcType == targetType)
                return true;

            if (targetType != ExpressionDataType.String)
                return false;
            if (srcType == ExpressionDataType.Geometry)
                return false;
            return srcType != ExpressionDataType.Blob;
        }

        public static ExpressionDataType SystemType2Type(Type type)
        {
            // Uses only the simple type name, so typeof(int?) gives "Nullable`1" and maps to
            // Unknown, as does any type outside the table.
            return String2Type(type.Name);
        }

        public static ExpressionDataType String2Type(string type)
        {
            if (strTypeDict.ContainsKey(type))
                return strTypeDict[type];
            return ExpressionDataType.Unknown;
        }

        /// <summary>
        /// Unlike ScriptExpression.ExprType, this throws for any field type not listed here, such
        /// as XML or GlobalID.
        /// </summary>
        public static ExpressionDataType FieldType2Type(XtFieldType fieldType)
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                case XtFieldType.Integer:
                case XtFieldType.Single:
                case XtFieldType.Double:
                case XtFieldType.OID:
                    return ExpressionDataType.Numeric;
                case XtFieldType.Date:
                    return ExpressionDataType.Date;
                case XtFieldType.Geometry:
                    return ExpressionDataType.Geometry;
                case XtFieldType.Blob:
                    return ExpressionDataType.Blob;
                case XtFieldType.String:
                    return ExpressionDataType.String;
                case XtFieldType.GUID:
                    return ExpressionDataType.GUID;
            }
            throw new Exception(Properties.Resources.Expression_UnsupportedFieldType);
        }

        public static string Type2String(ExpressionDataType type)
        {
            switch (type)
            {
                case ExpressionDataType.Numeric:
                    return Properties.Resources.Expression_ExpressionType_Numeric;
                case ExpressionDataType.String:
                    return Properties.Resources.Expression_ExpressionType_String;
                case ExpressionDataType.Date:
                    return Properties.Resources.Expression_ExpressionType_Date;
                case ExpressionDataType.Geometry:
                    return Properties.Resources.Expression_ExpressionType_Geometry;
                case ExpressionDataType.Blob:
                    return Properties.Resources.Expression_ExpressionType_Blob;
                case ExpressionDataType.GUID:
                    return Properties.Resources.Expression_ExpressionType_Guid;
                default:
                    return Properties.Resources.Expression_ExpressionType_Unknown;
            }
        }

        /// <summary>
        /// Unwraps Nullable&lt;T&gt; first, so Convert.ChangeType targets the underlying type. For
        /// example, ChangeType&lt;int?&gt;("5") converts "5" to the int 5, which then casts to
        /// int?. If the conversion throws, a direct cast is tried instead, which succeeds only when
        /// o already is a T and otherwise throws InvalidCastException.
        /// </summary>
        protected T ChangeType<T>(object o)
        {
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T));
                if (type == null)
                {
                    type = typeof(T);
                }
                return (T)System.Convert.ChangeType(o, type);
            }
            catch (Exception)
            {
                return (T)o;
            }
        }

        /// <summary>
        /// Parses with the current culture. When a numeric or date parse fails, the call breaks out
        /// of the switch and returns the original string, so "12.5" for an Integer field comes back
        /// as the string "12.5". A bad GUID or geometry returns null, and unlisted field types such
        /// as String return the text unchanged.
        /// </summary>
        public object TryGetValueFromString(XtFieldType fieldType, string strValue)
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                    short intValue;
                    if (short.TryParse(strValue, out intValue))
                        return intValue;
                    break;
                case XtFieldType.Integer:
                    int lngValue;
                    if (int.TryParse(strValue, out lngValue))
                        return lngValue;
                    break;
                case XtFieldType.Single:
                    float sngValue;
                    if (float.TryParse(strValue, out sngValue))
                        return sngValue;
                    break;
                case XtFieldType.Double:
                    double dblValue;
                    if (double.TryParse(strValue, out dblValue))
                        return dblValue;
                    break;
                case XtFieldType.Date:
                    System.DateTime datValue;
                    if (System.DateTime.TryParse(strValue, out datValue))
                        return datValue;
                    break;
                case XtFieldType.Geometry:
                    // The text is read as WKB. The result is null if no geometry or no bridge is
                    // produced, and otherwise the bridge's geometry object.
                    IXtGeometry geo = ExpressionBuilder.GetGeometryFromWkb(strValue);
                    if (geo == null) return null;
                    IXtGeometryBridge bridge = geo.Bridge;
                    if (bridge == null) return null;
                    return bridge.Geometry;
                case XtFieldType.GUID:
                    Guid guid;
                    // Format "B" accepts only the 32 hex digits in hyphenated groups enclosed in
                    // braces; any other layout returns null.
                    if (Guid.TryParseExact(strValue, "B", out guid) == true)
                        return guid;
                    return null;
            }
            return strValue;
        }

        /// <summary>
        /// Parses the same way as TryGetValueFromString, except that a failed numeric or date parse
        /// returns null instead of the raw text, so "12.5" for an Integer field gives null here.
        /// Being static, it needs no expression instance.
        /// </summary>
        public static object GetValueFromString(XtFieldType fieldType, string strValue)
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                    short intValue;
                    if (short.TryParse(strValue, out intValue))
                        return intValue;
                    return null;
                case XtFieldType.Integer:
                    int lngValue;
                    if (int.TryParse(strValue, out lngValue))
                        return lngValue;
                    return null;
                case XtFieldType.Single:
                    float sngValue;
                    if (float.TryParse(strValue, out sngValue))
                        return sngValue;
                    return null;
                case XtFieldType.Double:
                    double dblValue;
                    if (double.TryParse(strValue, out dblValue))
                        return dblValue;
                    return null;
                case XtFieldType.Date:
                    System.DateTime datValue;
                    if (System.DateTime.TryParse(strValue, out datValue))
                        return datValue;
                    return null;
                case XtFieldType.Geometry:
                    IXtGeometry geo = ExpressionBuilder.GetGeometryFromWkb(strValue);
                    if (geo == null) return null;
                    IXtGeometryBridge bridge = geo.Bridge;
                    if (bridge == null) return null;
                    return bridge.Geometry;
                case XtFieldType.GUID:
                    Guid guid;
                    if (Guid.TryParseExact(strValue, "B", out guid) == true)
                        return guid;
                    return null;
            }
            return strValue;
        }
    }
}
