using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Provides utility methods for querying the contents of Excel workbooks
    /// using Microsoft JET and MS ACE.
    /// </summary>
    public static class ExcelInteropUtils
    {
        #region Constants

        private const string Excel97_2003 = "{DEE35070-506B-11CF-B1AA-00AA00B8DE95}";
        private const string Excel_2007 = "{3BE786A0-0366-4F5C-9434-25CF162E475E}";

        /// <remarks>
        /// See this link for details on using the JET driver for Excel 97-2003:
        /// https://msdn.microsoft.com/en-us/library/ms141683(v=sql.120).aspx
        /// </remarks>
        private const string JetDriverName = "Microsoft.Jet.OLEDB.4.0";

        /// <remarks>
        /// See this link for details on using the ACE driver for Excel 2007+:
        /// https://msdn.microsoft.com/en-us/library/office/ee723015.aspx
        /// </remarks>
        private const string AceDriverName = "Microsoft.ACE.OLEDB.12.0";

        private const string ExtendedPropertyExcel8_0 = "Excel 8.0";
        private const string ExtendedPropertyExcel12_0Xml = "Excel 12.0 Xml;HDR=YES";

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether .xls files are associated with JET.
        /// </summary>
        private static bool JetIsAssociatedWithXls
        {
            get
            {
                using (var key = Microsoft.Win32.Registry.ClassesRoot
                                                         .OpenSubKey(string.Format(@"{0}\CLSID", Excel97_2003)))
                {
                    return key == null ? false : (string)key.GetValue("") == JetDriverName;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether .xlsx files are associated with MS ACE.
        /// </summary>
        private static bool AceIsAssociatedWithXlsx
        {
            get
            {
                using (var key = Microsoft.Win32.Registry.ClassesRoot
                                                         .OpenSubKey(string.Format(@"{0}\CLSID", Excel_2007)))
                {
                    return key == null ? false : (string)key.GetValue("") == AceDriverName;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets an OLE DB connection string for the specified file.
        /// </summary>
        /// <param name="filePath">File path of the Excel workbook.</param>
        /// <returns>An OLE DB connection string.</returns>
        public static string GetConnectionString(string filePath)
        {
            string driverName = null;
            string extendedProperties = null;

            if (filePath.EndsWith(FileExtensions.Xls, StringComparison.InvariantCultureIgnoreCase))
            {
                if (AceIsAssociatedWithXlsx)
                {
                    driverName = AceDriverName;
                    extendedProperties = ExtendedPropertyExcel12_0Xml;
                }
            }
            else
            {
                if (AceIsAssociatedWithXlsx)
                {
                    driverName = AceDriverName;
                    extendedProperties = ExtendedPropertyExcel12_0Xml;
                }
                else if (JetIsAssociatedWithXls)
                {
                    driverName = JetDriverName;
                    extendedProperties = ExtendedPropertyExcel8_0;
                }
            }

            return driverName == null ?
                   null : string.Format("Provider={0};Data Source={1};Extended Properties={2}",
                                        driverName, filePath, extendedProperties);
        }

        /// <summary>
        /// Returns the names of sheets in an Excel workbook.
        /// The workbook need not be open in Excel.
        /// </summary>
        /// <param name="filePath">The full path to the Excel file.</param>
        /// <returns>
        /// An enumerable of strings, each of which is the name of a sheet in the
        /// specified Excel workbook.
        /// </returns>
        public static IEnumerable<string> GetSheetNamesInExcelBoox(string filePath)
        {
            var connStr = GetConnectionString(filePath);
            if (string.IsNullOrEmpty(connStr))
            {
                yield break;
            }

            using (var conn = new OleDbConnection(connStr))
            {
                conn.Open();

                var dataTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);

                if (dataTable != null)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        yield return (string)dr["TABLE_NAME"];
                    }
                }
            }
        }

        #endregion
    }
}
