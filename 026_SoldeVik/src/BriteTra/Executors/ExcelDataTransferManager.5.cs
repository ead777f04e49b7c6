/*
 * Prepares Excel worksheet cells for editing geodatabase field values: each cell gets a number
 * format and a data-validation rule derived from its field's type and attribute domain.
 * ColumnDefinition2 wraps an ESRI field and its optional field info. ColumnWriterFactory builds
 * one ColumnFormatter per definition, keyed by field name, and each ColumnFormatter writes formats
 * and validation to Excel ranges. Locale-sensitive property reads and writes go through
 * ComInvoker, which makes late-bound COM calls under a culture that matches Excel's language id. A
 * ComInvoker must therefore be built from a live Excel application before any factory or formatter
 * is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ClosedXML.Excel;
using SoldeVik;
using SoldeVik.IxdaVan.Logging;
using Excel = Microsoft.Office.Interop.Excel;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using IxdaVan;

namespace BriteTra.Executors
{
    public sealed partial class ExcelDataTransferManager
    {
        #region ComInvoker

        private partial class ComInvoker
        {
            /// <summary>
            /// Created once and exposed unchanged through the InvariantCulture property.
            /// </summary>
            private readonly CultureInfo invariantCulture = CultureInfo.InvariantCulture;

            /// <summary>
            /// Captures three values from the running Excel instance: the language id that later
            /// calls use as their culture, the list separator from Application.International, and
            /// the major version. bindFlags must be set first, because GetCountrySetting and
            /// GetExcelVersion already go through InvokeMember2, which compares it with the thread
            /// culture.
            /// </summary>
            public ComInvoker(Excel.Application app)
            {
                bindFlags = CultureScope.GetLanguageId(app);

                countrySetting = Convert.ToString(GetCountrySetting(app, Excel.XlApplicationInternational.xlListSeparator));

                excelVersion = GetExcelVersion(app);
            }

            /// <summary>
            /// Built lazily from the language id and cached, so at most one CultureInfo is created
            /// per invoker. The CultureInfo constructor throws if the id is not a valid culture
            /// identifier.
            /// </summary>
            private CultureInfo LcidCulture => cachedCulture ?? (cachedCulture = new CultureInfo(bindFlags));

            public CultureInfo CurrentThreadCulture => Thread.CurrentThread.CurrentCulture;

            public CultureInfo InvariantCulture => invariantCulture;

            public string CountrySetting => countrySetting;

            public int ExcelVersion => excelVersion;

            /// <summary>
            /// True when the calling thread's culture differs from Excel's language. InvokeMember2
            /// then switches to LcidCulture, so value conversions follow Excel's locale rather than
            /// the thread's.
            /// </summary>
            private bool IsCultureMismatched => CurrentThreadCulture.LCID != bindFlags;

            /// <summary>
            /// Takes the property name from a lambda such as a =&gt; a.Version. The lambda body
            /// must be a plain member access, or the cast to MemberExpression throws
            /// InvalidCastException. Only the name is used, so the compiled lambda is never run and
            /// the read is late-bound.
            /// </summary>
            public object GetPropertyValue<TClassType, TReturnType>(TClassType @object, Expression<Func<TClassType, TReturnType>> propertyExpression)
            {
                var memberExpression = (MemberExpression)propertyExpression.Body;

                return InvokeMember2(@object, memberExpression.Member.Name, BindingFlags.GetProperty);
            }

            /// <summary>
            /// Extracts the name the same way as GetPropertyValue, then performs a late-bound set
            /// with args as the single value, e.g. c =&gt; c.NumberFormat with a format string.
            /// </summary>
            public void SetPropertyValue<TClassType, TReturnType>(TClassType @object, Expression<Func<TClassType, TReturnType>> propertyExpression, object args)
            {
                var memberExpression = (MemberExpression)propertyExpression.Body;

                InvokeMember2(@object, memberExpression.Member.Name, BindingFlags.SetProperty, new[] { args });
            }

            /// <summary>
            /// String-named variant for members that cannot be written as a lambda.
            /// </summary>
            public void SetMemberValue<TClassType>(TClassType @object, string propertyName, object args)
            {
                InvokeMember2(@object, propertyName, BindingFlags.SetProperty, new[] { args });
            }

            public object InvokeMethod<TClassType>(TClassType @object, string methodName, object[] parameters = null)
            {
                return InvokeMember2(@object, methodName, BindingFlags.InvokeMethod, parameters);
            }

            /// <summary>
            /// Every late-bound call passes through here. It picks LcidCulture when the thread
            /// culture differs from Excel's and the thread culture otherwise, then hands it to
            /// Type.InvokeMember.
            /// </summary>
            private object InvokeMember2(object @object, string memberName, BindingFlags bindingFlags, object[] parameters = null)
            {
                return InvokeMemberWithCulture(@object, memberName, bindingFlags, parameters, IsCultureMismatched ? LcidCulture : CurrentThreadCulture);
            }

            private static object InvokeMemberWithCulture(object @object, string memberName, BindingFlags bindingFlags, object[] parameters, CultureInfo culture)
            {
                // The runtime type of @object is read first, so @object must not be null.
                return @object.GetType().InvokeMember(memberName, bindingFlags, null, @object, parameters, culture);
            }

            /// <summary>
            /// Application.International is an indexed property, so the XlApplicationInternational
            /// code is passed as its argument. The constructor uses it with xlListSeparator and
            /// converts the result to a string.
            /// </summary>
            private object GetCountrySetting(Excel.Application app, Excel.XlApplicationInternational internationalCode)
            {
                return InvokeMember2(app, "International", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public, new object[] { internationalCode });
            }

            private int GetExcelVersion(Excel.Application app)
            {
                Excel.Application obj = app;
                // NumberStyles.Number allows a decimal point, so "16.0" parses to 16. A nonzero
                // fraction or an unparsable string makes TryParse fail, and the method returns 0
                // without raising an error.
                int.TryParse(Convert.ToString(GetPropertyValue<Excel.Application, string>(obj, a => a.Version)), NumberStyles.Number, CultureInfo.InvariantCulture, out int result);
                return result;
            }
        }

        #endregion

        #region ColumnDefinition2 Class

        /// <summary>
        /// Name, Type, IsNullable and Length read straight through to Field, so Field must be set
        /// before any of them is used.
        /// </summary>
        private sealed class ColumnDefinition2
        {
            private IField esriField;
            private IFieldInfo fieldInfo;

            public IField Field
            {
                get => esriField;
                set => esriField = value;
            }

            public IFieldInfo FieldInfo
            {
                get => fieldInfo;
                set => fieldInfo = value;
            }

            public string Name => Field.Name;

            public esriFieldType Type => Field.Type;

            public bool IsNullable => Field.IsNullable;

            public int Length => Field.Length;

            /// <summary>
            /// The column counts as read-only if its field info is an IFieldInfo3 marked Readonly,
            /// or otherwise if the field is not editable. A null or plain IFieldInfo falls back to
            /// the Editable check alone.
            /// </summary>
            public bool IsReadOnly
            {
                get
                {
                    var locFieldInfo = FieldInfo;
                    if (locFieldInfo == null)
                    {
                        return !Field.Editable;
                    }
                    if (FieldInfo is IFieldInfo3 fieldInfo3 && fieldInfo3.Readonly)
                    {
                        return true;
                    }
                    return !Field.Editable;
                }
            }

            public ColumnDefinition2()
            {
            }
        }

        #endregion

        #region ColumnWriterFactory Class

        /// <summary>
        /// Holds one ColumnFormatter per column, all sharing the same ComInvoker, looked up by
        /// field name.
        /// </summary>
        private class ColumnWriterFactory : IEnumerable<ColumnFormatter>
        {
            private readonly ComInvoker cultureContext;
            private readonly Dictionary<string, ColumnFormatter> validators = new Dictionary<string, ColumnFormatter>();

            public ColumnWriterFactory(ComInvoker excelLocale)
            {
                if (excelLocale == null)
                {
                    throw new ArgumentNullException(nameof(excelLocale));
                }

                cultureContext = excelLocale;
            }

            /// <summary>
            /// Keys come from Field.Name. Dictionary.Add throws ArgumentException on a name already
            /// present, including one added by an earlier AddFields call, and formatters added
            /// before the duplicate stay in place.
            /// </summary>
            public void AddFields(IReadOnlyList<ColumnDefinition2> excelFieldList)
            {
                if (excelFieldList == null)
                    throw new ArgumentNullException(nameof(excelFieldList));

                for (var index = 0; index < excelFieldList.Count; index++)
                {
                    var excelField = excelFieldList[index];
                    var fieldExcelField = new ColumnFormatter(excelField, cultureContext);
                    validators.Add(excelField.Field.Name, fieldExcelField);
                }
            }

            /// <summary>
            /// A null name throws ArgumentNullException and an empty one throws ArgumentException.
            /// An unknown name returns null instead of throwing, so callers must check the result.
            /// Matching uses the dictionary's default, case-sensitive comparer.
            /// </summary>
            public ColumnFormatter this[string name]
            {
                get
                {
                    if (name == null)
                        throw new ArgumentNullException(nameof(name));
                    if (name.Length == 0)
                        throw new ArgumentException();

                    validators.TryGetValue(name, out var fieldExcelField);
                    return fieldExcelField;
                }
            }

            #region IEnumerator<>

            /// <inheritdoc />
            public IEnumerator<ColumnFormatter> GetEnumerator()
            {
                // Yields formatters in the dictionary's own order, which is not guaranteed to
                // match the order of the field list.
                return validators.Values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            #endregion
        }

        #endregion

        #region ColumnFormatter

        private partial class ColumnFormatter
        {
            internal static string DefaultFormula;

            internal static string FallbackNumberFormat;

            internal static string DateNumberFormat;

            private const string ShortDateFormat = "Short Date";

            private readonly ComInvoker excelInfo;

            private readonly ColumnDefinition2 fieldDescriptor;

            /// <summary>
            /// OLE color values that ApplyReadOnlyStyle uses for the font and the background of
            /// locked cells.
            /// </summary>
            private static readonly int darkSlateGrayOleColor;
            private static readonly int gainsboroOleColor;

            /// <summary>
            /// Input messages by field type. A type without an entry makes the indexer throw
            /// KeyNotFoundException, which ApplyValidation catches and logs.
            /// </summary>
            private static readonly Dictionary<esriFieldType, string> inputMessages;

            public ColumnFormatter(ColumnDefinition2 excelField, ComInvoker excelLocale)
            {
                if (excelField == null)
                {
                    throw new ArgumentNullException(nameof(excelField));
                }

                fieldDescriptor = excelField;
                excelInfo = excelLocale ?? throw new ArgumentNullException(nameof(excelLocale));
            }

            /// <summary>
            /// The number format is applied first, so every non-null cell gets it even when the
            /// column is read-only or validation is off. Read-only columns go to the overload
            /// taking a nullable field type, with null, and stop there. Otherwise a coded-value
            /// domain gets a dropdown list, and any other domain is cast to a range domain (null if
            /// it is not one) for the per-type rule. Any exception is logged with the column name
            /// and not rethrown, so the caller continues.
            /// </summary>
            public void ApplyValidation(Excel.Range cell, bool areExcelFieldsReadonly = false)
            {
                if (cell == null)
                    return;

                try
                {
                    var fieldType = fieldDescriptor.Type;

                    ApplyNumberFormat(cell, fieldType);

                    if (areExcelFieldsReadonly || fieldDescriptor.IsReadOnly)
                    {
                        ApplyValidation(cell, default(esriFieldType?));

                        return;
                    }

                    // When UseExcelValidation is false, editable cells keep only their number
                    // format.
                    if (!UseExcelValidation)
                        return;

                    var isNullable = fieldDescriptor.IsNullable;

                    var domain = fieldDescriptor.Field.Domain;

                    if (domain is ICodedValueDomain codedValueDomain)
                    {
                        ApplyListValidation(cell, codedValueDomain, isNullable);
                    }
                    else
                    {
                        var rangeDomain = domain as IRangeDomain;

                        // Types without a case here, such as object id, geometry or blob fields,
                        // get no rule added, yet the three flags below are still set on the cell's
                        // validation.
                        switch (fieldType)
                        {
                            case esriFieldType.esriFieldTypeSmallInteger:
                                ApplyShortRangeValidation(cell, rangeDomain);
                                break;

                            case esriFieldType.esriFieldTypeInteger:
                                ApplyIntegerRangeValidation(cell, rangeDomain);
                                break;

                            case esriFieldType.esriFieldTypeSingle:
                                ApplyFloatRangeValidation(cell, rangeDomain);
                                break;

                            case esriFieldType.esriFieldTypeDouble:
                                ApplyCustomValidation(cell, rangeDomain);
                                break;

                            case esriFieldType.esriFieldTypeString:
                                ApplyTextLengthValidation(cell);
                                break;

                            case esriFieldType.esriFieldTypeDate:
                                ApplyDateFormatValidation(cell, rangeDomain);
                                break;

                            case esriFieldType.esriFieldTypeGUID:
                            case esriFieldType.esriFieldTypeGlobalID:
                                ApplyTextLengthValidation(cell);
                                break;
                        }

                        // These flags are set only on the range path; the coded-value path keeps
                        // whatever ApplyListValidation leaves. IgnoreBlank follows nullability, so
                        // empty cells pass only for nullable fields.
                        cell.Validation.ShowError = true;

                        cell.Validation.ShowInput = true;

                        cell.Validation.IgnoreBlank = fieldDescriptor.IsNullable;
                    }
                }
                catch (Exception exc)
                {
                    Logger.Error(exc, $"Error when trying to prepare Validation for a value in Column: {fieldDescriptor.Name}");
                }
            }

            /// <summary>
            /// String, GUID and GlobalID cells share one format from the lookup, date cells use
            /// DateNumberFormat, and every other type keeps Excel's current format. A null or empty
            /// format means nothing is written. The write goes through excelInfo, so it runs under
            /// Excel's culture.
            /// </summary>
            private void ApplyNumberFormat(Excel.Range cell, esriFieldType fieldType)
            {
                var format = string.Empty;

                switch (fieldType)
                {
                    case esriFieldType.esriFieldTypeString:
                        format = StringLookup.Decrypt("", 60334);
                        break;

                    case esriFieldType.esriFieldTypeDate:
                        format = DateNumberFormat;
                        break;

                    case esriFieldType.esriFieldTypeGUID:
                    case esriFieldType.esriFieldTypeGlobalID:
                        format = StringLookup.Decrypt("", 60334);
                        break;
                }

                if (string.IsNullOrEmpty(format))
                    return;

                excelInfo.SetPropertyValue<Excel.Range, object>(cell, c => c.NumberFormat, format);
            }

            /// <summary>
            /// Locks the cell and greys it out; Locked has an effect only once the worksheet is
            /// protected.
            /// </summary>
            private static void ApplyReadOnlyStyle(Excel.Range cell)
            {
                cell.Locked = true;

                cell.Font.Color = darkSlateGrayOleColor;

                cell.Interior.Color = gainsboroOleColor;
            }

            /// <summary>
            /// Adds a whole-number "between" rule. Without a domain the full short range, -32768 to
            /// 32767, applies; with one, both bounds come from the domain. For example, a domain of
            /// 0 to 100 accepts 100 and rejects 101 with a stop alert.
            /// </summary>
            private static void ApplyShortRangeValidation(Excel.Range cell, IRangeDomain rangeDomain)
            {
                var minObj = (object)short.MinValue;

                var maxObj = (object)short.MaxValue;

                if (rangeDomain != null)
                {
                    minObj = rangeDomain.MinValue;

                    maxObj = rangeDomain.MaxValue;
                }

                cell.Validation.Add(
                    Excel.XlDVType.xlValidateWholeNumber,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Excel.XlFormatConditionOperator.xlBetween,
                    Formula1: minObj,
                    Formula2: maxObj);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeSmallInteger];
            }

            /// <summary>
            /// Adds a list rule whose source text comes from BuildCodedValueText, with nullability
            /// passed in. The input message is chosen by the domain's field type rather than the
            /// column's type.
            /// </summary>
            private void ApplyListValidation(Excel.Range cell, ICodedValueDomain codedValueDomain, bool isNullable)
            {
                var codedDomainMessage = BuildCodedValueText(codedValueDomain, isNullable);

                cell.Validation.Add(
                    Excel.XlDVType.xlValidateList,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Type.Missing,
                    codedDomainMessage,
                    Type.Missing);

                cell.Validation.InputMessage = inputMessages[((IDomain)codedValueDomain).FieldType];

                cell.Validation.InCellDropdown = true;
            }

            /// <summary>
            /// Same pattern as the short rule, with int bounds -2147483648 to 2147483647 as the
            /// default.
            /// </summary>
            private static void ApplyIntegerRangeValidation(Excel.Range cell, IRangeDomain rangeDomain)
            {
                var minObj = (object)int.MinValue;

                var maxObj = (object)int.MaxValue;

                if (rangeDomain != null)
                {
                    minObj = rangeDomain.MinValue;

                    maxObj = rangeDomain.MaxValue;
                }

                cell.Validation.Add(
                    Excel.XlDVType.xlValidateWholeNumber,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Excel.XlFormatConditionOperator.xlBetween,
                    Formula1: minObj,
                    Formula2: maxObj);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeInteger];
            }

            /// <summary>
            /// Decimal "between" rule whose default bounds are float.MinValue and float.MaxValue,
            /// roughly ±3.4e38.
            /// </summary>
            private static void ApplyFloatRangeValidation(Excel.Range cell, IRangeDomain rangeDomain)
            {
                var minObj = (object)float.MinValue;

                var maxObj = (object)float.MaxValue;

                if (rangeDomain != null)
                {
                    minObj = rangeDomain.MinValue;

                    maxObj = rangeDomain.MaxValue;
                }

                cell.Validation.Add(
                    Excel.XlDVType.xlValidateDecimal,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Excel.XlFormatConditionOperator.xlBetween,
                    Formula1: minObj,
                    Formula2: maxObj);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeSingle];
            }

            /// <summary>
            /// Adds the shared DefaultFormula as a custom rule first. A range domain, if present,
            /// then goes to ApplyRangeValidation on the same cell.
            /// </summary>
            private static void ApplyCustomValidation(Excel.Range cell, IRangeDomain rangeDomain)
            {
                cell.Validation.Add(
                    Excel.XlDVType.xlValidateCustom,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Type.Missing,
                    DefaultFormula,
                    Type.Missing);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeDouble];

                if (rangeDomain != null)
                {
                    ApplyRangeValidation(cell, rangeDomain);
                }
            }

            /// <summary>
            /// Text length must be at most Field.Length, so a length of 50 accepts 50 characters
            /// and rejects 51. GUID and GlobalID cells reuse this rule along with the string input
            /// message.
            /// </summary>
            private void ApplyTextLengthValidation(Excel.Range cell)
            {
                cell.Validation.Add(
                    Excel.XlDVType.xlValidateTextLength,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Excel.XlFormatConditionOperator.xlLessEqual,
                    fieldDescriptor.Field.Length,
                    Type.Missing);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeString];
            }

            private void ApplyDateFormatValidation(Excel.Range cell, IRangeDomain rangeDomain)
            {
                // Reads NumberFormatLocal after ApplyNumberFormat has set the date format, so the
                // rule picks up the cell's localized date format. Called before that format is
                // set, it would embed a different value.
                var longDateFormat = excelInfo.GetPropertyValue<Excel.Range, object>(cell, c => c.NumberFormatLocal);

                var longDateStylePattern = FallbackNumberFormat;

                var stringComparison = StringComparison.InvariantCultureIgnoreCase;

                // Finds the last case-insensitive occurrence of the lookup token in the template.
                // When the token is absent, the template is used unchanged as the formula.
                var index = longDateStylePattern.LastIndexOf(StringLookup.Decrypt("", 59844), stringComparison);

                if (index >= 0)
                {
                    // Splices the local format in place of the token: the text before it, then the
                    // format, then the text after the token.
                    longDateStylePattern = string.Concat(longDateStylePattern.Substring(0, index), longDateFormat, longDateStylePattern.Substring(index + StringLookup.Decrypt("", 59844).Length));
                }

                cell.Validation.Add(
                    Excel.XlDVType.xlValidateCustom,
                    Excel.XlDVAlertStyle.xlValidAlertStop,
                    Type.Missing,
                    longDateStylePattern,
                    Type.Missing);

                cell.Validation.InputMessage = inputMessages[esriFieldType.esriFieldTypeDate];

                if (rangeDomain != null)
                {
                    ApplyRangeValidation(cell, rangeDomain);
                }
            }
        }

        #endregion
    }
}
