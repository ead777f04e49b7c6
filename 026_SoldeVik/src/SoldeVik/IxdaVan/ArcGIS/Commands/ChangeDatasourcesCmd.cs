/*
 * Shows a data source manager window for an ArcMap document after the license in Lic passes its
 * checks. Any failed check throws before a window is made. It then resolves a search folder from
 * the document path, builds a catalog, a search service and an IO provider, and binds the window
 * to a view model. Folder connections added while the dialog is open are disconnected afterward,
 * and the catalog is saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ObriNo.Licensing.Core;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Framework;
using IxdaVan;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities.WorkspaceUtils;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;
using static SoldeVik.Common.Licensing.License.TimeLimitedLicense;
using static SoldeVik.IxdaVan.Core.Utilities.XtSingleton<SoldeVik.IxdaVan.Tools.XtChangeDatasourcesTool>;
using static SoldeVik.Utils.UI.GuiSettingsManager;
using static SoldeVik.IxdaVan.UI.Images.ImageManager;
using Configs = SoldeVik.Utils.Configurator.Configs.Configs;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.ChangeDatasourcesCmd")]
    [Guid("C455F4F5-3631-40B1-8D3F-E66C12D65E62")]
    public sealed class ChangeDatasourcesCmd : SoldeVikPaidCommand
    {
        /// <summary>
        /// Unlike the other commands, this one does not pass the tool to the base constructor. It
        /// fills its name, caption, tooltip, message and bitmap itself from Configs and the
        /// singleton tool's name.
        /// </summary>
        public ChangeDatasourcesCmd()
        {
            _name = Instance.Name;
            _caption = Configs.Instance.ChangeDatasources.Name;
            _toolTip = Configs.Instance.ChangeDatasources.ToolTip;
            _message = Configs.Instance.ChangeDatasources.Message;
            _bitmap = GetBitmap(_name);
        }

        /// <summary>
        /// True if the focus map has at least one IDataLayer among its layers or its standalone
        /// tables. A null map or a null collection ends in null, and the == true comparison turns
        /// that into false.
        /// </summary>
        public override bool Enabled => (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null)?
                                            .GetLayers(null, true)?.OfType<IDataLayer>().Any() == true ||
                                        (Document is IMxDocument ? ((IMxDocument) Document).FocusMap : null)?
                                        .GetStandaloneTables()?.OfType<IDataLayer>().Any() == true;

        protected override void DoExecute()
        {
            ShowDataSourceManagerWindow(Document, Owner.Handle);
        }

        public static void ShowDataSourceManagerWindow(IDocument document, nint? ownerHwnd = null)
        {
            // If the license is bound to a machine, a missing host ID or one that differs from the
            // machine code stops the call.
            if (Lic.NeedHostID && (Lic.HostID == null || Lic.HostID.Value != MachineIdentity.MachineCode))
                throw new GeneralException();

            switch (Lic.UsageType)
            {
                case LicenseUsageType.Perpetual:
                case LicenseUsageType.Trial:
                    // Builds an allowed window [min, max]. min starts at the protection date, or
                    // year 1 if there is none, and is raised to the creation and activation dates
                    // when they are later. max is lowered by the activation limit, the expiration
                    // date and the day limit.
                    var from = Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
                    var min = DateTime.MinValue;
                    var max = DateTime.MaxValue;
                    if (min < from) min = from;
                    if (Lic.CreationDate != null && min < Lic.CreationDate) min = Lic.CreationDate.Value;
                    if (Lic.ActivationDate != null)
                    {
                        if (min < Lic.ActivationDate) min = Lic.ActivationDate.Value;
                        if (Lic.ActivationLimit != null && Lic.ActivationLimit > 0)
                            if (max > Lic.ActivationDate!.Value.AddDays(Lic.ActivationLimit!.Value))
                                max = Lic.ActivationDate.Value.AddDays(Lic.ActivationLimit!.Value);
                    }

                    if (Lic.ExpirationDate != null && Lic.UseExpirationDate && max > Lic.ExpirationDate)
                        max = Lic.ExpirationDate!.Value;
                    // For example, a protection date D with DayLimit 30 caps max at D plus 30
                    // days, unless an earlier bound already applies.
                    if (Lic.DayLimit != null && Lic.DayLimit > 0 && max > from.AddDays(Lic.DayLimit!.Value))
                        max = from.AddDays(Lic.DayLimit!.Value);

                    // With one day of slack, min may lie up to a day after the current UTC time
                    // and the check still passes. A current time past max fails.
                    var delta = new TimeSpan(1, 0, 0, 0);
                    var dt = DateTime.Now.ToUniversalTime();

                    if (min > dt + delta || dt > max) throw new NotImplementedException();
                    if (Lic.UsageType == LicenseUsageType.None) throw new MemberAccessException();
                    break;
                case LicenseUsageType.Subscription:
                    // A subscription fails only when its days left are known and not positive, and
                    // no positive extra days remain. A null days-left value passes.
                    if (Lic.DaysLeftByUsageType != null && Lic.DaysLeftByUsageType.Value.TotalSeconds <= 0 &&
                        (Lic.ExtraDaysLeftByUsageType == null || Lic.ExtraDaysLeftByUsageType.Value.TotalSeconds <= 0))
                        throw new SystemFaultException();

                    break;
                case LicenseUsageType.None:
                    throw new OutOfMemoryException();
                default:
                    throw new UnsupportedOperationFault();
            }
            var path = WorkspaceHelper.GetParentAppPath(document);

            // If the path is not an existing directory, its parent directory is used instead, so a
            // document file path becomes its folder. An empty path is left unchanged.
            if (!Directory.Exists(path) && !string.IsNullOrEmpty(path)) path = Path.GetDirectoryName(path);
            // The catalog is made by CLSID. The same instance feeds the search service and is used
            // later to drop new folder connections.
            IGxCatalog dataSources = (IGxCatalog) Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("8FC9A8C14997101B9430444553540000")));
            var searchService = new SearchService(path, dataSources);
            var window = new XtChangeDatasourcesWindow();
            var gdbService = new XtCdIOProvider(window);
            using (var vm = new XtChangeDatasourcesVM(XtAoFactory.Instance.ConstructXtDocument(document), gdbService,
                searchService, window.Dispatcher))
            {
                window.DataContext = vm;
                // Snapshot taken before the dialog opens, so that only connections added during
                // the dialog are removed afterward.
                var folderConnectionsPaths = ConnectionUtils.FolderConnectionsPaths.ToList();
                var settingsId = Instance.Name;
                StatisticsRegistry.StartTracking(settingsId, StatisticsPropertyType.OpenTime);
                try
                {
                    ShowDialog(settingsId, window, ownerHwnd);
                }
                finally
                {
                    // Runs even if the dialog throws, so folder connections made while browsing do
                    // not stay in the catalog after it is saved.
                    var datasourcesToClear = ConnectionUtils.FolderConnectionsPaths.ToList()
                        .Where(a => !folderConnectionsPaths.Contains(a)).ToList();
                    foreach (var dataSource in datasourcesToClear)
                    {
                        dataSources.DisconnectFolder(dataSource);
                    }

                    ((IGxFile) dataSources).Save();
                }
            }
        }
    }
}
