using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools.FindExistingLocations
{
    /// <summary>
    /// A SQL where clause expression model that represents basic expression of attribute(s) applying various operators
    /// </summary>
    public class XtSqlAttributeExpression : XtSqlExpression
    {
        #region Operators' Mappings

        /// <summary>
        /// The mapping of operators to the corresponding expression.
        /// </summary>
        static Dictionary<XtSqlAttributeOperator, string> m_operExpMap = new Dictionary<XtSqlAttributeOperator, string>
       {
           {XtSqlAttributeOperator.Equal, "="},
           {XtSqlAttributeOperator.NotEqual, "<>"},
           {XtSqlAttributeOperator.LessThan, "<"},
           {XtSqlAttributeOperator.GreaterThan, ">"},
           {XtSqlAttributeOperator.LessOrEqual, "<="},
           {XtSqlAttributeOperator.GreaterOrEqual, ">="},
           {XtSqlAttributeOperator.EndsWith, "LIKE"},
           {XtSqlAttributeOperator.DoesNotEndWith, "NOT LIKE"},
           {XtSqlAttributeOperator.Contains, "LIKE"},
           {XtSqlAttributeOperator.DoesNotContain, "NOT LIKE"},
           {XtSqlAttributeOperator.StartsWith, "LIKE"},
           {XtSqlAttributeOperator.DoesNotStartWith, "NOT LIKE"},
           {XtSqlAttributeOperator.IsBetween, "BETWEEN"},
           {XtSqlAttributeOperator.IsNotBetween, "NOT BETWEEN"},
           {XtSqlAttributeOperator.IncludesValues, "IN"},
           {XtSqlAttributeOperator.DoesNotIncludeValues, "NOT IN"},
           {XtSqlAttributeOperator.IsAboveAverage, ">"},
           {XtSqlAttributeOperator.IsBelowAverage, "<"},
           {XtSqlAttributeOperator.IsNull, ""},
           {XtSqlAttributeOperator.IsNotNull, ""}
       };

        /// <summary>
        /// The mapping of operators to the reversed operators.
        /// </summary>
        static Dictionary<XtSqlAttributeOperator, XtSqlAttributeOperator> m_negOperMap = new Dictionary<XtSqlAttributeOperator, XtSqlAttributeOperator>
       {
           {XtSqlAttributeOperator.Equal, XtSqlAttributeOperator.NotEqual},
           {XtSqlAttributeOperator.NotEqual, XtSqlAttributeOperator.Equal},
           {XtSqlAttributeOperator.LessThan, XtSqlAttributeOperator.GreaterOrEqual},
           {XtSqlAttributeOperator.GreaterThan, XtSqlAttributeOperator.LessOrEqual},
           {XtSqlAttributeOperator.LessOrEqual, XtSqlAttributeOperator.GreaterThan},
           {XtSqlAttributeOperator.GreaterOrEqual, XtSqlAttributeOperator.LessThan},
           {XtSqlAttributeOperator.EndsWith, XtSqlAttributeOperator.DoesNotEndWith},
           {XtSqlAttributeOperator.DoesNotEndWith, XtSqlAttributeOperator.EndsWith},
           {XtSqlAttributeOperator.Contains, XtSqlAttributeOperator.DoesNotContain},
           {XtSqlAttributeOperator.DoesNotContain, XtSqlAttributeOperator.Contains},
           {XtSqlAttributeOperator.StartsWith, XtSqlAttributeOperator.DoesNotStartWith},
           {XtSqlAttributeOperator.DoesNotStartWith, XtSqlAttributeOperator.StartsWith},
           {XtSqlAttributeOperator.IsBetween, XtSqlAttributeOperator.IsNotBetween},
           {XtSqlAttributeOperator.IsNotBetween, XtSqlAttributeOperator.IsBetween},
           {XtSqlAttributeOperator.IncludesValues, XtSqlAttributeOperator.DoesNotIncludeValues},
           {XtSqlAttributeOperator.DoesNotIncludeValues, XtSqlAttributeOperator.IncludesValues},
           {XtSqlAttributeOperator.IsAboveAverage, XtSqlAttributeOperator.IsBelowAverage},
           {XtSqlAttributeOperator.IsBelowAverage, XtSqlAttributeOperator.IsAboveAverage},
           {XtSqlAttributeOperator.IsNull, XtSqlAttributeOperator.IsNotNull},
           {XtSqlAttributeOperator.IsNotNull, XtSqlAttributeOperator.IsNull}
       };

        /// <summary>
        /// The set of empty-type operators, whose usage doesn't mandate any values used for comparison.
        /// </summary>
        static HashSet<XtSqlAttributeOperator> m_emptyOperSet = new HashSet<XtSqlAttributeOperator>
        {
            XtSqlAttributeOperator.IsAboveAverage,
            XtSqlAttributeOperator.IsBelowAverage,
            XtSqlAttributeOperator.IsNull,
            XtSqlAttributeOperator.IsNotNull
        };

        #endregion

        #region Constants

        static HashSet<esriFieldType> m_numberFields = new HashSet<esriFieldType>
        {
            esriFieldType.esriFieldTypeDouble,
            esriFieldType.esriFieldTypeInteger,
            esriFieldType.esriFieldTypeSingle,
            esriFieldType.esriFieldTypeSmallInteger,
            esriFieldType.esriFieldTypeOID
        };

        /// <summary>
        /// The set of LIKE-based operators, which can't be compared against value fields
        /// </summary>
        static HashSet<XtSqlAttributeOperator> m_stringOperSet = new HashSet<XtSqlAttributeOperator>
        {
            XtSqlAttributeOperator.StartsWith,
            XtSqlAttributeOperator.DoesNotStartWith,
            XtSqlAttributeOperator.EndsWith,
            XtSqlAttributeOperator.DoesNotEndWith,
            XtSqlAttributeOperator.Contains,
            XtSqlAttributeOperator.DoesNotContain
        };
        #endregion

        #region Members

        /// <summary>
        /// Stores the attribute operator
        /// </summary>
        XtSqlAttributeOperator m_operator;

        /// <summary>
        /// Stores the field name
        /// </summary>
        readonly string m_fieldName;

        /// <summary>
        /// Stores the value1 field name
        /// </summary>
        readonly string m_value1FieldName;

        /// <summary>
        /// Stores the value2 field name
        /// </summary>
        readonly string m_value2FieldName;

        /// <summary>
        /// Stores the actual values
        /// </summary>
        readonly string[] m_values;

        /// <summary>
        /// Stores the DateTime format of the DateTime values
        /// </summary>
        readonly string m_dateTimeFormat;

        /// <summary>
        /// The full SQL string
        /// </summary>
        string m_sql;

        /// <summary>
        /// The source featureclass's name
        /// </summary>
        string m_sourceFcName;

        /// <summary>
        /// The serialized feature layer, used to initialize the m_featureLayer member variable.
        /// </summary>
        readonly byte[] m_featureLayerBinary;

        IFeatureLayer m_featureLayer;

        /// <summary>
        /// The supported operators including the implied ones
        /// </summary>
        List<XtSqlAttributeOperator> m_availableOperators;

        /// <summary>
        /// The operators supported by the source feature class
        /// </summary>
        List<XtSqlAttributeOperator> m_supportedOperators;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="XtSqlAttributeExpression" /> class.
        /// </summary>
        /// <param name="featureLayer">The feature layer.</param>
        /// <param name="attrOper">The <see cref="XtSqlAttributeOperator" /> enumeration.</param>
        /// <param name="parameters">The parameters used by the SQL expression.</param>
        public XtSqlAttributeExpression(IFeatureLayer featureLayer, XtSqlAttributeOperator attrOper, Parameters parameters)
            : base(XtGpUtilities.GetDataSourceFullPath(featureLayer as IDataLayer))
        {
            if (parameters == null)
                throw new ArgumentNullException("parameters");

            m_featureLayerBinary = SqlOperatorLookup.SerializeFeatureLayer(featureLayer);
            m_operator = attrOper;
            m_fieldName = parameters.FieldName;
            m_value1FieldName = parameters.ValueFieldName;
            m_value2FieldName = parameters.ValueFieldName2;
            m_values = parameters.Values;
            m_dateTimeFormat = parameters.DateTimeFormat;
            if (m_values == null || !m_values.Any())
            {
                //display value is empty, which is not allowed unless a value field is given or an empty type operator is used.
                if (string.IsNullOrEmpty(m_value1FieldName) && !m_emptyOperSet.Contains(attrOper))
                {
                    throw new SoldeVikException2(Resource.XtSqlExpressionError_ValueIsMissing);
                }
            }
        }

        IFeatureLayer m_TmpFeatureLayer
        {
            get
            {
                return m_featureLayer ?? (m_featureLayer = SqlOperatorLookup.DeserializeFeatureLayer(m_featureLayerBinary));
            }
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets the type of the expression.
        /// </summary>
        /// <value>
        /// The type of the expression.
        /// </value>
        public override XtSqlExpressionType ExpressionType
        {
            get { return XtSqlExpressionType.AttributeExpression; }
        }

        /// <summary>
        /// Gets the raw text value of the expression.
        /// </summary>
        /// <value>
        /// The raw text value of the expression.
        /// </value>
        public override string Text
        {
            get
            {
                if (m_sql == null)
                {
                    m_supportedOperators = SqlOperatorLookup.SupportedAttributeOperators(SourceFeatureClass).ToList();
                    m_availableOperators = SqlOperatorLookup.WithImpliedOperators(m_supportedOperators).ToList();
                    m_sql = GenerateSql();
                }

                return m_sql;
            }

            protected set { m_sql = value; }
        }

        /// <summary>
        /// Negates this instance.
        /// </summary>
        public override void Negate()
        {
            m_operator = m_negOperMap[m_operator];
            Text = GenerateSql();
        }

        #endregion

        #region Members

        /// <summary>
        /// Generates the SQL string based on the specified parameter settings and operator.
        /// </summary>
        /// <returns>The SQL string</returns>
        string GenerateSql()
        {
            if (SourceFeatureClass == null)
                return string.Empty;

            ITable shpTable = (m_TmpFeatureLayer as IDisplayTable).DisplayTable;
            IWorkspace fieldWs = (shpTable as IDataset).Workspace;
            IFields2 fields = shpTable.Fields as IFields2;

            int indexOfFld = -1;
            if (fieldWs != null)
            {
                fields.FindFieldIgnoreQualification(fieldWs as ISQLSyntax, m_fieldName, out indexOfFld);
                if (indexOfFld < 0)
                    return string.Empty;
            }
            else
            {
                //search for the field in the source feature layer first.
                fieldWs = ((m_TmpFeatureLayer.FeatureClass as IDataset).Workspace);
                fields = m_TmpFeatureLayer.FeatureClass.Fields as IFields2;
                fields.FindFieldIgnoreQualification(fieldWs as ISQLSyntax, m_fieldName, out indexOfFld);
                if (indexOfFld < 0)
                {
                    //search the joined tables.
                    foreach (var joinTable in LayerUtils.GetAllJoins(m_TmpFeatureLayer).ToList())
                    {
                        fields = (joinTable.DestinationTable.Fields as IFields2);
                        fieldWs = (joinTable.DestinationTable as IDataset).Workspace;
                        fields.FindFieldIgnoreQualification(fieldWs as ISQLSyntax, m_fieldName, out indexOfFld);
                        if (indexOfFld >= 0)
                            break;
                    }
                    if (indexOfFld < 0)
                        return string.Empty;
                }
            }
            //else we've got the target index.
            IField field = fields.Field[indexOfFld];

            //verify if the field is compatible to the specified operator.
            if (!IsOperatorCompatibleWithFieldType(field.Type))
            {
                throw new SoldeVikException2(string.Format(Resource.XtSqlExpressionError_IncompatibleOperator, m_fieldName, m_operator.ToString()));
            }
            m_sourceFcName = (SourceFeatureClass as IDataset).Name;

            string actualFld = SqlUtils.PrepareFieldName(m_fieldName, fieldWs as ISQLSyntax);

            if (m_supportedOperators.FindIndex(IsOperatorMatched) < 0)
                return ConstructExpressClause(actualFld, field.Type, fieldWs);//the operator isn't supported by the source, expand it into basic comparisons.
            else
                return actualFld + " " + GetOperatorExpression() + " " + ConstructValueClause(field.Type, fieldWs, fields);
        }

        /// <summary>
        /// Returns the SQL expression of the current operator.
        /// </summary>
        string GetOperatorExpression()
        {
            if (!m_operExpMap.ContainsKey(m_operator))
                return string.Empty;
            return m_operExpMap[m_operator];
        }

        /// <summary>
        /// Returns the value part of the sql expression based on the user specified and verified parameters.
        /// </summary>
        string ConstructValueClause(esriFieldType fieldType, IWorkspace fieldWs, IFields2 fields)
        {
            string expStr;
            var sqlSyntax = fieldWs as ISQLSyntax;
            VerifyParameters(fieldType, sqlSyntax, fields, m_value1FieldName);
            VerifyParameters(fieldType, sqlSyntax, fields, m_value2FieldName);
            var wildcard = (sqlSyntax).GetSpecialCharacter(esriSQLSpecialCharacters.esriSQL_WildcardManyMatch);
            switch (m_operator)
            {
                //classic operators.
                case XtSqlAttributeOperator.Equal:
                case XtSqlAttributeOperator.NotEqual:
                case XtSqlAttributeOperator.LessThan:
                case XtSqlAttributeOperator.GreaterThan:
                case XtSqlAttributeOperator.LessOrEqual:
                case XtSqlAttributeOperator.GreaterOrEqual:
                    return ConditionValue(fieldType, fieldWs);
                case XtSqlAttributeOperator.IncludesValues:
                case XtSqlAttributeOperator.DoesNotIncludeValues:
                    expStr = "(";
                    for (int i = 0; i < m_values.Length; i++)
                    {
                        expStr = expStr + SqlUtils.PrepareFieldValue(m_values[i], fieldType, fieldWs, m_dateTimeFormat) + "";
                    }
                    expStr = expStr.Substring(0, expStr.Length - 1) + ")";
                    return expStr;
                case XtSqlAttributeOperator.IsNull:
                case XtSqlAttributeOperator.IsNotNull:
                    return string.Empty;
                case XtSqlAttributeOperator.StartsWith:
                case XtSqlAttributeOperator.DoesNotStartWith:
                    return "'" + EscapeQuotes(m_values[0]) + wildcard + "'";
                case XtSqlAttributeOperator.EndsWith:
                case XtSqlAttributeOperator.DoesNotEndWith:
                    return "'" + wildcard + EscapeQuotes(m_values[0]) + "'";
                case XtSqlAttributeOperator.Contains:
                case XtSqlAttributeOperator.DoesNotContain:
                    return "'" + wildcard + EscapeQuotes(m_values[0]) + wildcard + "'";
                case XtSqlAttributeOperator.IsBetween:
                case XtSqlAttributeOperator.IsNotBetween:
                    return SqlUtils.And(new[]
                    {
                        ConditionValue(fieldType, fieldWs),
                        ConditionValue2(fieldType, fieldWs)
                    });
                case XtSqlAttributeOperator.IsAboveAverage:
                case XtSqlAttributeOperator.IsBelowAverage:
                    return "" + sqlSyntax.GetFunctionName(esriSQLFunctionName.esriSQL_AVG) + "(" + SqlUtils.PrepareFieldName(m_fieldName, fieldWs as ISQLSyntax) + "" + m_sourceFcName + ")";

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns the sql expression built of basic comparisons, used when the source doesn't support the operator.
        /// </summary>
        string ConstructExpressClause(string fieldExp, esriFieldType fieldType, IWorkspace fieldWs)
        {
            string expStr;
            switch (m_operator)
            {
                case XtSqlAttributeOperator.IncludesValues:
                    expStr = "(";
                    for (int i = 0; i < m_values.Length; i++)
                    {
                        expStr = expStr + fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.Equal] + " " +
                                 SqlUtils.PrepareFieldValue(m_values[i], fieldType, fieldWs, m_dateTimeFormat) + " OR ";
                    }
                    expStr = expStr.Substring(0, expStr.Length - 4) + ")";
                    return expStr;
                case XtSqlAttributeOperator.DoesNotIncludeValues:
                    expStr = "(";
                    for (int i = 0; i < m_values.Length; i++)
                    {
                        expStr = expStr + fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.NotEqual] + " " +
                                  SqlUtils.PrepareFieldValue(m_values[i], fieldType, fieldWs, m_dateTimeFormat) + " AND ";
                    }
                    expStr = expStr.Substring(0, expStr.Length - 5) + ")";
                    return expStr;
                case XtSqlAttributeOperator.IsBetween:
                    return SqlUtils.And(new[]
                    {
                        fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.GreaterOrEqual] + " " + ConditionValue(fieldType, fieldWs),
                        fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.LessOrEqual] + " " + ConditionValue2(fieldType, fieldWs)
                    });
                case XtSqlAttributeOperator.IsNotBetween:
                    return "(" + SqlUtils.Or(new[]
                    {
                        fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.LessThan] + " " + ConditionValue(fieldType, fieldWs),
                        fieldExp + " " + m_operExpMap[XtSqlAttributeOperator.GreaterThan] + " " + ConditionValue2(fieldType, fieldWs)
                    }) + ")";

                default:
                    throw new SoldeVikException2(Resource.XtSqlExpressionError_InvalidExpression);
            }
        }

        /// <summary>
        /// Specify the first value string used to compare the display field
        /// </summary>
        string ConditionValue(esriFieldType fieldType, IWorkspace fieldWs)
        {
            return !string.IsNullOrEmpty(m_value1FieldName) ? SqlUtils.PrepareFieldName(m_value1FieldName, fieldWs as ISQLSyntax) : SqlUtils.PrepareFieldValue(m_values[0], fieldType, fieldWs, m_dateTimeFormat);
        }

        /// <summary>
        /// Specify the second value string used to compare the display field
        /// </summary>
        string ConditionValue2(esriFieldType fieldType, IWorkspace fieldWs)
        {
            return !string.IsNullOrEmpty(m_value2FieldName) ? SqlUtils.PrepareFieldName(m_value2FieldName, fieldWs as ISQLSyntax) : SqlUtils.PrepareFieldValue(m_values[1], fieldType, fieldWs, m_dateTimeFormat);
        }

        /// <summary>
        /// Doubles the single quotes of a value placed inside a SQL string literal.
        /// </summary>
        static string EscapeQuotes(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Verifies the pair of attribute field and condition value(s).
        /// </summary>
        void VerifyParameters(esriFieldType type, ISQLSyntax syntax, IFields2 fields, string fieldName)
        {
            if (string.IsNullOrEmpty(fieldName))
                return;

            IField fld;
            int indexOfInputField;
            fields.FindFieldIgnoreQualification(syntax, fieldName, out indexOfInputField);
            if (indexOfInputField < 0)
                throw new SoldeVikException2(Resource.XtSqlExpressionError_InvalidFieldName);
            fld = fields.Field[indexOfInputField];
            bool srcIsNum = m_numberFields.Contains(type);
            bool destIsNum = m_numberFields.Contains(fld.Type);
            if ((srcIsNum != destIsNum))
                throw new SoldeVikException2(string.Format(Resource.XtSqlExpressionError_IncompatibleFieldTypes, m_fieldName, fieldName));
            if (!(srcIsNum || destIsNum))
            {
                //both fields are non-number fields
                if (type != fld.Type)
                    //won't implement conversion logics between the two non-number fields. throw exception directly.
                    throw new SoldeVikException2(string.Format(Resource.XtSqlExpressionError_IncompatibleFieldTypes, m_fieldName, fieldName));
            }

            if (m_stringOperSet.Contains(m_operator))
            {
                //it is invalid to use a LIKE-based operator with a value field.
                throw new SoldeVikException2(string.Format(Resource.XtSqlExpressionError_IncompatibleOperator, fieldName, m_operator.ToString()));
            }

        }

        bool IsOperatorCompatibleWithFieldType(esriFieldType type)
        {
            var opers = SqlOperatorLookup.FilterOperatorsByFieldType(m_availableOperators, type);
            return opers.ToList().FindIndex(IsOperatorMatched) >= 0;
        }

        #region Nested type: Parameters

        /// <summary>
        /// Defines the parameters to initialize <see cref="XtSqlAttributeExpression"/>
        /// </summary>
        public sealed class Parameters
        {
            /// <summary>
            /// Gets or sets the name of the field.
            /// </summary>
            /// <value>
            /// The name of the field.
            /// </value>
            public string FieldName { get; set; }
            /// <summary>
            /// Gets or sets the values.
            /// </summary>
            /// <value>
            /// The values.
            /// </value>
            public string[] Values { get; set; }
            /// <summary>
            /// Gets or sets the name of the value field.
            /// </summary>
            /// <value>
            /// The name of the value field.
            /// </value>
            public string ValueFieldName { get; set; }
            /// <summary>
            /// Gets or sets the name of the value field2.
            /// </summary>
            /// <value>
            /// The name of the value field2.
            /// </value>
            public string ValueFieldName2 { get; set; }
            /// <summary>
            /// Gets or sets the date time format.
            /// </summary>
            /// <value>
            /// The date time format.
            /// </value>
            public string DateTimeFormat { get; set; }
        }

        #endregion

        bool IsOperatorMatched(XtSqlAttributeOperator expr)
        {
            return expr == m_operator;
        }

        #endregion
    }
}
