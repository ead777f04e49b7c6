using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    /// <summary>
    /// Locates workspace and dataset catalog items by their paths.
    /// </summary>
    public sealed class WorkspaceLocator
    {
        public const string GdbExtension = ".gdb";//at the end of the string
        public const string MdbExtension = ".mdb";//at the end of the string
        public const string ShpExtension = ".shp";//at the end of the string
        public const string DbfExtension = ".dbf";//at the end of the string
        public const string SdcExtension = ".sdc";//at the end of the string
        public const string DxfExtension = ".dxf";//at the end of the string
        public const string SdeExtension = ".sde";//at the end of the string
        public const string DwgExtension = ".dwg";//at the end of the string
        public const string PngExtension = ".png";//at the end of the string
        public const string JpgExtension = ".jpg";//at the end of the string
        public const string JpegExtension = ".jpeg";//at the end of the string
        public const string TifExtension = ".tif";//at the end of the string
        public const string TiffExtension = ".tiff";//at the end of the string
        public const string TxtExtension = ".txt";//at the end of the string
        public const string CsvExtension = ".csv";//at the end of the string
        public const string LasExtension = ".las";//at the end of the string
        public const string ZlasExtension = ".zlas";//at the end of the string
        public const string LasdExtension = ".lasd";//at the end of the string
        public const string XlsExtension = ".xls";//at the end of the string
        public const string XlsxExtension = ".xlsx";//at the end of the string
        public static readonly string UncPrefix = new string(Path.DirectorySeparatorChar, 2);

        private IGxCatalog catalog;

        private Dictionary<string, Tuple<int, object>> cache = new Dictionary<string, Tuple<int, object>>();

        /// <summary>
        /// Create a locator for the given arcgis catalog.
        /// </summary>
        /// <param name="catalog">the catalog in which to look for items</param>
        public WorkspaceLocator(IGxCatalog catalog)
        {
            if (null == catalog)
                throw new ArgumentNullException(StringLookup.Decrypt("", 60001));

            this.catalog = catalog;
        }

        /// <summary>
        /// Get the workspace object found at '<paramref name="location"/>'.
        /// </summary>
        /// <param name="location">the path at which the workspace catalog item should be found</param>
        /// <returns>the workspace catalog item found at the specified path</returns>
        public IWorkspaceName FindWorkspaceName(string location)
        {
            IWorkspaceName name = FindItem<IWorkspaceName>(location, name0 => true);
            if (null != name)
                return name;

            if (!location.EndsWith(StringLookup.Decrypt("", 62515), StringComparison.OrdinalIgnoreCase))
                location += StringLookup.Decrypt("", 62515);
            else
                location = location.Substring(0, location.LastIndexOf(StringLookup.Decrypt("", 62515), StringComparison.OrdinalIgnoreCase));

            name = FindItem<IWorkspaceName>(location, name0 => true);
            if (null != name)
                return name;

            if (!location.EndsWith(StringLookup.Decrypt("", 61842), StringComparison.OrdinalIgnoreCase))
                location += StringLookup.Decrypt("", 61842);
            else
                location = location.Substring(0, location.LastIndexOf(StringLookup.Decrypt("", 61842), StringComparison.OrdinalIgnoreCase));

            name = FindItem<IWorkspaceName>(location, name0 => true);
            if (null != name)
                return name;

            return null;//this means the given path does not point to the items parent container
        }

        /// <summary>
        /// Get the specified dataset object type found at '<paramref name="location"/>'.
        /// </summary>
        /// <param name="location">the path at which the dataset catalog item should be found</param>
        /// <param name="type">the dataset type to find at the specified path</param>
        /// <returns>the dataset catalog item found at the specified path</returns>
        public IDatasetName FindDatasetName(string location, esriDatasetType type)
        {
            esriDatasetType filter = type;
            IDatasetName name;
            switch (filter)
            {
                case esriDatasetType.esriDTRasterDataset:
                    name = FindItem<IRasterDatasetName>(location, null) as IDatasetName;
                    break;
                case esriDatasetType.esriDTRasterCatalog:
                    name = FindItem<IRasterCatalogName>(location, null) as IDatasetName;
                    break;
                case esriDatasetType.esriDTMosaicDataset:
                    name = FindItem<IMosaicDatasetName>(location, null) as IDatasetName;
                    break;
                default:
                    name = FindItem<IDatasetName>(location, name0 => name0.Type == filter);
                    break;
            }
            if (null != name)
                return name;

            if (filter == esriDatasetType.esriDTFeatureClass)
            {
                if (!location.EndsWith(StringLookup.Decrypt("", 60434), StringComparison.OrdinalIgnoreCase))
                    location += StringLookup.Decrypt("", 60434);
                else
                    location = location.Substring(0, location.LastIndexOf(StringLookup.Decrypt("", 60434), StringComparison.OrdinalIgnoreCase));
                return FindItem<IDatasetName>(location, name0 => name0.Type == filter);
            }

            if (filter == esriDatasetType.esriDTTable)
            {
                if (!location.EndsWith(StringLookup.Decrypt("", 63529), StringComparison.OrdinalIgnoreCase))
                    location += StringLookup.Decrypt("", 63529);
                else
                    location = location.Substring(0, location.LastIndexOf(StringLookup.Decrypt("", 63529), StringComparison.OrdinalIgnoreCase));
                return FindItem<IDatasetName>(location, name0 => name0.Type == filter);
            }
            return null;
        }

        /// <summary>
        /// Get the dataset object found at '<paramref name="location"/>' without resolving the catalog location.
        /// </summary>
        /// <param name="location">the path at which the dataset catalog item should be found</param>
        /// <returns>the dataset catalog item found at the specified path</returns>
        public IDatasetName FindDatasetUnfiltered(string location)
        {
            return FindItem<IDatasetName>(location, null, false);
        }

        /// <summary>
        /// Get the catalog item found at '<paramref name="location"/>'.
        /// </summary>
        /// <typeparam name="T0">the <see cref="Type"/> of item that should be at the specified path</typeparam>
        /// <param name="location">the path at which the catalog item should be found</param>
        /// <param name="filter">filters results to only return '<typeparamref name="T0"/>' objects with names that meet specified condition</param>
        /// <param name="resolve">indicates whether the catalog location is set to the path root first</param>
        /// <returns>the catalog item found at the specified path</returns>
        private T0 FindItem<T0>(string location, Func<T0, bool> filter = null, bool resolve = true) where T0 : class
        {
            if (resolve)
            {
                string path = Path.GetPathRoot(location);

                if (path.StartsWith(UncPrefix + Environment.MachineName, StringComparison.OrdinalIgnoreCase))//local-machine server path
                {
                    string fixpath = ResolveMachineSharePath(path);
                    if (0 != string.Compare(path, fixpath, StringComparison.OrdinalIgnoreCase))//case insensitive
                    {
                        location = location.Replace(path, fixpath);
                        path = fixpath;
                    }
                }

                try
                {
                    catalog.Location = path;
                }
                catch { }//just ignore
            }

            object obj = GetCatalogObject(location);

            IGxObject item = obj as IGxObject;//check if it's an item
            if (null != item)
                return ResolveItem(item, filter);

            IEnumGxObject items = obj as IEnumGxObject;//check if it's a list of items
            if (null != items)
                return items.AsEnumerable().Select(name => ResolveItem(name, filter)).FirstOrDefault(name0 => null != name0);

            return null;
        }

        /// <summary>
        /// Either get the existing cataloged item at the specified path or create and add a new one to the data-tree
        /// </summary>
        /// <param name="location">the path to get/set</param>
        /// <returns>the existing item or a newly created one</returns>
        private object GetCatalogObject(string location)
        {
            int count;//count of found items at 'location'
            return WorkspaceHelper.ResolveCachedCatalogObject(cache, catalog, location, out count);
        }

        /// <summary>
        /// Get the name object of a catalog item and filter if applicable.
        /// </summary>
        /// <typeparam name="T0">the <see cref="Type"/> of item that should be at the specified path</typeparam>
        /// <param name="item">the catalog item being filtered</param>
        /// <param name="filter">filters results to only return '<typeparamref name="T0"/>' objects with names that meet specified condition</param>
        /// <returns>the item if found; otherwise, '<c><see langword="null"/></c>'</returns>
        private static T0 ResolveItem<T0>(IGxObject item, Func<T0, bool> filter) where T0 : class
        {
            if (null == item)
                return null;

            T0 name = item.InternalObjectName as T0;
            if (null != name && (null == filter || filter(name)))
                return name;

            return WorkspaceHelper.FindContainedWorkspace(item, null) as T0;
        }

        /// <summary>
        /// Get the correct path to use for the machine server.
        /// </summary>
        /// <param name="path">the original/incorrect path</param>
        /// <returns>the correct machine server path</returns>
        private static string ResolveMachineSharePath(string path)
        {
            try
            {
                path = path.Replace(WorkspaceLocator.UncPrefix, string.Empty);//remove 'unc' start escape sequence

                string[] parts = path.Split(new char[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
                if (2 > parts.Length)
                    return path;//return 'unc' path, without the 'unc' prefix

                string location = string.Empty;
                ManagementScope scope = new ManagementScope(WorkspaceLocator.UncPrefix + parts[0] + StringLookup.Decrypt("", 60118));
                SelectQuery query = new SelectQuery(StringLookup.Decrypt("", 60807) + parts[1].Replace("'", "\\'") + StringLookup.Decrypt("", 58668));
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
                    foreach (ManagementObject share in searcher.Get())
                        location = share[StringLookup.Decrypt("", 58041)].ToString();

                string separator;
                if (2 < parts.Length)//'\\machinename\foldername\?'
                {
                    separator = Path.DirectorySeparatorChar.ToString();//'\'
                    for (int i = 2; i < parts.Length; i++)//'\\machinename\foldername[\?]'
                    {
                        location = location.EndsWith(separator) ? location + parts[i] : location + separator + parts[i];
                    }
                }
                return location;
            }
            catch (Exception)
            {
                return path;
            }
        }
    }
}
