/*
 * Checks and prepares field-calculation expressions for ArcGIS tables written in VBScript, Python
 * or JScript. Validate runs the expression on one row of the input table through an annotation
 * expression engine. It first rewrites bracketed field references into conversion code with
 * AddFieldsConversionCode and the ReplaceField helpers, then wraps the result in a main-function
 * template with AddDbNullCode, and finally checks the engine's text output against the target
 * field type. Parse records the expression text and resets the cursor state (m_expression,
 * m_curPos, m_end) that NextChar and the recursive-descent Parse* helpers read, so it must run
 * before them. A static constructor fills one function table per script type, and GetFunctions
 * hands these tables out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.ObjectModel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Each instance keeps its own field list and its own parse cursor. An instance should
    /// therefore work on one expression at a time, because the character helpers share m_curPos and
    /// m_end.
    /// </summary>
    public class ExpressionBuilder
    {
        #region Privates
        private const string WKT_SHAPE = "wkt_shape";
        /// <summary>
        /// Fields that ParseFunction searches to resolve a "[name]" reference to a position. The
        /// constructor sets this once and never leaves it null.
        /// </summary>
        private IXtFields m_fields;
        /// <summary>
        /// Index of the next character NextChar will read from m_expression. NextChar moves it
        /// forward, and PreviousChar moves it back by one.
        /// </summary>
        private int m_curPos;
        /// <summary>
        /// True when the last NextChar call found no character left. PreviousChar reads this flag
        /// so that the '\0' returned at the end does not move the cursor back into the text.
        /// </summary>
        private bool m_end;
        /// <summary>
        /// Text being parsed. Parse sets it, and every character helper reads from it.
        /// </summary>
        private string m_expression;
        /// <summary>
        /// Function list keyed by FuncTableEntry.Name. Because KeyedCollection rejects a second
        /// item with the same key, each table built in the static constructor needs distinct names.
        /// </summary>
        private class FunctionTable : KeyedCollection<string, FuncTableEntry>
        {
            /// <summary>
            /// The key is the entry's Name, so a lookup by key must match that text exactly.
            /// </summary>
            protected override string GetKeyForItem(FuncTableEntry item)
            {
                return item.Name;
            }
        }
        /// <summary>
        /// Filled once by the static constructor. GetFunctions returns it for VBScript and for any
        /// unlisted script type, and ParseToken searches it when resolving a function name.
        /// </summary>
        private static FunctionTable m_funcTable_VB;
        /// <summary>
        /// Python function list, assigned in the static constructor.
        /// </summary>
        private static readonly FunctionTable m_funcTable_PY;
        /// <summary>
        /// JScript function list, assigned in the static constructor.
        /// </summary>
        private static readonly FunctionTable m_funcTable_JS;
        /// <summary>
        /// Same leading text as the expr_val assignment lines that ReplaceFieldVB and
        /// ReplaceFieldPY write into generated code.
        /// </summary>
        private const string EXPR_VAL_PREFIX = "    expr_val = ";
        #endregion

        #region Public Methods
        /// <summary>
        /// Returns false only when evaluation fails or the result does not fit the field type; an
        /// empty table still returns true with a warning in message. Any exception, including one
        /// from the casts in ExpressionValido, ends in the catch below: the exception text goes
        /// into message and the method returns false.
        /// </summary>
        public bool Validate(XtTableViewParameter inputTableParameter, string expr, string codeBlock, ScriptType? scriptType, XtFieldType fieldType, out string message)
        {
            message = string.Empty;
            bool isExprOk = true;
            try
            {
                bool? sqlNotMet;
                string sqlTodataType;
                // sqlTodataType receives the engine's string result for the first row. On an empty
                // expression it receives a lookup message instead.
                sqlNotMet = ExpressionValido(inputTableParameter, expr, codeBlock, scriptType, fieldType, out sqlTodataType);

                // null means the table yielded no row to test against. The expression is not
                // rejected; only a notice is set.
                if (sqlNotMet == null)
                {
                    message = Properties.Resources.Expression_NoFeatures;
                }
                else if (sqlNotMet == false)
                {
                    // The engine failed, the result was "EVAL_ERROR", or the expression was empty.
                    message = Properties.Resources.Expression_Error;
                    isExprOk = false;
                }
                else if (string.Compare(Properties.Resources.Expression_Error, sqlTodataType, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    XtExpression.FieldType2Type(fieldType);
                    // Example: for an Integer field, the result "42" passes; "4.5" fails
                    // int.TryParse and is reported as incompatible.
                    if (!_IsFieldTypeCompatible(fieldType, sqlTodataType))
                    {
                        message = Properties.Resources.Expression_IncompatibleTypes;
                        isExprOk = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // The raw exception message is shown to the user in place of a resource string.
                message = ex.Message;
                isExprOk = false;
            }
            return isExprOk;
        }
        
        /// <summary>
        /// Evaluates the expression on the first row the table offers and returns true, false, or
        /// null when no row exists. outFilters first carries the comma-separated field list built
        /// by AddFieldsConversionCode, and is then overwritten with the engine's result for that
        /// row.
        /// </summary>
        private bool? ExpressionValido(XtTableViewParameter inputTableParameter, string expr, string codeBlock, ScriptType? scriptType, XtFieldType fieldType, out string outFilters)
        {
            IAttributeTable table;
            ICursor cursor;
            IAnnotationExpressionParser parser;
            if (string.IsNullOrEmpty(expr))
            {
                // An empty expression never reaches the engine. The caller gets false, and
                // outFilters holds a lookup message in place of a result.
                outFilters = StringLookup.GetMessage("", 63016);
                return false;
            }
            outFilters = string.Empty;
            IRow row;
            IFeature feature;
            ScriptType type;
            IAnnotationExpressionEngine engine;
            ITableSelection layer;
            ISelectionSet selectionSet;
            IDisplayTable displayTable;
            ITableDefinition tableDefinition;
            // The table behind the geoprocessing parameter is the source for both the selection
            // path and the filtered search.
            table = inputTableParameter.GpParameter.Table;
            cursor = null;
            // Uses the selected rows only when the parameter asks for them and some are actually
            // selected. Otherwise the definition-expression path below is taken.
            if (inputTableParameter.UseSelectedObjects && inputTableParameter.HasSelectedObjects)
            {
                if ((layer = table as ITableSelection) != null)
                {
                    displayTable = table as IDisplayTable;
                    // A display table's DisplaySelectionSet takes priority over the plain
                    // selection set of ITableSelection.
                    selectionSet = displayTable != null ? displayTable.DisplaySelectionSet : layer.SelectionSet;

                    // With an empty or missing selection the cursor stays null, and the unfiltered
                    // fallback below supplies the row.
                    if (selectionSet != null && selectionSet.Count > 0)
                        selectionSet.Search(null, true, out cursor);
                }
            }
            else
            {
                tableDefinition = table as ITableDefinition;
                // With no WhereClause set, the filter matches every row.
                var queryFilter = new ESRI.ArcGIS.Geodatabase.QueryFilterClass();
                // Applies the layer's definition expression, if any, so the tested row is one the
                // layer actually shows.
                if (!string.IsNullOrEmpty(tableDefinition != null ? tableDefinition.DefinitionExpression : null))
                {
                    queryFilter.WhereClause = tableDefinition.DefinitionExpression;
                }

                // Both casts throw InvalidCastException when the table lacks ITable or
                // IDisplayTable. Validate's catch turns that into a false result.
                if (((ITable)table).RowCount(queryFilter) > 0)
                {
                    cursor = ((IDisplayTable)table).SearchDisplayTable(queryFilter, true);
                }
            }
            // Reached when no selection cursor was made, or when the filtered row count was zero.
            // In both cases the first row of the whole attribute table is used, with no filter.
            if (cursor == null)
                cursor = table.AttributeTable.Search(null, true);

            // The cursor is read once. Only the first row is ever evaluated, so a null here means
            // the searched table is empty.
            if ((row = cursor.NextRow()) == null)
                return null;

            feature = null;
            // The engine evaluates features, so a plain table row is wrapped in
            // RowToFeatureWrapper to look like one.
            if (row is IFeature)
                feature = (IFeature)row;
            else
                feature = new RowToFeatureWrapper(row);

            // A null script type is treated as VBScript, matching CreateEngine's default branch.
            type = scriptType ?? ScriptType.VBScript;

            engine = CreateEngine(type);
            try
            {
                // wrap is true for every target type except String, so only non-string targets get
                // type-conversion code for scalar fields. Geometry fields are converted either
                // way. The out flag named AddNullHanding receives whether a geometry field was
                // referenced.
                AddFieldsConversionCode(ref expr, (IFields)inputTableParameter.Fields.Bridge.OriginalObject, type, fieldType != XtFieldType.String, out outFilters, out bool AddNullHanding);
                // The shape flag selects the Python geometry template inside AddDbNullCode.
                expr = AddDbNullCode(expr, outFilters, type, AddNullHanding);
                // The user's code block is appended after the wrapped expression so the generated
                // main function can call helpers defined there. "MAIN" names the entry point the
                // engine runs.
                parser = engine.SetCode(expr + Environment.NewLine + codeBlock, "MAIN");
                // When the expression uses the shape field, the feature is wrapped in
                // FeatureRowAdapter before evaluation.
                if (AddNullHanding)
                    feature = new FeatureRowAdapter(feature);

                // The label text the engine produces for this one feature becomes the value
                // Validate checks against the field type.
                outFilters = parser.FindLabel(feature);
            }
            catch
            {
                // Any failure while building or running the script is reduced to false, so
                // Validate shows its generic error message, not the exception text.
                return false;
            }
            // The engine reports a failed evaluation through the text "EVAL_ERROR" rather than by
            // throwing.
            return outFilters != "EVAL_ERROR";
        }

        /// <summary>
        /// Decides whether the engine's text output can be stored in a field of the given type by
        /// trying to parse it as that type.
        /// </summary>
        private bool _IsFieldTypeCompatible(XtFieldType fieldType, string expType)
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                case XtFieldType.Integer:
                    int intValue;
                    // Parses with the current culture and only accepts whole numbers: "12" passes,
                    // "12.0" does not.
                    return int.TryParse(expType, out intValue);
                case XtFieldType.Single:
                case XtFieldType.Double:
                    double doubleValue;
                    // The current culture decides the decimal separator here, so a result written
                    // with the other separator may parse differently or fail.
                    return double.TryParse(expType, out doubleValue);
                case XtFieldType.String:
                    // A String target accepts any text except text that decodes as a base64 WKB
                    // geometry.
                    return GetGeometryFromWkb(expType) == null;
                case XtFieldType.Date:
                    DateTime dateTimeValue;
                    // The current culture's date formats decide which texts are accepted here.
                    return DateTime.TryParse(expType, out dateTimeValue);
                case XtFieldType.Geometry:
                    // A Geometry target requires the output to be base64 WKB that builds a
                    // geometry.
                    return GetGeometryFromWkb(expType) != null;
                case XtFieldType.GUID:
                    Guid guidValue;
                    // Format "B" demands the braced form, e.g.
                    // "{00000000-0000-0000-0000-000000000000}"; a bare 32-digit text fails.
                    return Guid.TryParseExact(expType, "B", out guidValue);
                default:
                    // Any other target type, such as Blob or Raster, is never compatible.
                    return false;
            }         
        }

        /// <summary>
        /// Create new instance of query builder
        /// </summary>
        /// <param name="fields"></param>
        public ExpressionBuilder(IXtFields fields)
        {
            // The parser depends on m_fields to resolve every "[name]" reference, so a null list
            // is refused here rather than failing later in ParseFunction.
            if (fields == null)
                throw new ArgumentNullException("fields");
            m_fields = fields;
        }

        /// <summary>
        /// Any value other than Python or JScript falls through to the VB table, matching the
        /// default choice of CreateEngine.
        /// </summary>
        public static IReadOnlyList<FuncTableEntry> GetFunctions(ScriptType type)
        {
            switch (type)
            {
                case ScriptType.Python:
                    return m_funcTable_PY;
                case ScriptType.JScript:
                    return m_funcTable_JS;
                default:
                    return m_funcTable_VB;
            }
        }

        /// <summary>
        /// Wraps the converted expression in a main-function template taken from resources.
        /// paramFields, the comma list from AddFieldsConversionCode, fills placeholder {0}, and the
        /// expression text fills {1}. A plain substring test for "return" chooses the Nullable
        /// template; it matches anywhere, even inside a string literal.
        /// </summary>
        public static string AddDbNullCode(string expressionText, string paramFields, ScriptType scriptType, bool hasShapeField)
        {
            string retExpr = string.Empty;
            switch (scriptType)
            {
                case ScriptType.Python:
                    // Python scripts always start with these import lines plus a blank line,
                    // whichever template follows.
                    retExpr = "from esri.adf import ADFXML" + Environment.NewLine +
                              "import base64" + Environment.NewLine +
                              "from esri.arcgis.geometry import loadWKB, WKBToGeometry" + Environment.NewLine +
                              "" + Environment.NewLine;
                    // A referenced shape field takes priority over the return check. Two more
                    // lookup lines are added, and the geometry template is always used.
                    if (hasShapeField)
                    {
                        retExpr = retExpr + StringLookup.GetMessage("", 60565) + Environment.NewLine +
                                            StringLookup.GetMessage("", 61797) + Environment.NewLine;
                        retExpr = retExpr + string.Format(Properties.Resources.ModifyTable_PythonScriptMainFunctionForGeometry, paramFields, expressionText);
                    }
                    else if (expressionText.Contains("return"))
                        retExpr = retExpr + string.Format(Properties.Resources.ModifyTable_PythonScriptMainFunctionForNullable, paramFields, expressionText);
                    else
                        retExpr = retExpr + string.Format(Properties.Resources.ModifyTable_PythonScriptMainFunction, paramFields, expressionText);
                    return retExpr;
                case ScriptType.JScript:
                    {
                        // JScript output always begins with the trim helper definitions from
                        // resources, followed by the main function.
                        string newExpr = Properties.Resources.ModifyTable_JS_TrimDefinitions;
                        if (expressionText.Contains("return"))
                            newExpr += string.Format(Properties.Resources.ModifyTable_JScriptMainFunctionForNullable, paramFields, expressionText);
                        else
                            newExpr += string.Format(Properties.Resources.ModifyTable_JScriptMainFunction, paramFields, expressionText);
                        return newExpr;
                    }
                case ScriptType.VBScript:
                default:
                    retExpr = string.Empty;
                    // VBScript has no prefix; only the choice between the Nullable and plain
                    // template applies.
                    if (expressionText.Contains("return"))
                        retExpr = retExpr + string.Format(Properties.Resources.ModifyTable_VBScriptMainFunctionForNullable, paramFields, expressionText);
                    else
                        retExpr = retExpr + string.Format(Properties.Resources.ModifyTable_VBScriptMainFunction, paramFields, expressionText);
                    return retExpr;
            }
        }

        /// <summary>
        /// Rewrites each "[FieldName]" found in the expression, matched case-insensitively and
        /// visited in field order, and collects the names for the main function's parameter list.
        /// Conversion code for each converted field is inserted at the front, so blocks for later
        /// fields come before earlier ones. The first block also gets "return " before the
        /// expression, unless the expression already contains "return". Example in VB with wrap on
        /// and Integer POP at index 3: "[POP] * 2" becomes the conversion lines followed by "return
        /// Dbl3 * 2".
        /// </summary>
        public static void AddFieldsConversionCode(ref string expression, IFields fields, ScriptType type, bool wrap, out string outFields, out bool hasShape)
        {
            bool isShapeOnly = false;
            hasShape = false;
            outFields = string.Empty;
            List<string> fieldList = new List<string>();
            // The field index i becomes part of each generated variable name, so two fields never
            // share one.
            for (int i = 0; i < fields.FieldCount; i++)
            {
                var field = fields.get_Field(i);
                string replace = "[" + field.Name + "]";

                // Fields the expression does not mention add nothing to the list and produce no
                // code.
                if (expression.IndexOf(replace, StringComparison.InvariantCultureIgnoreCase) < 0)
                    continue;

                if (field.Type == esriFieldType.esriFieldTypeGeometry)
                {
                    // Geometry is listed under the fixed name WKT_Shape, not its bracketed field
                    // name.
                    hasShape = true;
                    fieldList.Add("WKT_Shape");
                    // True only when the trimmed expression consists of this one reference, e.g.
                    // "[Shape]".
                    isShapeOnly = expression.Trim() == replace;
                }
                else
                {
                    // Scalar fields keep their bracketed name in the parameter list even when the
                    // expression body now uses a generated variable.
                    fieldList.Add(replace);
                }

                //Data returnend by the engine is of type dynamic so field types must be converted.
                string code = string.Empty;
                // Without wrap, a scalar reference stays as written; geometry is always replaced.
                // A string field, or a type with no converter, comes back unchanged with empty
                // code even when wrap is on.
                string newFile = (wrap) || (field.Type == esriFieldType.esriFieldTypeGeometry) ? ReplaceField(field, type, i, out code) : replace;
                // Every occurrence is replaced, so a field used twice shares one conversion block.
                expression = expression.Replace(replace, newFile);
                // Once an earlier pass has added "return", expression.Contains("return") is true,
                // so later blocks are inserted without a second "return ".
                if (!string.IsNullOrEmpty(code))
                    expression = expression.Insert(0, code + Environment.NewLine + (expression.Contains("return") ? string.Empty : "return "));
            }

            // A bare shape reference discards the generated text. Since no other field appears,
            // fieldList[0] is "WKT_Shape" and the body becomes "return WKT_Shape".
            if (isShapeOnly)
            {
                expression = "return " + fieldList[0];
            }

            // Joined with ", ", e.g. "[POP], WKT_Shape". This is the paramFields text
            // AddDbNullCode puts into the template.
            outFields = string.Join(", ", fieldList);
        }

        /// <summary>
        /// Chooses the per-language converter; any unlisted type uses the VB form.
        /// </summary>
        private static string ReplaceField(IField field, ScriptType type, int i, out string code)
        {
            code = string.Empty;
            switch (type)
            {
                case ScriptType.Python:
                    return ReplaceFieldPY(field, i, out code);
                case ScriptType.JScript:
                    return ReplaceFieldJS(field, i, out code);
                case ScriptType.VBScript:
                default:
                    return ReplaceFieldVB(field, i, out code);
            }
        }

        /// <summary>
        /// Integer-like types and OID use NuInt; Single, Double and Date use IFNULL. String and
        /// unlisted types keep the bracketed name with no code. Geometry becomes WKT_Shape with no
        /// code.
        /// </summary>
        private static string ReplaceFieldVB(IField field, int i, out string code)
        {
            code = string.Empty;
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    return ReplaceFieldVB(field, i, "NuInt", ref code);
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return ReplaceFieldVB(field, i, "IFNULL", ref code);
                case esriFieldType.esriFieldTypeString:
                    return "[" + field.Name + "]";
                case esriFieldType.esriFieldTypeDate:
                    return ReplaceFieldVB(field, i, "IFNULL", ref code);
                case esriFieldType.esriFieldTypeGeometry:
                    return "WKT_Shape";
                default:
                    return "[" + field.Name + "]";
            }
        }
        /// <summary>
        /// Builds four lines: an indexed opener, a line holding the field name between two lookup
        /// texts, an expr_val assignment, and a closing line. Example: i 3, converter "NuInt",
        /// field POP gives "    expr_val = NuInt("POP")" as the third line and returns "Dbl3".
        /// </summary>
        private static string ReplaceFieldVB(IField field, int i, string v, ref string code)
        {
            code = code + string.Format(StringLookup.GetMessage("", 61917), i);
            code = code + Environment.NewLine;
            code = code + StringLookup.GetMessage("", 60848) + field.Name + StringLookup.GetMessage("", 59002);
            code = code + Environment.NewLine;
            // Only placeholders {1} and {2} appear in this format, so the converter name and the
            // field name in double quotes end up in the line.
            code = code + string.Format("    expr_val = {1}(\"{2}\")", i, v, field.Name);
            code = code + Environment.NewLine;
            code = code + StringLookup.GetMessage("", 62090);
            return "Dbl" + i.ToString();
        }

        /// <summary>
        /// Integer-like types and OID get three inline lines built only from lookup texts, with no
        /// IFNULL call. Single, Double and Date go through the IFNULL overload. Geometry becomes
        /// WKT_Shape. String and other types fall to the default and keep "[name]".
        /// </summary>
        private static string ReplaceFieldJS(IField field, int i, out string code)
        {
            code = string.Empty;
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    code = code + string.Format(StringLookup.GetMessage("", 59380), i);
                    code = code + Environment.NewLine;
                    code = code + StringLookup.GetMessage("", 59770) + field.Name + StringLookup.GetMessage("", 57623);
                    code = code + Environment.NewLine;
                    // The lookup format receives the index as {0} and the field name as {1}.
                    code = code + string.Format(StringLookup.GetMessage("", 61696), i, field.Name);
                    code = code + Environment.NewLine;
                    return "Dbl" + i;
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return ReplaceFieldJS(field, i, "IFNULL", ref code);
                case esriFieldType.esriFieldTypeDate:
                    return ReplaceFieldJS(field, i, "IFNULL", ref code);
                case esriFieldType.esriFieldTypeGeometry:
                    return "WKT_Shape";
                default:
                    return "[" + field.Name + "]";
            }
        }
        /// <summary>
        /// Same opener and name lines as the inline integer case, then a JScript statement ending
        /// in a semicolon, e.g. "    var expr_val = IFNULL("POP");". Unlike the VB form, no closing
        /// line follows.
        /// </summary>
        private static string ReplaceFieldJS(IField field, int i, string v, ref string code)
        {
            code = code + string.Format(StringLookup.GetMessage("", 59380), i);
            code = code + Environment.NewLine;
            code = code + StringLookup.GetMessage("", 59770) + field.Name + StringLookup.GetMessage("", 57623);
            code = code + Environment.NewLine;
            code = code + string.Format("    var expr_val = {1}(\"{2}\");", i, v, field.Name);
            code = code + Environment.NewLine;
            return "Dbl" + i;
        }

        /// <summary>
        /// Integer-like types and OID use NuInt, and Single and Double use IFNULL. Date gets inline
        /// code carrying the current culture's date pattern. Geometry gets three lookup lines and a
        /// looked-up replacement name in place of WKT_Shape. All other types keep "[name]".
        /// </summary>
        private static string ReplaceFieldPY(IField field, int i, out string code)
        {
            code = string.Empty;
            switch (field.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                case esriFieldType.esriFieldTypeOID:
                    return ReplaceFieldPY(field, i, "NuInt", ref code);
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    return ReplaceFieldPY(field, i, "IFNULL", ref code);
                case esriFieldType.esriFieldTypeDate:
                    {
                        // The date pattern comes from the thread's culture when the script is
                        // generated, so the same expression can produce different code under
                        // different cultures.
                        string dateFormat = GetDateFormat();
                        code = code + string.Format(StringLookup.GetMessage("", 59814), i);
                        code = code + Environment.NewLine;
                        code = code + StringLookup.GetMessage("", 58006) + field.Name + StringLookup.GetMessage("", 63342);
                        code = code + Environment.NewLine;
                        // The format receives the index as {0}, the field name as {1} and the date
                        // pattern as {2}.
                        code = code + string.Format(StringLookup.GetMessage("", 63091), i, field.Name, dateFormat);
                        code = code + Environment.NewLine;
                        return "Dbl" + i;
                    }
                case esriFieldType.esriFieldTypeGeometry:
                    code = code + StringLookup.GetMessage("", 60665);
                    code = code + Environment.NewLine;
                    code = code + StringLookup.GetMessage("", 62011);
                    code = code + Environment.NewLine;
                    code = code + StringLookup.GetMessage("", 62648);
                    // The geometry replacement name for Python is taken from StringLookup, not the
                    // literal used by VB and JScript.
                    return StringLookup.GetMessage("", 62634);
                default:
                    return "[" + field.Name + "]";
            }
        }
        /// <summary>
        /// Same shape as the VB overload but in Python, with the field name in single quotes and no
        /// closing line. Example: i 0, field AREA gives "    expr_val = IFNULL('AREA')".
        /// </summary>
        private static string ReplaceFieldPY(IField field, int i, string v, ref string code)
        {
            code = code + string.Format(StringLookup.GetMessage("", 59814), i);
            code = code + Environment.NewLine;
            code = code + StringLookup.GetMessage("", 58006) + field.Name + StringLookup.GetMessage("", 63342);
            code = code + Environment.NewLine;
            code = code + string.Format("    expr_val = {1}('{2}')", i, v, field.Name);
            code = code + Environment.NewLine;
            return "Dbl" + i;
        }

        /// <summary>
        /// Starts from the current culture's ShortDatePattern and rewrites some of its characters
        /// before it is placed into Python code.
        /// </summary>
        private static string GetDateFormat()
        {
            string dotNetDateFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
            if (dotNetDateFormat.IndexOf('%') >= 0)
            {
                // Every '%' is removed; when this branch runs, the lookup replacement below is
                // skipped.
                dotNetDateFormat = dotNetDateFormat.Replace("%", string.Empty);
            }
            else if (dotNetDateFormat.IndexOf(StringLookup.GetMessage("", 58070)) >= 0)
            {
                dotNetDateFormat = dotNetDateFormat.Replace(StringLookup.GetMessage("", 58070), StringLookup.GetMessage("", 60128));
            }

            if (dotNetDateFormat.IndexOf('y') >= 0)
            {
                dotNetDateFormat = dotNetDateFormat.Replace("y", "y");
            }
            else if (dotNetDateFormat.IndexOf('Y') >= 0)
            {
                // Reached only when there is no lowercase 'y': "YYYY" becomes "yyyy".
                dotNetDateFormat = dotNetDateFormat.Replace("Y", "y");
            }
            else if (dotNetDateFormat.IndexOf('m') >= 0)
            {
                // Reached only when the pattern has neither 'y' nor 'Y'; every lowercase 'm' is
                // then turned into 'y'.
                dotNetDateFormat = dotNetDateFormat.Replace("m", "y");
            }

            if (dotNetDateFormat.IndexOf('D') >= 0)
            {
                // Uppercase 'D' becomes lowercase, e.g. "DD.MM.yyyy" becomes "dd.MM.yyyy".
                dotNetDateFormat = dotNetDateFormat.Replace("D", "d");
            }
            else if (dotNetDateFormat.IndexOf('d') >= 0)
            {
                dotNetDateFormat = dotNetDateFormat.Replace("d", "d");
            }
            return dotNetDateFormat;
        }
        /// <summary>
        /// Returns null instead of throwing for any failure: null or non-base64 text, bytes that
        /// are not WKB, or a failed wrap by XtAoFactory. Text that happens to be valid base64 still
        /// goes on to the WKB step and usually ends there as null.
        /// </summary>
        public static IXtGeometry GetGeometryFromWkb(string wkbBase64Geometry)
        {
            IXtGeometry xtGeom = null;
            try
            {
                // Input must be standard base64; FormatException here is swallowed by the empty
                // catch.
                byte[] geomBytes = Convert.FromBase64String(wkbBase64Geometry);
                IGeometry geom;
                int bytesRead;

                ((IGeometryFactory2) new GeometryEnvironmentClass()).CreateGeometryFromWkbVariant(geomBytes, out geom, out bytesRead);

                // The ArcObjects geometry is wrapped in the IXtGeometry type the caller expects.
                xtGeom = XtAoFactory.Instance.ConstructXtGeometry(geom);
            }
            catch
            { }

            return xtGeom;
        }

        /// <summary>
        /// Writes a sample value into every field of the feature, so the feature is changed in
        /// place.
        /// </summary>
        private void MakeClassCompatibleWithFields(IFeature f)
        {
            for (int i = 0; i < f.Fields.FieldCount; i++)
            {
                MakeFieldCompatible(f, i);
            }
        }

        /// <summary>
        /// Integer fields get 3, floating fields get 5.0, strings get "-", and dates get the
        /// current time. OID, geometry, blob, raster, GUID, GlobalID, XML and unknown types are
        /// left unchanged.
        /// </summary>
        private void MakeFieldCompatible(IFeature f, int i)
        {
            switch (f.Fields.get_Field(i).Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger:
                case esriFieldType.esriFieldTypeInteger:
                    f.set_Value(i, 3);
                    break;
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble:
                    f.set_Value(i, 5.0);
                    break;
                case esriFieldType.esriFieldTypeString:
                    f.set_Value(i, "-");
                    break;
                case esriFieldType.esriFieldTypeDate:
                    f.set_Value(i, DateTime.Now);
                    break;
                case esriFieldType.esriFieldTypeOID:
                case esriFieldType.esriFieldTypeGeometry:
                case esriFieldType.esriFieldTypeBlob:
                case esriFieldType.esriFieldTypeRaster:
                case esriFieldType.esriFieldTypeGUID:
                case esriFieldType.esriFieldTypeGlobalID:
                case esriFieldType.esriFieldTypeXML:
                default:
                    break;
            }

        }
        #endregion

        #region Utils
        /// <summary>
        /// Creates a new engine on each call: Python or JScript when asked, VBScript for anything
        /// else.
        /// </summary>
        public static IAnnotationExpressionEngine CreateEngine(ScriptType type)
        {
            IAnnotationExpressionEngine engine;
            switch (type)
            {
                case ScriptType.Python:
                    engine = new AnnotationPythonEngineClass();
                    break;
                case ScriptType.JScript:
                    engine = new AnnotationJScriptEngineClass();
                    break;
                default:
                    engine = new AnnotationVBScriptEngineClass();
                    break;
            }
            ((ICodedValueAttributes)engine).UseCodedValue = false;
            return engine;
        }
        #endregion

        #region Parsing Logic
        /// <summary>
        /// Parse the _Expression 
        /// </summary>
        /// <param name="expression">Expression that we'll parse</param>
        /// <param name="fieldType">Type of the field where the result will be saved</param>
        /// <returns></returns>
        public XtExpression Parse(string expression, string codeblockText, XtFieldType fieldType, ScriptType scriptType)
        {
            // Null or empty text gives null rather than an expression object.
            if (string.IsNullOrEmpty(expression))
                return null;
            // The cursor is reset so NextChar and the Parse* helpers start from the first
            // character of the new text.
            m_expression = expression;
            m_curPos = 0;
            m_end = false;
            // The object carries the text, code block, script type and target field type; Text is
            // set to the same string as the first argument.
            return new ScriptExpression(expression, codeblockText, scriptType, fieldType) { Text = m_expression };
        }
        /// <summary>
        /// Get the next char
        /// </summary>
        /// <param name="skipWhite">Skip the whitespace chars</param>
        /// <returns></returns>
        private char NextChar(bool skipWhite = true)
        {
            //Till end of expression or if we reach with the white space char
            while ((m_curPos < m_expression.Length) && (skipWhite))
            {
                //check if current position has white space, if true then next the position;
                if (char.IsWhiteSpace(m_expression[m_curPos]))
                    ++m_curPos;
                else
                    break;
            }
            //It is end here.
            m_end = (m_curPos == m_expression.Length);
            //Is it end
            if (m_end)
                return Convert.ToChar(0);
            // Returns the current character and moves past it. At the end it returns '\0' without
            // moving, and m_end tells PreviousChar not to step back. Example on "a b": 'a' with
            // the cursor at 1, then 'b' with the cursor at 3 after skipping the space, then '\0'.
            return m_expression[m_curPos++];

        }
        /// <summary>
        /// previous char
        /// </summary>
        private void PreviousChar()
        {
            // After a whitespace-skipping read, this lands on the non-blank character just
            // returned, so the next read returns it again.
            if (!m_end)
                --m_curPos;
        }
        /// <summary>
        /// Get substring untill ch is reached
        /// </summary>
        /// <param name="ch">end char</param>
        /// <returns></returns>
        /// <exception cref="ExpressionSyntaxErrorException">End of expression has been reached without encountering the closing character</exception>
        private string NextString(char ch)
        {
            // Collects raw characters, keeping whitespace, up to ch. The closing ch is consumed
            // but left out of the result. Example: after the opening quote of "ab" & x, it returns
            // ab with the cursor just past the closing quote. There is no escape sequence, so a
            // string cannot contain its own delimiter.
            string retval = "";
            while (true)
            {
                char c = NextChar(false);

                if (c == ch) break;

                // Hitting the end before ch throws. Because NextChar does not advance at the end,
                // m_curPos - 1 is the last index of the text.
                if (c == 0) throw new ExpressionSyntaxErrorException(m_curPos - 1);

                //else append to the result string
                retval += c;
            }
            return retval;
        }

        /// <summary>
        /// Extracts next number from expression
        /// </summary>
        /// <returns>Numeric value of extracted expression</returns>
        /// <remarks>
        /// Note. ".5" is not valid expression and you should write "0.5" instead, which is valid.
        /// </remarks>
        private double NextNumber()
        {
            //Must be [Word}[dot][numbers...]
            Regex re = new Regex(@"\w+\.?\w*");
            // Searches from m_curPos onward with the pattern word characters, optional dot, word
            // characters, so a leading dot is not accepted as the start of a number.
            var matches = re.Matches(m_expression, m_curPos);
            if (matches == null)
                throw new ExpressionSyntaxErrorException(m_curPos);
            if (matches.Count < 1)
                throw new ExpressionSyntaxErrorException(m_curPos);
            // The cursor moves forward by the length of the first match: for "12.5 * 2" from 0,
            // the match is "12.5" and the cursor ends at 4.
            m_curPos += matches[0].Length;

            // Parses with the current culture and throws FormatException if the matched text is
            // not a number.
            return double.Parse(matches[0].Value);
        }


        /// <summary>
        /// Parse expression level of '&' and '+' operators
        /// </summary>
        /// <returns></returns>
        private XtExpression ParseStrExpression()
        {
            // Lowest-precedence level. Each right operand is a full ParseMultDivExpression, so *
            // and / bind tighter, and the loop builds left-associative trees: "1 - 2 + 3" becomes
            // (1 - 2) + 3.
            XtExpression retval = ParseMultDivExpression();
            char ch;
            while (true)
            {
                ch = NextChar();
                if (ch == '+')
                {
                    // + is built as a numeric double addition; text joining uses & instead.
                    List<XtExpression> exprs = new List<XtExpression> { retval, ParseMultDivExpression() };
                    retval = new TwoArgFunctionCreator<double, double, double>(new BinaryCombiner<double, double, double>(Functions.BinaryPlus)).Create(Functions.BINARY_PLUS, exprs);
                    continue;
                }
                if (ch == '-')
                {
                    List<XtExpression> exprs = new List<XtExpression> { retval, ParseMultDivExpression() };
                    retval = new TwoArgFunctionCreator<double, double, double>(new BinaryCombiner<double, double, double>(Functions.BinaryMinus)).Create(Functions.BINARY_MINUS, exprs);
                    continue;
                }
                if (ch == '&')
                {
                    List<XtExpression> list = new List<XtExpression> { retval, ParseMultDivExpression() };
                    // & is the only operator here that builds a string result.
                    retval = new TwoArgFunctionCreator<string, string, string>(new BinaryCombiner<string, string, string>(Functions.Concat)).Create(Functions.CONCAT, list);
                    continue;
                }
                // Any other character, such as ')' or ',', is pushed back so the caller can see
                // it.
                PreviousChar();
                break;
            }
            return retval;
        }
        /// <summary>
        /// Parse expression level of '*' and '/' operators
        /// </summary>
        /// <returns></returns>
        private XtExpression ParseMultDivExpression()
        {
            // Middle level. Operands come from ParseFunction, so "2 * -3" gives 2 times a negated
            // 3, and chains group from the left: "8 / 4 / 2" gives (8 / 4) / 2.
            XtExpression retval = ParseFunction();
            char ch;
            while (true)
            {
                ch = NextChar();
                switch (ch)
                {
                    case '*':
                        List<XtExpression> exprs = new List<XtExpression> { retval, ParseFunction() };
                        retval = new TwoArgFunctionCreator<double, double, double>(new BinaryCombiner<double, double, double>(Functions.Multiply)).Create(Functions.MULTIPLY, exprs);
                        continue;
                    case '/':
                        List<XtExpression> exprs2 = new List<XtExpression> { retval, ParseFunction() };
                        retval = new TwoArgFunctionCreator<double, double, double>(new BinaryCombiner<double, double, double>(Functions.Divide)).Create(Functions.DIVIDE, exprs2);
                        continue;
                    default:
                        PreviousChar();
                        break;
                }
                // The break inside the switch only leaves the switch. This break ends the loop,
                // and the operator cases skip it with continue.
                break;
            }
            return retval;
        }

        /// <summary>
        /// Parse expression level of '+' and '-' unary operators
        /// </summary>
        /// <returns></returns>
        private XtExpression ParseFunction()
        {
            // Handles unary signs by recursion, so "--5" nests two negations. It also handles
            // string literals, field references, and bracketed sub-expressions; anything else is
            // passed on to the token or number parsers.
            char ch = NextChar();
            switch (ch)
            {
                case '-':
                    List<XtExpression> exprs = new List<XtExpression> { ParseFunction() };
                    return new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Functions.UnaryMinus)).Create(Functions.UNARY_MINUS, exprs);
                case '+':
                    List<XtExpression> exprs2 = new List<XtExpression> { ParseFunction() };
                    return new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Functions.UnaryPlus)).Create(Functions.UNARY_PLUS, exprs2);
                case '"':
                    return new LiteralExpression<string>(NextString('"'));
                case '[':
                    // The name runs to the next ']' and keeps any spaces, so "[ POP ]" is looked
                    // up as " POP ".
                    string fieldName = NextString(']');
                    int fieldPosition = m_fields.Find(fieldName);
                    // A negative position from Find means the name is not among m_fields.
                    if (fieldPosition >= 0)
                    {
                        var field = m_fields[fieldPosition];
                        return new FieldExpression(fieldPosition, field.Type);
                    }
                    // The message names the unresolved field so the user can correct the
                    // reference.
                    throw new Exception(string.Format(Properties.Resources.Expression_UnknownField, fieldName));
                case '(':
                    // A bracketed group restarts at the lowest precedence level, which is how "(1
                    // + 2) * 3" multiplies the sum.
                    var expr = ParseStrExpression();
                    // The group must end with ')'. Otherwise the error points at the character
                    // just read.
                    if (NextChar() != ')') throw new ExpressionSyntaxErrorException(m_curPos - 1);
                    return expr;
                default:
                    PreviousChar();
                    break;
            }

            // The letter was pushed back, so ParseToken reads the name from its first character.
            if (Char.IsLetter(ch))
                return ParseToken();
            // Anything that is not a letter, sign, quote or bracket is treated as the start of a
            // number.
            return new LiteralExpression<double>(NextNumber());
        }

        /// <summary>
        /// Parse expression level of literal constant, identificator, functions an so on..
        /// </summary>
        /// <returns></returns>
        private XtExpression ParseToken()
        {
            #region BuiltIn Functions
            //First Find Function name
            string targetName = "";
            char ch;

            // Reads letters and digits without skipping whitespace, so the name ends at the first
            // other character. In "LEFT ([A], 2)" the name is LEFT.
            while (true)
            {
                //get next character
                ch = NextChar(false);
                //if our char is a letter and digit we will add it to the function name;
                //we end when we found not a letter
                if (!((Char.IsLetterOrDigit(ch))))
                    break;
                targetName += ch;
            }
            // Puts back the character that ended the name. The whitespace-skipping read that
            // follows then accepts a space before '('. A name at the very end of the text makes
            // that read return '\0' and throw.
            PreviousChar();
            //Check if after function name we have an option bracket,if true then our _Expression isn't enough.
            if (NextChar() != '(') throw new ExpressionSyntaxErrorException(m_curPos - 1);

            //Check if our function has arguments. In this stage the funcParams are the real function param values:
            //DATE("06-06-2013", "MM-DD-YYYY") not DATE(number1, "MM-DD-YYYY")
            List<XtExpression> funcParams = new List<XtExpression>();
            // An immediate ')' means a call with no arguments, such as a zero-argument entry, and
            // funcParams stays empty.
            if (NextChar() != ')')
            {
                //We're not in the end as there is a char that is different than ")", let's put this back
                PreviousChar();

                //Parse what we have as possible closing character
                while (true)
                {
                    // Each argument is a full lowest-level expression, so "MID([NAME], 1 + 1, 3)"
                    // yields three parameters. After each one only ',' or ')' is accepted.
                    funcParams.Add(ParseStrExpression());
                    ch = NextChar();

                    if (ch == ',')
                        continue;
                    if (ch == ')')
                        break;
                    throw new ExpressionSyntaxErrorException(m_curPos - 1);
                }
            }

            //After the extraction of function lalebl and all parameters then
            //Let's check we have the function name in our lists functions
            var funcTableEntry = m_funcTable_VB.FirstOrDefault(b => targetName == b.Name);
            // The name must match an entry in m_funcTable_VB exactly, with case. The parsed
            // arguments are passed to the entry's creator as they are; this method checks no count
            // against the entry.
            if (funcTableEntry != null)
            {
                return funcTableEntry.Creator.Create(funcTableEntry.Name, funcParams);
            }
            // An unmatched name ends the parse with a message naming the function.
            throw new Exception(string.Format(Properties.Resources.Expression_UnknownFunction, targetName));
            #endregion
        }

        #endregion

        #region Function Registration

        /// <summary>
        /// Builds the three tables when the type is first used. If any table held two entries with
        /// the same Name, the exception would surface as a TypeInitializationException on any later
        /// use of the class. Each entry holds: name, creator, result data type, argument count,
        /// description resource, parameter labels, and a FunctionType.
        /// </summary>
        static ExpressionBuilder()
        {
            #region VB functions
            // In each creator, the first generic argument is the result type and the rest are
            // argument types. For example, UnaryFunctionCreator<int, DateTime> with Functions.Day
            // turns a date into an int, and TwoArgFunctionCreator<string, string, int> with
            // Functions.Left takes a string and a count.
            FunctionTable funcTable = new FunctionTable
            {
                new FuncTableEntry(Functions.ABS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Abs)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AbsFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.ATAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Atan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AtanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.COS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Cos)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_CosFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.DAY, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Day)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_DayFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Function),
                new FuncTableEntry(Functions.EXP, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Exp)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_ExpFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.FLOOR, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Floor)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_FloorFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.LEN, new UnaryFunctionCreator<int, string>(new ValueConverter<int, string>(Functions.Length)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LenFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.LOG, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Log)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LogFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.MONTH, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Month)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_MonthFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Function),
                new FuncTableEntry(Functions.SIN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sin)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SinFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.SQRT, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sqrt)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SqrtFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.STR2NUM, new UnaryFunctionCreator<double, string>(new ValueConverter<double, string>(Functions.String2Number)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_String2NumberFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.TAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Tan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_TanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(StringLookup.GetMessage("", 58345), new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Year)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_YearFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Function),
                new FuncTableEntry(StringLookup.GetMessage("", 62944), new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_LCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.LEFT, new TwoArgFunctionCreator<string, string, int>(new BinaryCombiner<string, string, int>(Functions.Left)), ExpressionDataType.String, 2, Properties.Resources.Expression_LeftFunctionDescription, new string[] { Functions.PARAM_STRING, Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.LRTIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_LTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.MID, new ThreeArgFunctionCreator<string, string, int, int>(new TernaryCombiner<string, string, int, int>(Functions.Mid)), ExpressionDataType.String, 3, Properties.Resources.Expression_MidFunctionDescription, new string[] { Functions.PARAM_STRING, Functions.PARAM_START, Functions.PARAM_END }, FunctionType.Function),
                new FuncTableEntry(Functions.TO_STRING, new UnaryFunctionCreator<string, double>(new ValueConverter<string, double>(Functions.Number2String)), ExpressionDataType.String, 1, Properties.Resources.Expression_ToStringFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.RIGHT, new TwoArgFunctionCreator<string, string, int>(new BinaryCombiner<string, string, int>(Functions.Right)), ExpressionDataType.String, 2, Properties.Resources.Expression_RightFunctionDescription, new string[] { Functions.PARAM_STRING, Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.RTRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.RTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_RTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.SPACE, new UnaryFunctionCreator<string, int>(new ValueConverter<string, int>(Functions.Space)), ExpressionDataType.String, 1, Properties.Resources.Expression_VB_SpaceFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.TRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.Trim)), ExpressionDataType.String, 1, Properties.Resources.Expression_TrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.UCASE, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.UCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_UCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.DATE, new ThreeArgFunctionCreator<DateTime, int, int, int>(new TernaryCombiner<DateTime, int, int, int>(Functions.Date)), ExpressionDataType.Date, 1, Properties.Resources.Expression_VB_CDateFunctionDescription, new string[] { StringLookup.GetMessage("", 59856) }, FunctionType.Function),
                new FuncTableEntry(Functions.TODAY, new ZeroArgFunctionCreator<DateTime>(new ValueFactory<DateTime>(Functions.Today)), ExpressionDataType.Date, 0, Properties.Resources.Expression_TodayFunctionDescription, new string[]{ }, FunctionType.Function),
            };

            // Several VB names, such as the year and lower-case entries, come from StringLookup,
            // so their keys are fixed only when this constructor runs.
            m_funcTable_VB = funcTable;
            #endregion

            #region Python Functions
            // The same local variable is reused for each table. Each table is assigned to its
            // field before the variable points to a new collection, so no two tables share one
            // instance.
            funcTable = new FunctionTable
            {
                new FuncTableEntry(Functions.PY_ABS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Abs)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AbsFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_ATAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Atan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AtanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_COS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Cos)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_CosFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_DAY, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Day)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_DayFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_EXP, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Exp)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_ExpFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_FLOOR, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Floor)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_FloorFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_LEN, new UnaryFunctionCreator<int, string>(new ValueConverter<int, string>(Functions.Length)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LenFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_LOG, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Log)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LogFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_MONTH, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Month)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_MonthFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_SHAPE_AREA, new UnaryFunctionCreator<double, IXtGeometry>(new ValueConverter<double, IXtGeometry>(Functions.ShapeArea)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_ShapeAreaFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_SHAPE_LENGTH, new UnaryFunctionCreator<double, IXtGeometry>(new ValueConverter<double, IXtGeometry>(Functions.ShapeLength)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_ShapeLengthFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_SIN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sin)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SinFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_SQRT, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sqrt)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SqrtFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_STR2NUM, new UnaryFunctionCreator<double, string>(new ValueConverter<double, string>(Functions.String2Number)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_String2NumberFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_TAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Tan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_TanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_YEAR, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Year)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_YearFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_LCASE, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_LCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.PY_SUBSTRING, new ThreeArgFunctionCreator<string, string, int, int>(new TernaryCombiner<string, string, int, int>(Functions.Substring)), ExpressionDataType.String, 3, Properties.Resources.Expression_SubstringFunctionDescription, new string[] { Functions.PARAM_STRING, Functions.PARAM_START, Functions.PARAM_END }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_LTRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_LTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.PY_TO_STRING, new UnaryFunctionCreator<string, double>(new ValueConverter<string, double>(Functions.Number2String)), ExpressionDataType.String, 1, Properties.Resources.Expression_ToStringFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_RTRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.RTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_RTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.PY_TRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.Trim)), ExpressionDataType.String, 1, Properties.Resources.Expression_TrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.PY_UCASE, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.UCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_UCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.PY_DATE, new ThreeArgFunctionCreator<DateTime, int, int, int>(new TernaryCombiner<DateTime, int, int, int>(Functions.Date)), ExpressionDataType.Date, 3, Properties.Resources.Expression_DateFunctionDescription, new string[] { Functions.PARAM_YEAR, Functions.PARAM_MONTH, Functions.PARAM_DATEFORMAT }, FunctionType.Function),
                new FuncTableEntry(Functions.PY_TODAY, new ZeroArgFunctionCreator<DateTime>(new ValueFactory<DateTime>(Functions.Today)), ExpressionDataType.Date, 0, Properties.Resources.Expression_TodayFunctionDescription, new string[]{ }, FunctionType.Function),
                new FuncTableEntry(StringLookup.GetMessage("", 61242), new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.Centroid)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_CentroidFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(StringLookup.GetMessage("", 58024), new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.ConvexHull)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_ConvexHullFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Method),
                new FuncTableEntry(StringLookup.GetMessage("", 62278), new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.Envelope)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_ExtentFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_FIRST_POINT, new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.FromPoint)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_FirstPointFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_LABEL_POINT, new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.LabelPoint)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_LabelPointFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
                new FuncTableEntry(Functions.PY_LAST_POINT, new UnaryFunctionCreator<IXtGeometry, IXtGeometry>(new ValueConverter<IXtGeometry, IXtGeometry>(Functions.ToPoint)), ExpressionDataType.Geometry, 1, Properties.Resources.Expression_PY_LastPointFunctionDescription, new string[] { Functions.PARAM_GEOMETRY, }, FunctionType.Property),
            };

            // Python marks several of the same operations as Property or Method where VB uses
            // Function. Day, for example, is Property here, Function in VB, and Method in JScript.
            m_funcTable_PY = funcTable;
            #endregion

            #region JScript functions
            // The JScript table reuses several VB name constants and adds JScript-specific ones,
            // with a few names taken from StringLookup.
            funcTable = new FunctionTable
            {
                new FuncTableEntry(Functions.ABS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Abs)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AbsFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.ATAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Atan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_AtanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.COS, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Cos)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_CosFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.DAY, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Day)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_DayFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Method),
                new FuncTableEntry(Functions.EXP, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Exp)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_ExpFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.FLOOR, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Floor)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_FloorFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.GETLENGTH, new UnaryFunctionCreator<int, string>(new ValueConverter<int, string>(Functions.Length)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LenFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Property),
                new FuncTableEntry(Functions.LOG, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Log)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_LogFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.GETMONTH, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Month)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_JS_MonthFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Method),
                new FuncTableEntry(Functions.SIN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sin)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SinFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.SQRT, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Sqrt)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_SqrtFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.PARSE_FLOAT, new UnaryFunctionCreator<double, string>(new ValueConverter<double, string>(Functions.String2Number)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_String2NumberFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Function),
                new FuncTableEntry(Functions.TAN, new UnaryFunctionCreator<double, double>(new ValueConverter<double, double>(Math.Tan)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_TanFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Function),
                new FuncTableEntry(Functions.GETFULLYEAR, new UnaryFunctionCreator<int, DateTime>(new ValueConverter<int, DateTime>(Functions.Year)), ExpressionDataType.Numeric, 1, Properties.Resources.Expression_YearFunctionDescription, new string[] { Functions.PARAM_DATE, }, FunctionType.Method),
                new FuncTableEntry(Functions.TOLOWERCASE, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_LCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(StringLookup.GetMessage("", 60673), new ThreeArgFunctionCreator<string, string, int, int>(new TernaryCombiner<string, string, int, int>(Functions.Substring)), ExpressionDataType.String, 3, Properties.Resources.Expression_SubstringFunctionDescription, new string[] { Functions.PARAM_STRING, Functions.PARAM_START, Functions.PARAM_END }, FunctionType.Method),
                new FuncTableEntry(StringLookup.GetMessage("", 60690), new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.LTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_LTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(StringLookup.GetMessage("", 58004), new UnaryFunctionCreator<string, double>(new ValueConverter<string, double>(Functions.Number2String)), ExpressionDataType.String, 1, Properties.Resources.Expression_ToStringFunctionDescription, new string[] { Functions.PARAM_NUMBER, }, FunctionType.Method),
                new FuncTableEntry(StringLookup.GetMessage("", 61272), new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.RTrim)), ExpressionDataType.String, 1, Properties.Resources.Expression_RTrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.TRIM, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.Trim)), ExpressionDataType.String, 1, Properties.Resources.Expression_TrimFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.TOUPPERCASE, new UnaryFunctionCreator<string, string>(new ValueConverter<string, string>(Functions.UCase)), ExpressionDataType.String, 1, Properties.Resources.Expression_UCaseFunctionDescription, new string[] { Functions.PARAM_STRING, }, FunctionType.Method),
                new FuncTableEntry(Functions.CONVERT2DATE, new ThreeArgFunctionCreator<DateTime, int, int, int>(new TernaryCombiner<DateTime, int, int, int>(Functions.Date)), ExpressionDataType.Date, 3, Properties.Resources.Expression_DateFunctionDescription, new string[] { Functions.PARAM_YEAR, Functions.PARAM_MONTH, Functions.PARAM_DATEFORMAT }, FunctionType.Function),
                new FuncTableEntry(Functions.TODAY, new ZeroArgFunctionCreator<DateTime>(new ValueFactory<DateTime>(Functions.Today)), ExpressionDataType.Date, 0, Properties.Resources.Expression_TodayFunctionDescription, new string[]{ }, FunctionType.Function),
            };
            // After this assignment all three tables are set before any static member can be used.
            m_funcTable_JS = funcTable;
            #endregion
        }
        #endregion
    }
}
