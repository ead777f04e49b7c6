/*
 * Supplies the leaf expression nodes and the base class for function builders. Literals return a
 * fixed value, and field nodes read a column by index from the row. Script nodes compile a script
 * on first use and parse each text result back into a value of the declared field type.
 * FunctionCreator subclasses call ValidateParameters to reject wrong argument counts or types
 * before they build a node.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using System.Linq;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public class LiteralExpression<T> : XtExpression
    {
        T value;

        public LiteralExpression(T value)
        {
            this.value = value;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            return value;
        }

        public override ExpressionDataType ExprType()
        {
            return XtExpression.SystemType2Type(typeof(T));
        }
    }

    public class FieldExpression : XtExpression
    {
        int fieldIndex;
        ExpressionDataType fieldType;

        /// <summary>
        /// FieldType2Type runs here, so a field type it does not handle throws at construction
        /// rather than at evaluation.
        /// </summary>
        public FieldExpression(int fieldIndex, XtFieldType fieldType)
        {
            this.fieldIndex = fieldIndex;
            this.fieldType = XtExpression.FieldType2Type(fieldType);
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            // A null row yields null; the field index is not range-checked here.
            if (row == null) return null;
            return row.get_Value(fieldIndex);
        }

        public override ExpressionDataType ExprType()
        {
            return fieldType;
        }
    }

    public class ScriptExpression : XtExpression
    {
        ScriptType scriptType;
        object o;
        string text = string.Empty;
        /// <summary>
        /// Set by AddFieldsConversionCode on the first Calculate and then reused for every later
        /// row.
        /// </summary>
        bool rowIsWrapped;
        string expression;
        string codeblockText;
        XtFieldType fieldType;
        IAnnotationExpressionParser parser;
        IAnnotationExpressionEngine engine;

        public ScriptExpression(string expression, string codeblockText, ScriptType scriptType, XtFieldType fieldType)
        {
            this.scriptType = scriptType;
            this.fieldType = fieldType;
            this.expression = expression;
            // The engine is created up front, but the parser exists only after the first Calculate
            // compiles the code.
            this.engine = ExpressionBuilder.CreateEngine(this.scriptType);
            this.codeblockText = codeblockText;
        }

        public override object Calculate(IXtRow row, bool wrap)
        {
            IRow irow = (IRow)row.Bridge.Row;
            IFeature feature = irow as IFeature;
            // Rows that are not features are wrapped, so the engine always receives an IFeature.
            if (!(irow is IFeature))
            {
                feature = new RowToFeatureWrapper(irow);
            }

            // The script is assembled and compiled only once, using the first row's fields and the
            // first wrap value; later calls reuse the same parser. AddFieldsConversionCode also
            // rewrites the stored expression through its ref parameter.
            if (string.IsNullOrEmpty(text))
            {
                string pharas;
                ExpressionBuilder.AddFieldsConversionCode(ref expression, feature.Fields, scriptType, wrap, out pharas, out rowIsWrapped);
                text = ExpressionBuilder.AddDbNullCode(expression, pharas, scriptType, rowIsWrapped);
                text = text + Environment.NewLine + codeblockText;
                parser = engine.SetCode(text, StringLookup.GetMessage("", 60470));
            }

            // When the builder reports wrapped rows, each feature is adapted anew on every call.
            if (rowIsWrapped)
                feature = new FeatureRowAdapter(feature);
            string str = parser.FindLabel(feature);
            // A result equal to the message looked up here makes the call throw; any other text
            // goes on to be converted.
            if (str != StringLookup.GetMessage("", 57993))
            {
                // The text "Null", in any letter case, becomes DBNull.Value. Any other text goes
                // to TryGetValueFromString, which returns the raw string when a numeric or date
                // parse fails, so "abc" for an Integer field comes back as "abc".
                if (String.Equals("Null", str, StringComparison.OrdinalIgnoreCase))
                    o = System.DBNull.Value;
                else
                    o = TryGetValueFromString(fieldType, str);
            }
            else
                throw new Exception();
            return o;
        }

        /// <summary>
        /// Covers more field types than FieldType2Type does: GlobalID reports Numeric, XML reports
        /// String, and any unlisted type reports Unknown instead of throwing.
        /// </summary>
        public override ExpressionDataType ExprType()
        {
            switch (fieldType)
            {
                case XtFieldType.SmallInteger:
                case XtFieldType.Integer:
                case XtFieldType.Single:
                case XtFieldType.Double:
                case XtFieldType.OID:
                case XtFieldType.GlobalID:
                    return ExpressionDataType.Numeric;
                case XtFieldType.Date:
                    return ExpressionDataType.Date;
                case XtFieldType.Geometry:
                    return ExpressionDataType.Geometry;
                case XtFieldType.Blob:
                    return ExpressionDataType.Blob;
                case XtFieldType.String:
                case XtFieldType.XML:
                    return ExpressionDataType.String;
                case XtFieldType.GUID:
                    return ExpressionDataType.GUID;
                default:
                    return ExpressionDataType.Unknown;
            }
            
        }

        /// <summary>
        /// This auto-property is separate from the scriptType field that the constructor sets, so
        /// assigning it changes neither the engine nor the generated code.
        /// </summary>
        public ScriptType ScriptType { get; set; }
    }

    public abstract class FunctionCreator
    {
        public abstract XtExpression Create(string funcName, List<XtExpression> args);

        /// <summary>
        /// Checks the count before any type, then compares types for exact equality in order. For
        /// example, expecting 2 with three arguments throws a message naming 2 and 3, and a
        /// mismatch at index 0 is reported as argument 1. When expected is above zero,
        /// exprectedTypes needs at least that many entries.
        /// </summary>
        protected void ValidateParameters(string funcName, int expected, List<XtExpression> args, List<ExpressionDataType> exprectedTypes)
        {
            ExpressionDataType type;
            int expect = expected;
            int count = args.Count;
            if (expect != count)
            {
                throw new Exception(string.Format(Properties.Resources.Expression_InvalidNumberOfArguments, funcName, expected, args.Count));
            }
            
            if (expected > 0)
            {
                for (int i = 0; i < expected; i++)
                {
                    type = args[i].ExprType();
                    if (type != exprectedTypes[i])
                    {
                        throw new Exception(string.Format(Properties.Resources.Expression_InvalidArgumentType, funcName, i + 1, XtExpression.Type2String(exprectedTypes[i]), XtExpression.Type2String(type)));
                    }
                }
            }
        }
    }
}
