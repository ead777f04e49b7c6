/*
 * Lets the user pick a raster dataset in a catalog open dialog, and saves a copy of a raster value
 * to a location chosen in a catalog save dialog. SelectRasterDataset limits the dialog to raster
 * datasets and wraps the first selected one. SaveRasterCopy turns the chosen location into a
 * workspace and fits the format name and file extension to that workspace. It then passes the
 * source to Rasters.Save and releases the COM dataset that comes back.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.IdentifyPro;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace IxdaVan
{
    #region Namespaces
    using System.Linq;
    #endregion

    internal static class RasterDialogs
    {
        /// <summary>
        /// Returns null when the dialog is cancelled, returns no objects, or the first selected
        /// item is not a dataset backed by an IRasterDataset; any other selected items are ignored.
        /// </summary>
        public static IXtRasterDataset SelectRasterDataset(IWin32Window owner)
        {
            var dialog = new GxDialogProvider(XtSingleton<XtBehaviorTool>.Instance.ShowSmartAddDataDialog)
            {
                Title = IdentifyProResources.LocalizedText55,
                ButtonText = IdentifyProResources.LocalizedText54
            };
            dialog.Filters.RemoveAllFilters();
            dialog.Filters.AddFilter(new GxFilterRasterDatasetsClass(), true);

            IEnumGxObject gxObjects;
            if (!dialog.ShowOpenDialog(owner, out _, out gxObjects) || gxObjects == null)
            {
                return null;
            }

            if (gxObjects.AsEnumerable().FirstOrDefault() is IGxDataset gxDataset && gxDataset.Dataset is IRasterDataset rasterDataset)
            {
                return XtAoFactory.Instance.ConstructXtRasterDataset(rasterDataset);
            }
            return null;
        }

        public static bool SaveRasterCopy(IWin32Window owner, XtRasterValue sourceRasterValue)
        {
            var saveDialogEx = new GxDialogProvider(XtSingleton<XtBehaviorTool>.Instance.ShowSmartAddDataDialog){ Title = IdentifyProResources.LocalizedText57, ButtonText = IdentifyProResources.LocalizedText56 };
            saveDialogEx.Filters.RemoveAllFilters();

            foreach (var filter in Rasters.GxFilters)
            {
                // Adds every filter from Rasters.GxFilters and makes the default the one whose
                // name matches the IMAGINE format name, ignoring case.
                saveDialogEx.Filters.AddFilter(filter, string.Equals(filter.Name, Rasters.IMAGINEImagesFilter.RawFormat.Name, StringComparison.InvariantCultureIgnoreCase));
            }

            var selectAs = new GxWorkspaceOpener { Owner = owner, SearchChildren = false };

            var result = saveDialogEx.ShowSaveDialog(owner, selectAs, @"");
            // Cancelling the dialog counts as success, so the caller gets true and no save is
            // attempted.
            if (result == false)
            {
                return true;
            }

            var path = selectAs.Name;
            var rasterFilter = saveDialogEx.SelectedFilter;
            var rasterFormatName = rasterFilter.Name;
            var replaceExistingRaster = selectAs.ReplacingObject;
            var savePath = selectAs.FinalLocation;
            IWorkspace workspace = null;

            var failed = false;
            try
            {
                // A geodatabase target uses its own workspace, and a geodatabase raster format
                // name is replaced by an empty string before it reaches Rasters.Save.
                if (savePath is IGxDatabase database)
                {
                    workspace = database.Workspace;
                    if (Rasters.IsGdbRasterFormat(rasterFormatName))
                    {
                        rasterFormatName = string.Empty;
                    }
                }
                else
                {
                    string sourceWorkspacePath = null;

                    if (savePath is IGxFile gxFile)
                    {
                        sourceWorkspacePath = gxFile.Path;
                    }
                    else if (savePath is IGxRemoteDatabaseFolder rdf)
                    {
                        sourceWorkspacePath = rdf.Path;
                    }

                    workspace = (IWorkspace)Rasters.OpenFileWorkspace(sourceWorkspacePath);
                }

                // Only file-system workspaces get the filter's extension added to the name;
                // geodatabase names stay as typed.
                if (workspace.Type == esriWorkspaceType.esriFileSystemWorkspace)
                {
                    path = ChangeExt(path, ((IRasterFormatFilter)rasterFilter).Extension);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                failed = true;
            }

            if (failed)
            {
                return false;
            }

            IDataset savedRaster = null;
            try
            {
                savedRaster = Rasters.Save(sourceRasterValue.SaveAsSource, path, workspace, rasterFormatName, replaceExistingRaster);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                Logger.Error(e);
                failed = true;
            }
            finally
            {
                // The saved dataset is never returned, so its COM reference is released here
                // whether or not the save finished.
                if (savedRaster != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(savedRaster);
                }
            }
            return !failed;
        }

        /// <summary>
        /// Returns path unchanged when ext is null or empty, or when ext equals the current
        /// extension ignoring case. A path with no extension gets one from Path.ChangeExtension:
        /// "a" with "img" gives "a.img". In other cases ext is appended after the existing
        /// extension: "a.tif" with ".img" gives "a.tif.img", while "a.IMG" with ".img" stays
        /// "a.IMG".
        /// </summary>
        private static string ChangeExt(string path, string ext)
        {
            if (string.IsNullOrEmpty(ext))
            {
                return path;
            }

            bool hadExtension = Path.HasExtension(path);
            if (!hadExtension)
            {
                return Path.ChangeExtension(path, ext);
            }

            var existing = Path.GetExtension(path);
            if (string.Equals(existing, ext, StringComparison.OrdinalIgnoreCase))
            {
                return path;
            }

            var deleteExisting = path.EndsWith(@".", StringComparison.OrdinalIgnoreCase);

            if (ext.StartsWith(@".", StringComparison.OrdinalIgnoreCase))
            {
                path += deleteExisting ? ext.Substring(1, ext.Length - 1) : ext;
            }
            else
            {
                var separator = deleteExisting ? string.Empty : @".";
                path = path + separator + ext;
            }

            return path;
        }
    }
}
