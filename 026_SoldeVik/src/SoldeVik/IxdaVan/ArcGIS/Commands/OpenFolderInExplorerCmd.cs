/*
 * Opens Windows Explorer at the on-disk location of the item the user selected, either a layer or
 * table in the ArcMap table of contents or an item in the Catalog. The subtype set through
 * ICommandSubType decides which source is checked: the map selection, the Catalog selection, or
 * the map first and then the Catalog. DoExecute turns the selection into a path and records usage
 * statistics. Catalog items fall back through three steps: the item's own name, then the remote
 * database folders, then its parent. Nothing opens when no step finds an existing path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.UI.Images;
using BriteTra.Resources;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Summary description for OpenFolderInExplorerCmd.
    /// </summary>
    [Guid("CA69CD95-51B3-4827-8955-3E57CF3C98D5")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.OpenFolderInExplorerCmd")]
    [ComVisible(true)]
    public sealed class OpenFolderInExplorerCmd : SoldeVikPaidCommand, ICommandSubType
    {
        #region Class Constant Members
        private const string CommandName = "OpenFolderInExplorerCmd";
        #endregion

        #region Class Members
        /// <summary>
        /// Set by SetSubType and read by Enabled and DoExecute. 0 tries the map selection and then
        /// the Catalog, 1 uses the Catalog only, and 2 uses the table of contents selection only.
        /// </summary>
        private int _subType;
        /// <summary>
        /// Found once in OnCreate. If it stays null, IsCatalogSelectionValid always returns false.
        /// </summary>
        private IDockableWindow _catalogWindow;
        /// <summary>
        /// Static, so all instances share it. DoExecute fills it lazily on the first click and
        /// GetPathFromRemoteFolders reads it, so that method depends on DoExecute having run first.
        /// </summary>
        private static string _connectionPrefix;
        private static IEnumerable<string> _remoteDatabaseFolders;
        #endregion

        #region Constructor
        public OpenFolderInExplorerCmd()
        {
            _name = "OpenFolderInExplorerCmd";
            _caption = Resource.OpenFolderInExplorerCmd_Caption;
            _message = Resource.OpenFolderInExplorerCmd_Message;
            _toolTip = Resource.OpenFolderInExplorerCmd_Tooltip;
            _bitmap = ImageManager.GetBitmap(_name);
        }
        #endregion

        #region Overridden Class Methods

        protected override void OnCreate()
        {
            base.OnCreate();

            // Enabled is polled often and only reads this cached reference, so the window lookup
            // happens just here.
            _catalogWindow = ArcGisUtils.FindDockableWindow(Application, DatasetUtils2.DefaultPath);
        }
        #endregion
        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                switch (_subType)
                {
                    case 0:
                        // For subtype 0 the map selection is tried first. The Catalog is consulted
                        // only when the map offers nothing usable.
                        if (IsMapSelectionValid())
                        {
                            return true;
                        }

                        return IsCatalogSelectionValid();
                    case 1:
                        return true;
                    case 2:
                        return IsMapSelectionValid();
                    default:
                        // An unknown subtype stays enabled, but DoExecute has no case for it, so
                        // itemPath stays empty and a click does nothing.
                        return true;
                }
            }
        }
        #endregion

        #region ICommandSubType Members
        int ICommandSubType.GetCount()
        {
            return 2;
        }

        void ICommandSubType.SetSubType(int SubType)
        {
            _subType = SubType;

            // Only subtype 2 replaces the status message. The other subtypes keep the one set in
            // the constructor.
            if (_subType == 2)
            {
                _message = Resource.OpenFolderInExplorerCmd_Message2;
            }
        }
        #endregion

        #region Class Implementation
        private bool IsMapSelectionValid()
        {
            var document = Document as IMxDocument;
            if (document == null)
            {
                return false;
            }

            var selectedObject = document.GetSelectedObject<object>();
            // Rejects an empty selection, multi-selections (ISet), group layers, active views, and
            // layers that LayerChecker reports as invalid.
            if ((selectedObject == null) || (selectedObject is ISet) || (selectedObject is IGroupLayer) || (selectedObject is IActiveView) || ((selectedObject is ILayer) && (!LayerChecker.IsLayerValid(selectedObject as ILayer, true))))
            {
                return false;
            }

            if (DatasetUtils2.IsLayerSupported(selectedObject as ILayer))
            {
                return false;
            }

            if (DatasetUtils2.IsSourceAvailable(DataSourceFactory.Create(selectedObject)))
            {
                return false;
            }

            return true;
        }

        private bool IsCatalogSelectionValid()
        {
            var gxid = Application as IGxApplication;
            if (gxid == null)
            {
                return false;
            }

            // A Catalog selection counts only while the Catalog dockable window is open and
            // visible.
            if ((_catalogWindow == null) || !_catalogWindow.IsVisible())
            {
                return false;
            }

            return (gxid.Selection != null);
        }

        protected override void DoExecute()
        {
            var itemPath = string.Empty;

            // Both lookups run once per process and their results are cached in the static fields.
            if (_connectionPrefix == null)
            {
                _connectionPrefix = WorkspaceUtils.GetLocalizedConnectionPrefix();
            }

            if (_remoteDatabaseFolders == null)
            {
                _remoteDatabaseFolders = WorkspaceUtils.ConnectionUtils.RemoteDatabaseFoldersPaths;
            }

            switch (_subType)
            {
                case 0:
                    {
                        if (IsMapSelectionValid())
                        {
                            itemPath = GetItemPathFromSelection();
                        }
                        else if (IsCatalogSelectionValid())
                        {
                            itemPath = GetItemPathFromCatalog();
                        }
                        else
                        {
                            // When neither source qualifies, the method returns before the click
                            // is counted, so subtype 0 records only clicks that had a selection to
                            // resolve.
                            return;
                        }
                        StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.Click, 1);
                        break;
                    }
                case 1:
                    // Subtypes 1 and 2 count the click before the path is resolved, so clicks that
                    // find no path are still recorded.
                    StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ClickFromCatalog, 1);
                    itemPath = GetItemPathFromCatalog();
                    break;
                case 2:
                    StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.ClickFromTOC, 1);
                   
                    itemPath = GetItemPathFromSelection();
                    break;
            }

            // An empty path means no step found an existing location, and Explorer is not opened.
            if (!string.IsNullOrEmpty(itemPath))
            {
                FileExplorerUtilities.Show(itemPath);
            }
        }

        private string GetItemPathFromSelection()
        {
            var selectedObject = SoldeVik.Utils.AL.MxDocumentExtensions.GetSelectedObject<object>((IMxDocument)Document);

            var dataLayer = selectedObject as IDataLayer;
            // A data layer whose data source name cannot be opened yields no path, so layers with
            // broken sources open nothing.
            if ((dataLayer != null) && (NameUtils.OpenSilent(dataLayer.DataSourceName) == null))
            {
                return string.Empty;
            }

            var databaseConnection = DataSourceFactory.Create(selectedObject);
            if (databaseConnection == null)
            {
                return string.Empty;
            }

            // Records the workspace type and DBMS type for statistics before the path is resolved,
            // including when the path later turns out empty.
            ParameterStatistics.WriteWorkspaceStatistics(databaseConnection.Workspace, StatisticsName, StatisticsPropertyType.InputDataType, StatisticsPropertyType.InputDataDBMSType);

            return PathUtilities.GetExistingPath(databaseConnection.DatasetPath);
        }

        private string GetItemPathFromCatalog()
        {
            var catalog = Application as IGxApplication;
            if (catalog == null)
            {
                return string.Empty;
            }

            var selection = (catalog != null) ? catalog.Selection : null;
            if (!(selection is IGxSelection selection2))
            {
                return string.Empty;
            }

            // With nothing selected, the Catalog's current location is used instead.
            var selectedItem = selection2.SelectedObjects.AsEnumerable().FirstOrDefault() ?? selection2.Location;
            var itemCategory = selectedItem.Category;
            if (!string.IsNullOrWhiteSpace(itemCategory))
            {
                // Strips "Geodatabase Items" from the category before storing it as the input data
                // type.
                StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.InputDataType, itemCategory.Replace("Geodatabase Items", string.Empty));
            }

            // Resolution order is the item's own path, then a remote database folder substitution,
            // then the parent's path. The first non-empty result wins.
            var pathFromItem = GetPathFromItem(selectedItem);
            if (!string.IsNullOrEmpty(pathFromItem))
            {
                return pathFromItem;
            }

            pathFromItem = GetPathFromRemoteFolders(selectedItem);
            if (!string.IsNullOrEmpty(pathFromItem))
            {
                return pathFromItem;
            }

            // The last fallback opens the containing item when the selected item itself has no
            // existing path.
            return GetPathFromItem(selectedItem.Parent);
        }

        private string GetPathFromRemoteFolders(IGxObject itemToTest)
        {
            if (itemToTest == null)
            {
                return string.Empty;
            }

            var fullName = itemToTest.FullName;
            // Only items whose full name contains "File System", in any case, get the
            // connection-prefix substitution.
            if (fullName.IndexOf("File System", StringComparison.InvariantCultureIgnoreCase) < 0)
            {
                return string.Empty;
            }

            foreach (var str3 in _remoteDatabaseFolders)
            {
                // Replaces the localized connection prefix with each remote folder in turn. The
                // first candidate for which GetExistingPath returns a non-empty result is used.
                var existingPath = PathUtilities.GetExistingPath(fullName.Replace(_connectionPrefix, str3));
                if (!string.IsNullOrEmpty(existingPath))
                {
                    return existingPath;
                }
            }

            return string.Empty;
        }

        private string GetPathFromItem(IGxObject itemToTest)
        {
            string path;
            if (itemToTest != null)
            {
                var fullName = itemToTest.FullName;
                // The Catalog full name is tried first. An empty result triggers the fallback
                // through the internal name string.
                path = PathUtilities.GetExistingPath(fullName);
                if (string.IsNullOrEmpty(path))
                {
                    try
                    {
                        // Any exception while reading or resolving the internal name is caught
                        // below and gives an empty path, so Catalog items without a usable name do
                        // not abort the command.
                        var str3 = itemToTest.InternalObjectName.NameString;
                        if (string.IsNullOrEmpty(Path.GetExtension(str3)))
                        {
                            // An extensionless name borrows the full name's extension. For
                            // example, a name string C:\data\roads with full name
                            // C:\data\roads.shp becomes C:\data\roads.shp.
                            str3 = str3 + Path.GetExtension(fullName);
                        }

                        if (str3.StartsWith("gdb.FS:"))
                        {
                            str3 = str3.Substring(5);
                        }

                        path = PathUtilities.GetExistingPath(str3);
                    }
                    catch
                    {
                        path = string.Empty;
                    }
                }

                return path;
            }

            return string.Empty;
        }
        #endregion
    }

}
