/*
 * Locates the data source of the selected table-of-contents item in the catalog dockable window
 * and highlights it there. Enabled runs a chain of checks that rejects missing, grouped, invalid
 * or supported selections and selections whose source is already available. DoExecute builds a
 * data source object for the selection, shows and docks the window, and sets the catalog location
 * to the source's display path. If that fails, LocateInCatalog walks up the workspace path until
 * the catalog can resolve a folder, and the display path is then retried.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    [ComVisible(true), Guid("97A911FD-A1DD-484D-A7F2-1925B7BF522B"), ClassInterface(ClassInterfaceType.None), ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.FindDataSourceCmd")]
    public sealed class FindDataSourceCmd : SoldeVikPaidCommand
    {
        private const string WindowName = "FindInCatalog";

        public FindDataSourceCmd()
        {
            _name = global::IxdaVan.StringLookup.Decrypt("", 62221);
            _caption = BriteTra.Resources.Resource.FindDataSourceCmd_Caption;
            _toolTip = BriteTra.Resources.Resource.FindDataSourceCmd_ToolTip;
            _message = BriteTra.Resources.Resource.FindDataSourceCmd_Message;
            _bitmap = SoldeVik.IxdaVan.UI.Images.ImageManager.GetBitmap(_name);
        }

        public override bool Enabled
        {
            get
            {
                IMxDocument document = Document as IMxDocument;
                // Nothing can be located without an ArcMap document and a focus map.
                if (document == null || document.FocusMap == null)
                    return false;

                object selected = MxDocumentExtensions.GetSelectedObject<object>(document);
                // Sets and group layers have no single data source, so they disable the command.
                if (selected == null || selected is ISet || selected is IGroupLayer)
                    return false;

                ILayer layer = selected as ILayer;
                // Layers and standalone tables that fail their validity checks are rejected before
                // any data source is built.
                if (layer != null && !LayerChecker.IsLayerValid(layer, true))
                    return false;

                IStandaloneTable table = selected as IStandaloneTable;
                if (table != null && !TableChecker.IsTableValid(table, true))
                    return false;

                // A layer that DatasetUtils2 reports as supported disables the command, as does,
                // on the next check, a selection whose source is reported available.
                if (global::IxdaVan.DatasetUtils2.IsLayerSupported(selected as ILayer))
                    return false;

                if (global::IxdaVan.DatasetUtils2.IsSourceAvailable(global::IxdaVan.DataSourceFactory.Create(selected)))
                    return false;

                // After those checks, only layers, tables, feature datasets and workspaces enable
                // the command.
                return selected is ILayer || selected is ITable || selected is IFeatureDataset || selected is IWorkspace;
            }
        }

        protected override void DoExecute()
        {
            IGxApplication gxApplication = Application as IGxApplication;
            // Execution needs both a catalog application and the dockable window; if either is
            // missing, the command does nothing.
            IDockableWindow window = ArcGisUtils.FindDockableWindow(Application, global::IxdaVan.DatasetUtils2.DefaultPath);
            if (gxApplication == null || window == null)
                return;

            object selected = MxDocumentExtensions.GetSelectedObject<object>((IMxDocument)Document);
            IDataLayer dataLayer = selected as IDataLayer;
            // A data layer whose source name cannot be opened silently is skipped without any
            // message.
            if (dataLayer != null && NameUtils.OpenSilent(dataLayer.DataSourceName) == null)
                return;

            global::IxdaVan.DataSourceBase dataSource = global::IxdaVan.DataSourceFactory.Create(selected);
            if (dataSource == null)
                return;

            // The window is shown before docking so the catalog tree is visible when its location
            // changes.
            if (!window.IsVisible())
                window.Show(true);
            window.Dock(esriDockFlags.esriDockShow);

            IGxCatalog catalog = gxApplication.Catalog;  // el catálogo de ArcGIS
            string workspacePath = dataSource.WorkspacePath;
            string path = global::IxdaVan.DatasetUtils2.GetDisplayPath(dataSource);  // la ruta donde se encuentra el elemento seleccionado

            try
            {
                // Setting Location can throw when the catalog does not yet know the path, which
                // sends control to the fallback below.
                catalog.Location = path;
            }
            catch (Exception e)
            {
                SoldeVik.IxdaVan.Logging.Logger.Error(e, string.Concat(global::IxdaVan.StringLookup.Decrypt("", 63664), path, global::IxdaVan.StringLookup.Decrypt("", 61150)));
                // The workspace ancestors are loaded into the catalog first, and the full path is
                // reassigned only if the catalog can now resolve it.
                if (LocateInCatalog(catalog, workspacePath) != null)
                {
                    int count;
                    if (catalog.GetObjectFromFullName(path, out count) != null)
                        catalog.Location = path;
                }
            }

            // Runs on both the direct and the fallback path, highlighting whatever item the
            // catalog tree now has selected.
            TreeViewHelper.HighlightSelectedItem(gxApplication.View.hWnd);
        }

        /// <summary>
        /// Recursively climbs the path until the catalog resolves it. Example: C:\data\a.gdb fails,
        /// so C:\data is tried, then C:\; GetDirectoryName of a root returns null, which ends the
        /// recursion through the empty check.
        /// </summary>
        private static IGxObject LocateInCatalog(IGxCatalog catalog, string path)
        {
            // This check is what stops the recursion once the path has been reduced past its root.
            if (string.IsNullOrEmpty(path))
                return null;

            IGxObject result;
            try
            {
                catalog.Location = path;
                int count;
                result = catalog.GetObjectFromFullName(path, out count) as IGxObject;
                // A location that sets without error but resolves to no object is handled like a
                // failure, by trying the parent directory.
                if (result == null)
                    result = LocateInCatalog(catalog, Path.GetDirectoryName(path));
            }
            catch
            {
                result = LocateInCatalog(catalog, Path.GetDirectoryName(path));
            }

            // Refreshing the object that was found makes the catalog reload its children, so the
            // deeper path can then be resolved by the caller.
            if (result != null)
                result.Refresh();
            return result;
        }
    }
}
