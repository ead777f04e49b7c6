/*
 * Builds an Excel template from chosen fields of an attribute table. The first sheet gets a header
 * row of field names and one empty data row, and each column's second-row cell gets a validation
 * rule derived from the field's type, length and nullability. When requested, subtype codes and
 * subtype-specific domains are gathered; coded values are written as small tables onto a shared
 * domain sheet and bound to the data cell as a drop-down list. Export runs the whole job under a
 * progress and cancellation helper, stepping once per requested field, then saves the workbook to
 * the output path.
 */
using ClosedXML.Excel;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using SoldeVik.Common;
using SoldeVik.Common.Converters;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    /// <summary>
    /// 表模板生成器
    /// </summary>
    internal sealed class TableExporter
    {
        /// <summary>
        /// Source table; Export also casts it to IDisplayTable for every field, so an instance
        /// lacking that interface fails with InvalidCastException.
        /// </summary>
        private IAttributeTable m_layer;
        /// <summary>
        /// Field names in output column order; a name not found in the display table gets no column
        /// and no domain table, but the loop position still advances past it.
        /// </summary>
        private List<string> m_Fields;
        private string m_OutputFile;
        /// <summary>
        /// When true, subtypes are looked up so that subtype codes and subtype-specific domains
        /// feed the drop-down lists.
        /// </summary>
        private bool m_createDataTemplate;

        public TableExporter(IAttributeTable layer, List<string> fieldNames, string outputFile, bool createDataTemplate)
        {
            m_layer = layer;
            m_Fields = fieldNames;
            m_OutputFile = outputFile;
            m_createDataTemplate = createDataTemplate;
        }
        /// <summary>
        /// 将表的字段转成模板Excel
        /// </summary>
        public void Export(ITrackCancel trackCancel = null)
        {
            try
            {
                using (var ctx = new TrackCancelHelper(trackCancel))
                {
                    // This is the only explicit cancellation check in the method, made before any
                    // workbook is created.
                    ctx.VerifyCancellation<UserCancelException>();

                    var xlWorkbook = default(XLWorkbook);
                    var xlWorkSheet = default(IXLWorksheet);
                    var datatable = default(System.Data.DataTable);
                    var subtypes = default(ISubtypes);
                    var subTypeFieldCollection = default(Dictionary<int, string>);
                    var domainSheet = default(IXLWorksheet);

                    // 创建工作表
                    {
                        // The progress range runs from 1 to the field count with one Step per
                        // requested field, matching the loop below.
                        ctx.MaxRange = m_Fields.Count;
                        ctx.MinRange = 1;
                        ctx.StepValue = 1;
                        ctx.Message = string.Format(BriteTra.Resources.Resource.TableTemplateToXlsxExecutor_ProcessingMessage, 0, m_Fields.Count);

                        xlWorkbook = new XLWorkbook();    //新建Excel工作簿
                        xlWorkbook.Style = XLWorkbook.DefaultStyle;
                        // The data sheet name is the resource text followed by 1.
                        xlWorkSheet = xlWorkbook.Worksheets.Add($"{BriteTra.Resources.Resource.TableTemplateToXlsxExecutor_Sheet}1");
                        datatable = new System.Data.DataTable();

                        xlWorkSheet.Style = XLWorkbook.DefaultStyle;

                        //是否是要素的数据模板
                        if (m_createDataTemplate)
                        {
                            // The layer itself may expose subtypes; otherwise a feature layer
                            // falls back to its feature class.
                            subtypes = m_layer as ISubtypes;
                            if (subtypes == null && m_layer is IFeatureLayer)
                            {
                                var featureLayer = m_layer as IFeatureLayer;
                                if (featureLayer != null)
                                    subtypes = featureLayer.FeatureClass as ISubtypes;
                            }

                            // subTypeFieldCollection stays null when there are no subtypes, which
                            // later lets fields without a coded domain skip the domain sheet.
                            if (subtypes != null && subtypes.HasSubtype)
                            {
                                subTypeFieldCollection = new Dictionary<int, string>();
                                //子类型Key和值对应写到subTypeFieldCollection
                                foreach (var code in QueryFeatureClassSubtypes(subtypes))
                                    subTypeFieldCollection.Add(code.Key, code.Value);
                            }
                        }

                        // 3.1 使用列表存储字段
                        List <IField> pfields = new List<IField>(m_Fields.Count);

                        // 3.2 循环遍历
                        //将m_Fields与IDisplayTable关联赋值给var pfields，写入EXCEL
                        for (var i = 1; i <= m_Fields.Count; ++i)
                        {
                            // i is 1-based because it doubles as the Excel column number and the
                            // progress counter; m_Fields is read at i - 1.
                            ctx.Step();
                            ctx.Message = string.Format(BriteTra.Resources.Resource.TableTemplateToXlsxExecutor_ProcessingMessage, i, m_Fields.Count);

                            //IDisplayTable
                            var displayTable = ((IDisplayTable)m_layer).DisplayTable;
                            // FindField returns -1 for an unknown name, and such a field is
                            // skipped without any error.
                            var pidx = displayTable.Fields.FindField(m_Fields[i - 1]);

                            if (pidx != -1)
                            {
                                // The DataTable column type comes from ToClrType, which throws for
                                // any field type it does not map, so selecting such a field aborts
                                // the whole export through the outer catch.
                                var pField = displayTable.Fields.Field[pidx];
                                pfields.Add(pField);

                                // 3.4 添加当前字段的字段值域
                                var domain = pField.Domain as ICodedValueDomain;

                                // 3.6 添加数据表的列
                                datatable.Columns.Add(m_Fields[i - 1], TableExporter.ToClrType(pField.Type));       // add columns

                                // 3.7 设置EXCEL第二行的数据验证
                                var dataRange = xlWorkSheet.Cell(2, i);
                                // Row 2 is the empty data row added after the loop, so the
                                // type-based rule lands on the cell users fill in.
                                SetDataValidation(pField, dataRange);

                                // 3.8 没有子类型且字段没有编码值域时跳过
                                if (subTypeFieldCollection == null && (domain == null || domain.CodeCount == 0))
                                    continue;

                                // 3.10 创建该工作表
                                var list = QueryFieldDomain(subtypes, subTypeFieldCollection, pidx, pField);
                                // With subtypes present every field reaches this point even
                                // without a domain. A null or empty result, which QueryFieldDomain
                                // can return after swallowing an error, writes nothing and keeps
                                // only the type-based rule.
                                if (list != null && list.Count > 0)
                                {
                                    //声明DataTable
                                    var domainTable = new System.Data.DataTable();
                                    // The domain table has a code column named and typed like the
                                    // field, plus a Name column holding each description.
                                    domainTable.Columns.Add(pField.Name, ToClrType(pField.Type));
                                    domainTable.Columns.Add("Name", typeof(string));

                                    foreach (var keyValuePair in list)
                                    {
                                        //声明数据表行，结合声明列，定义行数据
                                        DataRow row = domainTable.NewRow();            // create a new row
                                        // The row is attached before its values are set; the cells
                                        // are still filled because the row object is the one held
                                        // by the table.
                                        domainTable.Rows.Add(row);
                                        row[0] = keyValuePair.Key;
                                        row[1] = keyValuePair.Value;
                                    }

                                    //声明EXCEL工作表
                                    if (domainSheet == null)
                                        domainSheet = xlWorkbook.Worksheets.Add(BriteTra.Resources.Resource.TableTemplateToXlsxExecutor_DomainSheet);

                                    // Each field's domain table starts at column 3i-2 with its
                                    // header in row 1, so tables take two columns plus a blank
                                    // gap: field 1 uses A-B, field 2 uses D-E, field 3 uses G-H.
                                    domainSheet.Cell(1, 3 * i - 2).InsertTable(domainTable);
                                    // The list source covers only the code column from row 2 to
                                    // row Count+1, skipping the header; with three codes for field
                                    // 2 that is D2:D4. This list is set on the same cell after the
                                    // type-based rule.
                                    dataRange.SetDataValidation().List(domainSheet.Range(2, 3 * i - 2, list.Count + 1, 3 * i - 2));     // 设置数据有效性
                                }
                            }
                        }
                        // The single empty row becomes sheet row 2 under the header row that
                        // InsertTable writes, the row carrying the validations.
                        datatable.Rows.Add(datatable.NewRow());//创建新行
                        xlWorkSheet.Cell(1, 1).InsertTable(datatable);

                        // Saving happens only after every field is processed, so an earlier
                        // failure ends the call before SaveAs runs.
                        xlWorkbook.SaveAs(m_OutputFile);    //将Excel文件保存到本地
                    }
                }
            }
            catch (Exception exception)
            {
                // Cancellation is rethrown without logging; every other failure is logged, then
                // rethrown by the bare throw with its stack trace intact.
                if (!(exception is OperationCanceledException))
                    Logger.Error(exception);

                throw;
            }
        }

        #region Private
        /// <summary>
        /// 查询字段值域
        /// </summary>
        /// <param name="subtypes">子类型</param>
        /// <param name="subTypeCollection">子类型集合</param>
        /// <param name="featureclassFieldindex">要素类字段标识</param>
        /// <param name="field">field</param>
        /// <returns>计算结果</returns>
        private static Dictionary<object, string> QueryFieldDomain(ISubtypes subtypes, Dictionary<int, string> subTypeCollection, int featureclassFieldindex, IField field)
        {
            // Stays null if an exception occurs before a dictionary is created, which is why
            // Export checks for null.
            var result = default(Dictionary<object, string>);

            // Every error is swallowed, so a failure part-way returns whatever codes were
            // collected up to that point.
            try
            {
                // 1. 含有子类型的情况
                if (subtypes != null && subtypes.HasSubtype)
                {
                    // Codes from all subtypes are merged into one dictionary; when two subtypes
                    // share a code, the indexer assignment keeps the name from the subtype read
                    // later.
                    result = new Dictionary<object, string>();

                    var subtypeFieldIndex = subtypes.SubtypeFieldIndex;
                    ICodedValueDomain domain = null;
                    foreach (var kvp in subTypeCollection)
                    {
                        // A subtype with no coded domain for this field contributes nothing,
                        // unless the field is the subtype field itself, whose list then falls back
                        // to the subtype codes and names.
                        var subtypecode = kvp.Key;

                        // 1.1 按子类型获取字段的编码值域
                        domain = subtypes.Domain[subtypecode, field.Name] as ICodedValueDomain;

                        if (domain != null)
                        {
                            for (var i = 0; i < domain.CodeCount; i++)
                                result[domain.Value[i]] = domain.Name[i];
                        }
                        else if (featureclassFieldindex == subtypeFieldIndex)
                            result[subtypecode] = kvp.Value;
                    }
                }
                // 2. 否则按默认字段
                else
                {
                    // Without subtypes only the field's own domain is used; a missing or non-coded
                    // domain yields an empty dictionary.
                    var domain = field.Domain as ICodedValueDomain;
                    result = new Dictionary<object, string>();
                    if (domain != null)
                    {
                        for (int i = 0; i < domain.CodeCount; i++)
                            result[domain.Value[i]] = domain.Name[i];
                    }
                }
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// 获取最长名称
        /// </summary>
        /// <param name="domain"></param>
        /// <returns></returns>
        private int GetMaxCodedNameLength(ICodedValueDomain domain)
        {
            // A null domain gives 0, but a coded domain with no codes makes Max throw
            // InvalidOperationException on the empty sequence.
            if (domain == null)
                return 0;

            var codedNames = Enumerable.Range(0, domain.CodeCount).Select(i => domain.get_Name(i).Length);
            return codedNames.Max();
        }

        /// <summary>
        /// 设置数据验证逻辑
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="range">范围</param>
        private static void SetDataValidation(IField field, IXLCell range)
        {
            //创建数据验证对象
            var dataValidation = range.SetDataValidation();
            //根据字段类型设置数据验证逻辑
            switch (field.Type)
            {
                //esriFieldTypeString
                case esriFieldType.esriFieldTypeString:
                    SetDataValidation4Text(field, dataValidation);
                    break;

                //浮点类型
                case esriFieldType.esriFieldTypeDouble:
                    SetDataValidation4Double(field, dataValidation);
                    break;

                case esriFieldType.esriFieldTypeSingle:
                    SetDataValidation4Single(field, dataValidation);
                    break;

                //整数类型
                case esriFieldType.esriFieldTypeInteger:
                    SetDataValidation4Integer(field, dataValidation);
                    break;

                case esriFieldType.esriFieldTypeSmallInteger:
                    SetDataValidation4SmallInteger(field, dataValidation);
                    break;

                //日期型
                case esriFieldType.esriFieldTypeDate:
                    // Date cells are typed as DateTime and shown in the current culture's short
                    // date pattern, so the template's display depends on the machine's locale.
                    range.SetDataType(XLCellValues.DateTime);
                    range.Style.DateFormat.Format = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
                    SetDataValidation4Date(field, dataValidation);
                    break;

                // Other types, such as GUID or OID, still get the validation object created above
                // but no rule.
                default:
                    break;
            }
        }
        private static void SetDataValidation4Text(IField field, IXLDataValidation dataValidation)
        {
            dataValidation.AllowedValues = XLAllowedValues.TextLength;//数据验证类型
            // Blank cells pass validation only when the field accepts nulls; each type-specific
            // method sets this the same way.
            dataValidation.IgnoreBlanks = field.IsNullable;//忽略空格/忽略空白
            // Text length must not exceed the field's declared length, e.g. at most 50 characters
            // for a length-50 field.
            dataValidation.TextLength.EqualOrLessThan(field.Length);
        }

        private static void SetDataValidation4Date(IField field, IXLDataValidation dataValidation)
        {
            dataValidation.AllowedValues = XLAllowedValues.Date;
            dataValidation.IgnoreBlanks = field.IsNullable;
        }

        private static void SetDataValidation4SmallInteger(IField field, IXLDataValidation dataValidation)
        {
            dataValidation.AllowedValues = XLAllowedValues.WholeNumber;
            dataValidation.IgnoreBlanks = field.IsNullable;
            // Whole numbers from -32768 to 32767.
            dataValidation.WholeNumber.Between(Int16.MinValue, Int16.MaxValue);
        }

        private static void SetDataValidation4Integer(IField field, IXLDataValidation dataValidation)
        {
            dataValidation.AllowedValues = XLAllowedValues.WholeNumber;
            dataValidation.IgnoreBlanks = field.IsNullable;
            // The bounds work out to -2^31 and 2^31-1, i.e. -2147483648 to 2147483647, the full
            // Int32 range; both doubles convert to int exactly.
            dataValidation.WholeNumber.Between((int)(-1 * (Math.Pow(2, 31))), (int)(Math.Pow(2, 31) - 1));
        }

        private static void SetDataValidation4Double(IField field, IXLDataValidation dataValidation)
        {
            // Double fields only require a decimal number, with no bounds.
            dataValidation.AllowedValues = XLAllowedValues.Decimal;
            dataValidation.IgnoreBlanks = field.IsNullable;
        }

        private static void SetDataValidation4Single(IField field, IXLDataValidation dataValidation)
        {
            // Single fields get the same unbounded decimal rule as doubles.
            dataValidation.AllowedValues = XLAllowedValues.Decimal;
            dataValidation.IgnoreBlanks = field.IsNullable;
        }

        /// <summary>
        /// 判断字段类型是否为支持的基本类型
        /// </summary>
        /// <param name="fieldType">字段类型</param>
        /// <returns>bool值</returns>
        public static bool IsNumericType(esriFieldType fieldType)
        {
            // Returns true for exactly the six types SetDataValidation handles, including string
            // and date; every other type returns false.
            if (fieldType == esriFieldType.esriFieldTypeSmallInteger
                || fieldType == esriFieldType.esriFieldTypeInteger
                || fieldType == esriFieldType.esriFieldTypeSingle
                || fieldType == esriFieldType.esriFieldTypeDouble
                || fieldType == esriFieldType.esriFieldTypeString
                || fieldType == esriFieldType.esriFieldTypeDate)
                return true;

            return false;
        }

        /// <summary>
        ///  返回字段的匹配类型
        /// </summary>
        /// <param name="type">字段类型</param>
        /// <returns>类型</returns>
        internal static Type ToClrType(esriFieldType type)
        {
            // GlobalID maps to string while GUID maps to Guid; OID maps to int, like Integer.
            switch (type)
            {
                case esriFieldType.esriFieldTypeDate:
                    return typeof(DateTime);

                case esriFieldType.esriFieldTypeDouble:
                    return typeof(double);

                case esriFieldType.esriFieldTypeGUID:
                    return typeof(Guid);

                case esriFieldType.esriFieldTypeGlobalID:
                    return typeof(String);

                case esriFieldType.esriFieldTypeInteger:
                    return typeof(int);

                case esriFieldType.esriFieldTypeOID:
                    return typeof(int);

                case esriFieldType.esriFieldTypeSingle:
                    return typeof(float);

                case esriFieldType.esriFieldTypeSmallInteger:
                    return typeof(short);

                case esriFieldType.esriFieldTypeString:
                    return typeof(String);

                default:
                    // Every other type, for example geometry or blob, throws a plain Exception
                    // with no message.
                    throw new Exception();
            }
        }

        /// <summary>
        /// 查询子类型
        /// </summary>
        /// <param name="subtypes">子类型</param>
        /// <returns>KeyValuePair键值对</returns>
        private static IEnumerable<KeyValuePair<int, string>> QueryFeatureClassSubtypes(ISubtypes subtypes)
        {
            // 1. 获取子类型
            var enumSubtype = subtypes.Subtypes;

            // The body runs lazily on first enumeration, so the reset happens then and each
            // enumeration starts from the first subtype.
            if (enumSubtype != null)
                enumSubtype.Reset();//：将内部计数器和游标重置为集合中的初始元素之前（迭代器迭代重置）

            //声明int类型0
            int subtypeCode = 0;

            //当取到的子类型名称不为NULL时继续
            while (true)
            {
                // 2. 获取下一个子类型
                string subtypeName = (enumSubtype == null) ? null : enumSubtype.Next(out subtypeCode);

                // Next returns null after the last subtype; a null enumerator also ends the
                // sequence at once, yielding nothing.
                if (subtypeName == null)
                    break;

                yield return new KeyValuePair<int, string>(subtypeCode, subtypeName);
            }
        }

        #endregion Private
    }
}
