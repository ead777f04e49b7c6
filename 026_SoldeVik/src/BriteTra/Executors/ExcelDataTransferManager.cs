namespace BriteTra.Executors
{
    using System;
    using System.Collections.Generic;
    using ObriNo.Licensing.Core;
    using ESRI.ArcGIS.ArcMapUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.Common.Licensing;
    using IxdaVan;
    using BriteTra.Resources;

    using Application = Microsoft.Office.Interop.Excel.Application;
    using Range = Microsoft.Office.Interop.Excel.Range;

    /// <summary>
    /// Represents the manager for importing and exporting data between the attribute tables open in ArcMap and Excel.
    /// </summary>
    public sealed partial class ExcelDataTransferManager
    {
        private readonly Dictionary<IAttributeTable, String> tableNames = new Dictionary<IAttributeTable, string>();
        private readonly Dictionary<string, HashSet<int>> selectedRowsByName = new Dictionary<string, HashSet<int>>();
        private readonly Dictionary<IAttributeTable, IReadOnlyList<int>> rowIdsByTable = new Dictionary<IAttributeTable, IReadOnlyList<int>>();
        private readonly Dictionary<IAttributeTable, ExcelEditSession> editSessions = new Dictionary<IAttributeTable, ExcelEditSession>();
        private readonly HashSet<String> usedNames = new HashSet<string>();
        private readonly List<IActiveViewEvents_Event> eventSources = new List<IActiveViewEvents_Event>();

        /// <summary>
        /// Singleton instance.
        /// </summary>
        private static ExcelDataTransferManager cachedInstance;

        /// <summary>
        /// Invokes members of the Excel COM objects.
        /// </summary>
        private ComInvoker comInvoker;

        private string workbookName;

        private Microsoft.Office.Interop.Excel.Range dataRange;

        private static List<string> excludedFieldNames;

        /// <summary>
        /// The ArcMap document to work with.
        /// </summary>
        private readonly IMxDocument mxDocument;

        /// <summary>
        /// Represents the <see cref="DocumentEventBridge"/>.
        /// </summary>
        private DocumentEventBridge documentWatcher;

        /// <summary>
        /// Represents an access point to the ArcMap <see cref="IActiveView"/> events.
        /// </summary>
        private IActiveViewEvents_Event activeViewEvents;

        /// <summary>
        /// Format to use when exporting domains.
        /// </summary>
        private static SoldeVik.IxdaVan.Core.Enums.CodedDomainExportFormat codedDomainExportFormat;

        /// <summary>
        /// Flag - sholud the script use Excel data validation.
        /// </summary>
        private static bool useExcelValidation;

        /// <summary>
        /// Initializes a new instance of the ExcelDataTransferManager class.
        /// </summary>
        /// <param name="mxd">ArcMap <see cref="IMxDocument"/> to work with.</param>
        private ExcelDataTransferManager(IMxDocument mxd)
        {
            this.mxDocument = mxd;
            this.SubscribeEvents();
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static ExcelDataTransferManager Instance
        {
            get
            {
                if (cachedInstance == null)
                {
                    var mxd = SoldeVik.Utils.AL.ArcGisUtils.ArcMapDocument;
                    if (mxd != null)
                    {
                        cachedInstance = new ExcelDataTransferManager(mxd);
                    }
                }

                return cachedInstance;
            }
        }

        /// <summary>
        /// Gets or sets the format to use when exporting coded domains.
        /// </summary>
        public static SoldeVik.IxdaVan.Core.Enums.CodedDomainExportFormat CodedDomainExportFormat
        {
            get
            {
                return codedDomainExportFormat;
            }

            set
            {
                codedDomainExportFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Excel data validation is used.
        /// </summary>
        public static bool UseExcelValidation
        {
            get
            {
                return useExcelValidation;
            }

            set
            {
                useExcelValidation = value;
            }
        }

        /// <summary>
        /// Subscribes to the document events.
        /// </summary>
        private void SubscribeEvents()
        {
            this.documentWatcher = new DocumentEventBridge(this.mxDocument);
            this.documentWatcher.SelectionChanged += this.OnMapReset;
            this.documentWatcher.ViewReplaced += this.OnMapReset;
            this.documentWatcher.CloseDocument += this.OnMapReset;
            this.documentWatcher.NewDocument += this.OnViewRefreshed;
            this.documentWatcher.ActiveViewChanged += this.OnFocusChanged;
        }

        private void OnMapReset(object obj)
        {
            this.ClearCaches();
        }

        private void OnViewRefreshed(object obj)
        {
            this.ReleaseToggledViewEvents();
            this.InitializeToggledViewEvents();
        }

        private void OnFocusChanged(object obj)
        {
            this.ReleaseActiveViewEvents();
            this.InitializeActiveViewEvents();
        }

        /// <summary>
        /// Fires when an attribute table is closed.
        /// </summary>
        /// <param name="obj"></param>
        private void OnTableClosed(object obj)
        {
            IAttributeTable table = obj as IAttributeTable;
            if (table != null)
            {
                this.UnregisterTable(table);
            }
        }

        /// <summary>
        /// Adds a new <see cref="IAttributeTable"/> to the dictionaries.
        /// </summary>
        /// <param name="table"> Table to add.</param>
        /// <param name="key"> Name of the table.</param>
        private void RegisterTable(IAttributeTable table, string key)
        {
            this.tableNames.Add(table, key);
            this.editSessions.Add(table, new ExcelEditSession(table));
        }

        /// <summary>
        /// Removes a <see cref="IAttributeTable"/> if it exists in the dictionary. 
        /// </summary>
        /// <param name="table">Table to remove.</param>
        private void UnregisterTable(IAttributeTable table)
        {
            if (this.tableNames.ContainsKey(table))
            {
                string key = this.GetTableDisplayName(table);

                //remove keys from all dictionaries
                this.editSessions.Remove(table);
                this.selectedRowsByName.Remove(key);
                this.usedNames.Remove(key);
                this.tableNames.Remove(table);
                this.rowIdsByTable.Remove(table);
            }
        }

        /// <summary>  
        /// Clears all cached tables.
        /// </summary>
        private void ClearCaches()
        {
            tableNames.Clear();
            usedNames.Clear();
            editSessions.Clear();
            selectedRowsByName.Clear();
            rowIdsByTable.Clear();
        }

        /// <summary>
        /// Gets the name registered for a <see cref="IAttributeTable"/>.
        /// </summary>
        /// <param name="table"> <see cref="IAttributeTable"/>.</param>
        /// <returns>The registered name.</returns>
        private string GetTableName(IAttributeTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 60047));
            }

            string key;
            this.tableNames.TryGetValue(table, out key);

            return key;
        }

        /// <summary>
        /// Determines whether a <see cref="IAttributeTable"/> can be exported to Excel.
        /// </summary>
        /// <param name="table">The <see cref="IAttributeTable"/> that needs to be evaluated.</param>
        /// <returns>True if the tables can be exported to Excel, false otherwise.</returns>
        public bool CanExportToExcel(IAttributeTable table)
        {
            if (table == null)
            {
                return false;
            }

            if (this.IsReadonly(table))
            {
                return false;
            }

            return this.HasObjectId(table);
        }

        /// <summary>
        /// Exports attribute data from ArcGIS to an Excel file with formatting.
        /// </summary>
        /// <param name="table">The <see cref="IAttributeTable"/> to export.</param>
        /// <param name="trackCancel">The trackCancel interface.</param>
        public void ExportToExcel(IAttributeTable table, ITrackCancel trackCancel = null)
        {
            TableExportParameters parameters = new TableExportParameters
            {
                Table = table
            };
            this.ExportToExcel(parameters, trackCancel);
         
        }

        /// <summary>
        /// Exports attribute data from ArcMap to an Excel file with formatting.
        /// </summary>
        /// <param name="parameters">Datasets and extra options passed via GP parameters.</param>
        /// <param name="trackCancel">The trackCancel interface.</param>
        public void ExportToExcel(TableExportParameters parameters, ITrackCancel trackCancel = null)
        {
            #region License Protection
            if (License.TimeLimitedLicense.Lic.NeedHostID)
            {
                if (License.TimeLimitedLicense.Lic.HostID == null || License.TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
                    throw new LicenseInvalidException2();
            }

            switch (License.TimeLimitedLicense.Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    DateTime minDateOfStartupLic = License.TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    DateTime minDateOfUsageLic = DateTime.MinValue;
                    DateTime maxDateOfUsageLic = DateTime.MaxValue;
                    if (minDateOfUsageLic < minDateOfStartupLic)
                        minDateOfUsageLic = minDateOfStartupLic;
                    if (License.TimeLimitedLicense.Lic.CreationDate != null && minDateOfUsageLic < License.TimeLimitedLicense.Lic.CreationDate.Value)
                        minDateOfUsageLic = License.TimeLimitedLicense.Lic.CreationDate.Value;
                    if (License.TimeLimitedLicense.Lic.ActivationDate != null)
                    {
                        if (minDateOfUsageLic < License.TimeLimitedLicense.Lic.ActivationDate.Value)
                            minDateOfUsageLic = License.TimeLimitedLicense.Lic.ActivationDate.Value;
                        if (License.TimeLimitedLicense.Lic.ActivationLimit != null && License.TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
                        {
                            if (maxDateOfUsageLic > License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value))
                                maxDateOfUsageLic = License.TimeLimitedLicense.Lic.ActivationDate.Value.AddDays(License.TimeLimitedLicense.Lic.ActivationLimit.Value);
                        }
                    }
                    if (License.TimeLimitedLicense.Lic.ExpirationDate != null)
                    {
                        if(License.TimeLimitedLicense.Lic.UseExpirationDate)
                        {
                            if (maxDateOfUsageLic > License.TimeLimitedLicense.Lic.ExpirationDate.Value)
                                maxDateOfUsageLic = License.TimeLimitedLicense.Lic.ExpirationDate.Value;
                        }
                    }

                    if (License.TimeLimitedLicense.Lic.DayLimit != null && License.TimeLimitedLicense.Lic.DayLimit.Value > 0)
                    {
                        if (maxDateOfUsageLic > minDateOfStartupLic.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value))
                            maxDateOfUsageLic = minDateOfStartupLic.AddDays(License.TimeLimitedLicense.Lic.DayLimit.Value);
                    }
                    TimeSpan dayCompensation = new TimeSpan(1, 0, 0, 0);
                    DateTime currentDateTime = DateTime.Now.ToUniversalTime();
                    if (minDateOfUsageLic > currentDateTime + dayCompensation || currentDateTime > maxDateOfUsageLic)
                        throw new LicenseExpiredException3();

                    if (License.TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
                        throw new LicenseInvalidException2();

                    break;
                case LicenseUsageType.Subscription:
                    if (License.TimeLimitedLicense.Lic.DaysLeftByUsageType != null)
                    {
                        TimeSpan daysLeft = License.TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
                        if (daysLeft.TotalSeconds <= 0)
                        {
                            if (License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
                                throw new InvalidCastException();
                            daysLeft = License.TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
                            if (daysLeft.TotalSeconds <= 0)
                                throw new InvalidCastException();
                        }
                    }                  
                    break;
                case LicenseUsageType.None:
                    throw new SystemException();

                default:
                    throw new UnknownUsageException();
            }
            #endregion

            if (!ExportAttributesToExcelFileExecutor.IsSupportedExcelVersionInstalled())
            {
                throw new Exception(Resource.ExportAttributesToExcelSupportedExcelVersionNotIstalled);
            }

            Application excelApp = ExcelHelpers.GetRunningExcel();
            if (excelApp != null && ExcelHelpers.PulseInteractive(excelApp))
            {
                throw new TableExportException(Resource.ExcelActiveProcessRunningError);
            }

            IAttributeTable table = parameters.Table;
            if (!this.CanExportToExcel(table))
            {
                throw new Exception(Resource.ExcelDataTransferManager_DatasetCannotBeExported);
            }

            Microsoft.Office.Interop.Excel.Workbook wb;
            Microsoft.Office.Interop.Excel.Worksheet sheet;
            if (this.TryFindExcelTable(table, out excelApp, out wb, out sheet))
            {
                this.comInvoker.InvokeMethod<Microsoft.Office.Interop.Excel.Workbook>(wb, StringLookup.Decrypt("", 59974), null);
                this.comInvoker.InvokeMethod<Microsoft.Office.Interop.Excel.Worksheet>(sheet, StringLookup.Decrypt("", 59974), null);

                if (excelApp.Visible == false)
                {
                    excelApp.Visible = true;
                }

                NativeWindowMethods.SwitchToThisWindow((IntPtr)excelApp.Hwnd, true);
                return;
            }

            // create new properties if it does not exists
            TableExportParameters p = parameters;
            if (parameters == null)
            {
                p = new TableExportParameters();
            }

            parameters = p;

            string uniqueId = ExcelHelpers.NewUniqueId();

            this.AcquireExcelApplication(uniqueId, table, parameters, trackCancel);

            this.RegisterTable(table, uniqueId);
        }
    }
}
