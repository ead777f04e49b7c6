using System;
using System.Linq;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
	/// <summary>
	/// Utility class for producing SQL expression code
	/// </summary>
	public static class SqlUtils
	{
		#region Constants

		/// <summary>
		/// Null value expression
		/// </summary>
		private const string NULL_VALUE = "NULL";
		/// <summary>
		/// IS operator
		/// </summary>
		private const string IS_OPERATOR = "IS";
		/// <summary>
		/// Equals operator
		/// </summary>
		private const string EQUALS_OPERATOR = "=";

		private const string DATE_EXPRESSION_SQLSERVER = "date '{0:yyyy-MM-dd HH:mm:ss}'";
		private const string DATE_EXPRESSION_FILE_PERSONAL_GDB = "#{0:MM-dd-yyyy HH:mm:ss}#";
		private const string DATE_EXPRESSION_OTHER = "date '{0:yyyy-MM-dd}'";

		#endregion

		#region Private static variables

		private static readonly Dictionary<int, string> _dateExpressions = new Dictionary<int, string>
																			{
																				{1, DATE_EXPRESSION_OTHER},
																				{2, DATE_EXPRESSION_OTHER},
																				{3, DATE_EXPRESSION_OTHER},
																				{4, DATE_EXPRESSION_SQLSERVER},
																				{5, DATE_EXPRESSION_OTHER},
																				{6, DATE_EXPRESSION_OTHER},
																				{7, DATE_EXPRESSION_OTHER},
																				{8, DATE_EXPRESSION_OTHER},
																				{9, DATE_EXPRESSION_OTHER}
																			};

		#endregion

		#region Private methods

		/// <summary>
		/// Prepares full date expression based on provided workspace type
		/// </summary>
		/// <param name="datetimeValue"><see cref="DateTime"/> used in the expression</param>
		/// <param name="workspace">Datasource workspace</param>
		/// <returns>String with full date expression corresponding to provided workspace</returns>
		/// <exception cref="ArgumentNullException"><paramref name="workspace"/> is null</exception>
		/// <exception cref="ArgumentException"><paramref name="workspace"/> is not a <see cref="IDatabaseConnectionInfo2"/> implementation, or it has unknown database type</exception>
		private static string PrepareDateTimeExpression(DateTime datetimeValue, IWorkspace workspace)
		{
			if (workspace == null)
			{
				throw new ArgumentNullException("workspace");
			}

			string expression = null;
			if (workspace.IsSdeWorkspace())
			{
				var connectionInfo2 = workspace as IDatabaseConnectionInfo2;
				if (connectionInfo2 == null)
				{
					throw new ArgumentException("Provided instance of sde workspace is not a IDatabaseConnectionInfo implementation.", "workspace");
				}
				var dbms = connectionInfo2.ConnectionDBMS;
				var dbmsType = (int) dbms;
				if (!_dateExpressions.ContainsKey(dbmsType))
				{
					Logger.Error("Unknown database type: {0}", dbms);
					throw new ArgumentException("Specified workspace has unknown database type", "workspace");
				}
				expression = _dateExpressions[dbmsType];
			}
			else if (workspace.IsInMemoryWorkspace() || workspace.IsFileGdbWorkspace())
			{
				expression = DATE_EXPRESSION_OTHER;
			}
			else if (workspace.IsPersonalGdbWorkspace())
			{
				expression = DATE_EXPRESSION_FILE_PERSONAL_GDB;
			}
			else if (workspace.IsShapefileWorkspace())
			{
				expression = DATE_EXPRESSION_SQLSERVER;
			}
			else
			{
				expression = DATE_EXPRESSION_OTHER;
			}

			if (string.IsNullOrEmpty(expression))
			{
				throw new ArgumentException("Couldn't prepare DateTime expression", "workspace");
			}

			return string.Format(expression, datetimeValue);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Prepares field name for use in a sql expression
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="sqlSyntax">Sql syntax of the database</param>
		/// <exception cref="ArgumentNullException">One or more of arguments is null</exception>
		/// <returns><paramref name="fieldName"/> prepared for use in SQL expression</returns>
		public static string PrepareFieldName(string fieldName, ISQLSyntax sqlSyntax)
		{
			if (sqlSyntax == null)
			{
				throw new ArgumentNullException("sqlSyntax");
			}
			if (fieldName == null)
			{
				throw new ArgumentNullException("fieldName");
			}

			#region Constants (local)

			const esriSQLSpecialCharacters startQualifierIndex = esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierPrefix;
			const esriSQLSpecialCharacters endQualifierIndex = esriSQLSpecialCharacters.esriSQL_DelimitedIdentifierSuffix;

			#endregion

			var workspace = sqlSyntax as IWorkspace;
			if (workspace != null && (workspace.IsFileGdbWorkspace() || workspace.IsInMemoryWorkspace()))
			{
				return fieldName;
			}

			var prefix = sqlSyntax.GetSpecialCharacter(startQualifierIndex) ?? string.Empty;
			var suffix = sqlSyntax.GetSpecialCharacter(endQualifierIndex) ?? string.Empty;

			return prefix + fieldName + suffix;
		}

		/// <summary>
		/// Prepares field value for use in a sql expression
		/// </summary>
		/// <param name="fieldValue">String representation of the value</param>
		/// <param name="fieldType">Type of the field</param>
		/// <param name="workspace">Datasource's workspace</param>
		/// <param name="dateTimeFormat">For date values given as strings, this parameter optionally provides the format for parsing the provided value</param>
		/// <returns>Prepared value</returns>
		/// <exception cref="ArgumentNullException"><paramref name="workspace"/> is null</exception>
		/// <exception cref="ArgumentException">One or more of arguments has invalid value</exception>
		public static string PrepareFieldValue(object fieldValue, esriFieldType fieldType, IWorkspace workspace, string dateTimeFormat = "")
		{
			if (workspace == null)
			{
				throw new ArgumentNullException("workspace");
			}

			if (fieldValue == null || Convert.IsDBNull(fieldValue))
			{
				// special case, can be null
				return NULL_VALUE;
			}
			var fieldValueAsString = Convert.ToString(fieldValue, System.Globalization.CultureInfo.InvariantCulture);

			switch (fieldType)
			{
				case esriFieldType.esriFieldTypeString:
					return "'" + fieldValueAsString.Replace("'", "''") + "'";

				case esriFieldType.esriFieldTypeGUID:
				case esriFieldType.esriFieldTypeGlobalID:
					// '{....}'
					return "'" + fieldValueAsString + "'";

				case esriFieldType.esriFieldTypeDate:
					DateTime dateValue;
					if (fieldValue is string && !string.IsNullOrEmpty(dateTimeFormat))
					{
						dateValue = DateTime.ParseExact(fieldValueAsString, dateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						dateValue = Convert.ToDateTime(fieldValue);
					}
					return PrepareDateTimeExpression(dateValue, workspace);

				case esriFieldType.esriFieldTypeSmallInteger:
				case esriFieldType.esriFieldTypeInteger:
				case esriFieldType.esriFieldTypeSingle:
				case esriFieldType.esriFieldTypeDouble:
				case esriFieldType.esriFieldTypeOID:
					return fieldValueAsString;

				default:
					throw new ArgumentException(string.Format("Unrecognized field type: {0}", fieldType), "fieldType");
			}
		}

		/// <summary>
		/// Based on <paramref name="fieldValue"/> returns proper equality operator (<see cref="IS_OPERATOR">IS</see>/<see cref="EQUALS_OPERATOR">=</see>)
		/// </summary>
		/// <param name="fieldValue">Expected field value</param>
		/// <param name="fieldType">Type of the field</param>
		/// <returns>Equality operator appropriate for provided value </returns>
		public static string GetEqualsOperator(object fieldValue, esriFieldType fieldType)
		{
			return (fieldValue == null || Convert.IsDBNull(fieldValue))
					? IS_OPERATOR
					: EQUALS_OPERATOR;
		}

		/// <summary>
		/// Generates sql expression with condition to check if value in a field is equal to expected value
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="fieldValue">Value in the field</param>
		/// <param name="fieldType">Type of the field (needed to correctly format the <paramref name="fieldValue"/> for the expression</param>
		/// <param name="workspace">Workspace connection with the source data</param>
		/// <returns>Sql expression with condition to check if value in a field is equal to expected value</returns>
		/// <exception cref="ArgumentNullException">One or more of arguments is null</exception>
		/// <exception cref="ArgumentException">One or more of arguments has invalid value</exception>
		public static string GetEqualsExpression(string fieldName, object fieldValue, esriFieldType fieldType, IWorkspace workspace)
		{
			if (workspace == null)
			{
				throw new ArgumentNullException("workspace");
			}
			if (fieldName == null)
			{
				throw new ArgumentNullException("fieldName");
			}

			const string format = "{0} {1} {2}";

			var sqlSyntax = workspace as ISQLSyntax;
			if (sqlSyntax == null)
			{
				throw new ArgumentException("Provided instance of workspace is not a ISqlSyntax implementation.", "workspace");
			}

			var preparedFieldName = PrepareFieldName(fieldName, sqlSyntax);
			var equalityOperator = GetEqualsOperator(fieldValue, fieldType);
			var preparedFieldValue = PrepareFieldValue(fieldValue, fieldType, workspace);
			var expression = string.Format(format, preparedFieldName, equalityOperator, preparedFieldValue);

			return expression;
		}

		/// <summary>
		/// Generates sql expression with condition to check if value in the field is one of the provided values
		/// </summary>
		/// <param name="fieldName">Name of the field</param>
		/// <param name="fieldValues">Enumerable of expected values of the field</param>
		/// <param name="fieldType">Type of the field (needed to correctly format the values for the expression</param>
		/// <param name="workspace">Workspace connection with the source data</param>
		/// <returns>Sql expression with condition to check if value in the field is one of the provided values</returns>
		/// <exception cref="ArgumentNullException">One or more of arguments is null</exception>
		/// <exception cref="ArgumentException">One or more of arguments has invalid value</exception>
		public static string GetInExpression(string fieldName, IEnumerable<object> fieldValues, esriFieldType fieldType, IWorkspace workspace)
		{
			if (workspace == null)
			{
				throw new ArgumentNullException("workspace");
			}
			if (fieldName == null)
			{
				throw new ArgumentNullException("fieldName");
			}

			const string format = "{0} IN ({1})";

			var sqlSyntax = workspace as ISQLSyntax;
			if (sqlSyntax == null)
			{
				throw new ArgumentException("Provided instance of workspace is not a ISqlSyntax implementation.", "workspace");
			}

			var preparedFieldName = PrepareFieldName(fieldName, sqlSyntax);
			var preparedFieldValues = new HashSet<string>((fieldValues ?? Enumerable.Empty<object>())
				.Select(val => PrepareFieldValue(val, fieldType, workspace)));
			var preparedValuesExpression = string.Join(", ", preparedFieldValues);

			if (string.IsNullOrEmpty(preparedValuesExpression))
			{
				return null;
			}

			var expression = string.Format(format, preparedFieldName, preparedValuesExpression);
			return expression;
		}

		/// <summary>
		/// Combines expressions in braces separated by ' AND '
		/// </summary>
		/// <param name="expressions">Expressions to combine</param>
		public static string And(params string[] expressions)
		{
			return Concatenate("AND", expressions);
		}

		/// <summary>
		/// Combines expressions in braces separated by ' AND '
		/// </summary>
		/// <param name="expressions">Expressions to combine</param>
		public static string And(IEnumerable<string> expressions)
		{
			return And((expressions ?? Enumerable.Empty<string>()).ToArray());
		}

		/// <summary>
		/// Combines expressions in braces separated by ' OR '
		/// </summary>
		/// <param name="expressions">Expressions to combine</param>
		public static string Or(params string[] expressions)
		{
			return Concatenate("OR", expressions);
		}

		/// <summary>
		/// Combines expressions in braces separated by ' OR '
		/// </summary>
		/// <param name="expressions">Expressions to combine</param>
		public static string Or(IEnumerable<string> expressions)
		{
			return Or((expressions ?? Enumerable.Empty<string>()).ToArray());
		}

		/// <summary>
		/// Combines provided expressions together
		/// </summary>
		/// <param name="connectiveLogicOperator">Operator ("AND"/"OR") joining the expressions</param>
		/// <param name="expressions">Expressions to combine</param>
		/// <param name="isEachExpressionInBraced">Whether the individual <see paramref="expressions"/> parts should be wrapped by braces</param>
		private static string Concatenate(string connectiveLogicOperator, IEnumerable<string> expressions, bool isEachExpressionInBraced = true)
		{
			var safeExprsColleciton = expressions ?? Enumerable.Empty<string>();
			var filteredExprCollection = safeExprsColleciton.Where(part => !string.IsNullOrEmpty(part));
			var resultExprCollection = (isEachExpressionInBraced && filteredExprCollection.Skip(1).Any())
											? filteredExprCollection.Select(n => "(" + n + ")")
											: filteredExprCollection;
			return string.Join(" " + connectiveLogicOperator + " ", resultExprCollection);
		}

		#endregion
	}
}
