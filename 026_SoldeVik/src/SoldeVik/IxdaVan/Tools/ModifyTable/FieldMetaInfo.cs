/*
 * Stores per-field settings (capitalization, an error value, and where the value comes from) by
 * encoding them as tags in the field's ModelName string, and decodes them again. ApplyToField
 * builds the tags in a fixed order: capitalization, then error value, then source. GetMetaInfo
 * relies on that order: it strips the first two tags, then expects the source tag at the start of
 * what is left. The two methods must therefore change together.
 */
using System;
using System.Text.RegularExpressions;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.ModifyTable
{
    public class FieldMetaInfo
    {
        #region Private Fields

        private CapitalizationType _capitalization;
        private object _errorValue;
        private FieldValueSourceType _valueSource;
        private string _sourceFieldName;
        private Expression _expression;

        #endregion

        #region Constructors

        public FieldMetaInfo()
        {
        }

        #endregion

        #region Public Properties

        public CapitalizationType Capitalization
        {
            get => _capitalization;
            set => _capitalization = value;
        }

        public object ErrorValue
        {
            get => _errorValue;
            set => _errorValue = value;
        }

        public FieldValueSourceType ValueSource
        {
            get => _valueSource;
            set => _valueSource = value;
        }

        public string SourceFieldName
        {
            get => _sourceFieldName;
            set => _sourceFieldName = value;
        }

        public Expression Expression
        {
            get => _expression;
            set => _expression = value;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces the whole ModelName, so any text already in it is lost. With nothing set, the
        /// model name becomes empty.
        /// </summary>
        public void ApplyToField(IXtField field)
        {
            var modelName = string.Empty;

            // The capitalization tag is written only for string fields and only when it is not
            // None.
            if(field.Type == XtFieldType.XtString)
            {
                if(Capitalization != CapitalizationType.None)
                {
                    modelName += " <XTC:" + Capitalization.ToString() + ">";
                }
            }

            if(ErrorValue != null)
            {
                // The error value goes inside parentheses, formatted with its default ToString.
                modelName += string.Format(" <XTE:({0})>", ErrorValue);
            }

            switch(ValueSource)
            {
                // The field tag has no closing '>'. GetMetaInfo reads the name by splitting on
                // ':'.
                case FieldValueSourceType.Field:
                    modelName += " <XTF:" + SourceFieldName;
                    break;
                // The expression tag is the script type name, then the text and the code block in
                // parentheses. It is left unterminated, and nothing is written when Expression is
                // null.
                case FieldValueSourceType.Expression:

                    var expr = Expression;
                    if(expr != null)
                    {
                        modelName += " <XTV:" + Enum.GetName(typeof(ScriptType), expr.ScriptType)
                                     + ">(" + expr.Text + ")(" + expr.CodeBlock;
                    }

                    break;
            }

            field.ModelName = modelName;
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Returns a new FieldMetaInfo that keeps its defaults for any tag it cannot find. An empty
        /// or whitespace model name gives an all-default result.
        /// </summary>
        public static FieldMetaInfo GetMetaInfo(IXtField field)
        {
            int blocks;
            int codeStart;
            string expr;
            string code;
            ScriptType scriptType;

            var val = new FieldMetaInfo();
            var modelName = field.ModelName;

            // Every path through the body ends in break, so the loop runs once at most. It acts as
            // a guarded block that can exit early.
            while(!string.IsNullOrWhiteSpace(modelName))
            {
                XtFieldType lastType = field.Type;

                // Parse Capitalization
                var match = Regex.Match(modelName, @" <XTC:[^>]+>");
                if(match.Success)
                {
                    var capT = match.Value;
                    capT = capT.Substring(17, capT.Length - 19);
                    // The capitalization tag is removed even for non-string fields, but it is
                    // applied only to string fields. An unrecognised name is ignored.
                    if(lastType == XtFieldType.XtString)
                    {
                        CapitalizationType moot;
                        if(Enum.TryParse(capT, out moot))
                        {
                            val.Capitalization = moot;
                        }
                    }

                    modelName = modelName.Replace(match.Value, string.Empty);
                }

                // Parse Error value
                var mE = Regex.Match(modelName, @" <XTE:\([^)]+\>");
                if(mE.Success)
                {
                    var examp = mE.Value;
                    examp = examp.Substring(13, examp.Length - 15);
                    // The error value is converted using the field's type, so the same text can
                    // give different values for different field types.
                    val.ErrorValue = XtExpression.GetValueFromString(lastType, examp);

                    modelName = modelName.Replace(mE.Value, string.Empty);
                }

                // Parse expression
                if(modelName.StartsWith(@" <XTV:"))
                {
                    blocks = modelName.IndexOf(@">(");
                    codeStart = modelName.IndexOf(@")(");

                    ScriptType enumScriptType;
                    // If the name does not parse, TryParse leaves enumScriptType at the enum's
                    // default value, and that default is used.
                    Enum.TryParse(modelName.Substring(8, blocks - 8), out enumScriptType);
                    scriptType = enumScriptType;
                    expr = modelName.Substring(blocks + 5, codeStart - blocks - 5);
                    code = modelName.Substring(codeStart + 6);

                    val.Expression = new Expression
                                         {
                                             ScriptType = scriptType,
                                             Text = expr,
                                             CodeBlock = code
                                         };
                    val.ValueSource = FieldValueSourceType.Expression;

                    break;
                }

                // Parse Source Field
                if(!modelName.StartsWith(@" <XTF:"))
                {
                    break;
                }

                val.ValueSource = FieldValueSourceType.Field;
                // Takes the text between the first and second ':'. For " <XTF:Owner" this gives
                // "Owner", and a name that itself contains ':' is cut at that point.
                val.SourceFieldName = modelName.Split(':')[1];

                break;
            }

            return val;
        }

        #endregion
    }
    }
