/*
 * Keeps track of which metadata stylesheet ArcMap should use. It lists the stylesheets on offer,
 * saves the chosen one by name in the per-user registry, and maps that name back to files on disk.
 * Stylesheets are looked for first as descriptor files in a "Default\Stylesheets" folder under the
 * LocalAppDataRoaming directory read from HKLM. Each descriptor is parsed into a product XSLT path
 * and an optional translator. Only when no valid descriptor is found does the code fall back to
 * plain .xsl files in the metadata helper's StylesheetPath, or in "Metadata\Stylesheets". The
 * lazily built singleton looks up the metadata helper extension at construction and in
 * SetApplication, and static helpers pull metadata objects, names and XML from layers, tables and
 * maps.
 */
using MetadataEditor.UI.Xsl;
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Framework;
using Microsoft.Win32;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using System.IO;
using System.Xml;
using System.Windows;
using System.Windows.Threading;

namespace IxdaVan
{
    internal class MetadataStylesheetManager
    {
        #region private constant data members

        private const string CurrentConfigKey = "CurrConfig";
        /// <summary>
        /// Registry value name, under RegKey in HKCU, that holds the selected stylesheet's name.
        /// </summary>
        private const string DefaultStyleSheetKey = "DefaultStylesheet";

        #endregion

        #region private static data members

        /// <summary>
        /// Created on first access to Instance, and never replaced afterwards.
        /// </summary>
        private static MetadataStylesheetManager _this;

        #endregion

        #region private data members

        private IMetadataHelper _metadataHelper;
        private IApplication _application;
        /// <summary>
        /// Backing field of HasMetadataHelper: true only when the last successful LoadExtension
        /// found the helper extension.
        /// </summary>
        private bool _extensionLoaded;

        #endregion

        #region Constructor

        /// <summary>
        /// If ArcGisUtils.Application is null at this point, GetMetadataHelper yields null and the
        /// helper stays unloaded until SetApplication or SelectedStylesheet tries again.
        /// </summary>
        private MetadataStylesheetManager()
        {
            _application = ArcGisUtils.Application;

            LoadExtension(); 
        }

        #endregion

        #region Public static properties

        /// <summary>
        /// Singleton pattern to ensure only one instance of this class.
        /// </summary>
        public static MetadataStylesheetManager Instance
        {
            get { return _this ?? (_this = new MetadataStylesheetManager()); }
        }

        #endregion

        #region Private static properties

        /// <summary>
        /// For major version 9 the key is always the 9.2 Applications\ArcMap path, whatever the
        /// minor version; for version 10.1 it is "Software\ESRI\Desktop10.1\ArcMap"; below 9 it is
        /// null, which every caller treats as "no registry key".
        /// </summary>
        private static string RegKey
        {
            get
            {
                var arcGisVersion = ArcGisUtils.ArcGisVersion;

                if (arcGisVersion.Major == 9)
                {
                    return "Software\\ESRI\\Desktop9.2\\Applications\\ArcMap";
                }
                if (arcGisVersion.Major > 9)
                {
                    return string.Format("Software\\ESRI\\Desktop{0}.{1}\\ArcMap", arcGisVersion.Major, arcGisVersion.Minor);
                }

                return null;
            }
        }

        #endregion

        #region Registry

        /// <summary>
        /// Reads InstallDir from HKCU under RegKey. It returns an empty string when RegKey is null
        /// or the key is missing, and null when the key exists but the value is absent or not a
        /// string.
        /// </summary>
        public static string UserRegistryValue
        {
            get
            {
                var regkey = RegKey;

                if (string.IsNullOrEmpty(regkey)) return string.Empty;

                using (var key = Registry.CurrentUser.OpenSubKey(regkey))
                {
                    if (key != null)
                        return key.GetValue("InstallDir", null) as string;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Key that stores the stylesheet name.
        /// </summary>
        private static string StyleSheet
        {
            // Returns null when there is no RegKey, the key does not exist, or the value is absent
            // or not a string.
            get
            {
                var regkey = RegKey;

                if (string.IsNullOrEmpty(regkey)) return null;

                using (var metadataKey = Registry.CurrentUser.OpenSubKey(regkey))
                {
                    return metadataKey != null ? metadataKey.GetValue(DefaultStyleSheetKey, null) as string : null; 
                }
            }
            set
            {
                var regkey = RegKey;

                if (string.IsNullOrEmpty(regkey)) return;

                // CreateSubKey creates the key if it is missing, so the first save works; with no
                // RegKey the value is silently dropped.
                using (var metadataKey = Registry.CurrentUser.CreateSubKey(regkey, RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (metadataKey != null) metadataKey.SetValue(DefaultStyleSheetKey, value); 
                }
            }
        }

        #endregion

        public bool HasMetadataHelper
        {
            get { return _extensionLoaded; }
            private set { _extensionLoaded = value; }
        }

        /// <summary>
        /// List of stylesheets available
        /// </summary>
        public IList<FileSystemsStylesheet> AvailableStylesheets
        {
            get { return GetAvailableStylesheets(_metadataHelper); }
        }

        /// <summary>
        /// The two sources never mix: backup descriptors win outright, and the helper or ESRI
        /// folder is read only when no descriptor is valid.
        /// </summary>
        public static IList<FileSystemsStylesheet> GetAvailableStylesheets(IMetadataHelper helper = null)
        {
            var styleSheets = new List<FileSystemsStylesheet>(); 

            var backupLocation = GetBackupStyleSheetLocation(); 
            if (Directory.Exists(backupLocation))
            {
                // Descriptors that fail to parse, or whose product XSLT file is missing, come back
                // as null from GetStyleSheet and are skipped.
                var files = Directory.GetFiles(backupLocation, "*" + Constants.Ext_StyleSheet, SearchOption.TopDirectoryOnly);

                var pref = GetLocalAppDataRoamingPath();

                for (var i = 0; i < files.Length; i++)
                {
                    var styleSheet = GetStyleSheet(files[i], pref);

                    if (styleSheet != null)
                    {
                        styleSheets.Add(styleSheet);
                    }
                }
            }

            if (styleSheets.Count > 0)
            {
                // string.Compare here is culture-sensitive and case-sensitive, so names are sorted
                // the way the current culture orders them.
                styleSheets.Sort((x, y) => string.Compare(x.Name, y.Name));

                return styleSheets;
            }

            // The helper is looked up from ArcGisUtils.Application only when the caller passed
            // none.
            if (helper == null) helper = GetMetadataHelper(ArcGisUtils.Application); 

            // GetESRIStylesheetDirectory may return null; Directory.Exists(null) is false, so the
            // result is then an empty list.
            var directory = helper != null ? helper.StylesheetPath : GetESRIStylesheetDirectory();

            if (Directory.Exists(directory))
            {
                var files = Directory.GetFiles(directory, "*.xsl", SearchOption.TopDirectoryOnly);

                for (var i = 0; i < files.Length; i++)
                {
                    var file = files[i];
                    var name = Path.GetFileNameWithoutExtension(file);

                    // The prefix test is case-sensitive, so a file such as "FGDC_ESRI_to_ISO.xsl"
                    // is left out, but a lower-case variant would be kept.
                    if (!name.StartsWith("FGDC_ESRI_to_")) // filter out the translators
                    {
                        var styleSheet = new FileSystemsStylesheet
                        {
                            Name = name, 
                            Path = file
                        };
                        styleSheets.Add(styleSheet);
                    }
                }
            }

            styleSheets.Sort((x, y) => string.Compare(x.Name, y.Name));
            
            return styleSheets; 
        }

        /// <summary>
        /// Resolves the stored name in the same order as the list: first a backup descriptor, then
        /// a file in the helper or ESRI directory. It returns null when no name is stored or
        /// nothing matches.
        /// </summary>
        public FileSystemsStylesheet SelectedStylesheet
        {
            get
            {
                var name = StyleSheet;

                if (!string.IsNullOrEmpty(name))
                {
                    var backupLocation = GetBackupStyleSheetLocation();
                    if (Directory.Exists(backupLocation))
                    {
                        // The name is used as a search pattern after its extension is swapped for
                        // Constants.Ext_StyleSheet, and only the first match is read.
                        var files = Directory.GetFiles(backupLocation, Path.ChangeExtension(name, Constants.Ext_StyleSheet), SearchOption.TopDirectoryOnly);
                        
                        if (files != null && files.Length > 0)
                        {
                            var pref = GetLocalAppDataRoamingPath(); 

                            var styleSheet = GetStyleSheet(files[0], pref);

                            if (styleSheet != null)
                            {
                                return styleSheet;
                            }
                        }
                    }

                    // Retries the extension lookup lazily, for when no helper was found at
                    // construction.
                    if (_metadataHelper == null) LoadExtension(); 

                    var directory = _metadataHelper != null ? _metadataHelper.StylesheetPath : GetESRIStylesheetDirectory();

                    if (Directory.Exists(directory))
                    {
                        var path = Path.Combine(directory, Path.ChangeExtension(name, Constants.Ext_StyleSheet));

                        if (File.Exists(path))
                        {
                            return new FileSystemsStylesheet
                            {
                                Name = name,
                                Path = path
                            };
                        }
                    }
                }

                return null; 
            }

            set
            {
                // Only the Name is stored; Path and Translator are rebuilt from disk on the next
                // read. A null value is ignored, so the selection cannot be cleared through this
                // setter.
                if (value != null) StyleSheet = value.Name;
            }
        }

        /// <summary>
        /// Sets up the instance of this class for the specified ArcGis application object.
        /// </summary>
        /// <param name="o">the ArcGIS application object</param>
        public void SetApplication(object o)
        {
            // Once a helper has been loaded, later calls change nothing. A non-IApplication
            // argument sets _application to null and loads nothing.
            if (!_extensionLoaded)
            {
                _application = o as IApplication;

                if (_application != null)
                    LoadExtension();
            }
        }

        #region Private method members

        /// <summary>
        /// If the lookup throws, the error is logged and _metadataHelper and _extensionLoaded keep
        /// their previous values.
        /// </summary>
        private void LoadExtension()
        {
            try
            {
                _metadataHelper = GetMetadataHelper(_application);
                _extensionLoaded = _metadataHelper != null;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Problem loading extension");
            }
        }

        /// <summary>
        /// Get the metadata helper from the ArcMap application.
        /// </summary>
        /// <param name="app">the ArcMap application</param>
        /// <returns>The metadata helper object or null</returns>
        private static IMetadataHelper GetMetadataHelper(IApplication app)
        {
            if (app == null) return null;

            // The as-cast gives null when the extension is missing or does not implement
            // IMetadataHelper.
            return app.FindExtensionByName("esriDE.MetadataHelper") as IMetadataHelper;
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Tries, in order: reject a layer that fails LayerChecker; take the data source name of an
        /// IDataLayer; take the feature class of an IFeatureLayer; for a map, open the last
        /// template as a GxMap. Any exception is logged and null is returned.
        /// </summary>
        public static IMetadata GetLayerMetadata(object item)
        {
            try
            {
                var layer = item as ILayer;

                if (layer != null && !LayerChecker.IsLayerValid(layer, true))
                {
                    return null;
                }

                var dataLayer = item as IDataLayer;

                if (dataLayer != null)
                {
                    return dataLayer.DataSourceName as IMetadata;
                }

                var fLayer = item as IFeatureLayer;

                if (fLayer != null)
                {
                    return fLayer.FeatureClass as IMetadata;
                }

                // The map branch needs the singleton's helper to be loaded, and it uses the
                // application's template list rather than the map object itself.
                if (item is IMap && Instance.HasMetadataHelper)
                {
                    var map = Instance._application.Templates;

                    // The last template path is taken: with three templates, map[2] becomes the
                    // GxMap's path.
                    if (map.Count > 0)
                    {
                        var mapDocument = new GxMapClass();
                        ((IGxFile)mapDocument).Path = map[map.Count - 1];

                        return mapDocument as IMetadata;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Problem getting metadata");
            }

            return null;
        }

        /// <summary>
        /// Returns the name of a layer, standalone table or map, and an empty string for anything
        /// else, including null.
        /// </summary>
        public static string GetLayerName(object item)
        {
            var layer = item as ILayer;

            if (layer != null)
            {
                return layer.Name;
            }

            var table = item as IStandaloneTable;

            if (table != null)
            {
                return table.Name;
            }


            var map = item as IMap;

            if (map != null)
            {
                return map.Name;
            }

            return string.Empty;
        }

        public static string GetMetadataXml(IMetadata metadata)
        {
            if (metadata == null)
            {
                return string.Empty;
            }

            // An empty path asks GetXml for the whole property set; the cast throws if the
            // metadata does not implement IXmlPropertySet2.
            return ((IXmlPropertySet2)metadata.Metadata).GetXml(String.Empty);
        }
        
        #endregion

        /// <summary>
        /// Get the location where we can find all the backup stylesheets. 
        /// </summary>
        /// <returns>A directory path if the directory exist.</returns>
        private static string GetBackupStyleSheetLocation()
        {
            // Returns "<LocalAppDataRoaming>\Default\Stylesheets" only if that folder exists, and
            // null otherwise.
            var installDirectory = GetLocalAppDataRoamingPath();

            if (!string.IsNullOrEmpty(installDirectory))
            {
                var path = Path.Combine(installDirectory, Path.Combine("Default", "Stylesheets"));

                if (Directory.Exists(path)) return path; 
            }

            return null; 
        }

        /// <summary>
        /// Same as GetBackupStyleSheetLocation, but for the "Metadata\Stylesheets" folder under
        /// LocalAppDataRoaming.
        /// </summary>
        private static string GetESRIStylesheetDirectory()
        {
            var installDirectory = GetLocalAppDataRoamingPath();

            if (!string.IsNullOrEmpty(installDirectory))
            {
                var built = Path.Combine(installDirectory, Path.Combine("Metadata", "Stylesheets"));
                if (Directory.Exists(built)) return built;
            }

            return null; 
        }

        /// <summary>
        /// Parses one descriptor. transform/xmlSource, taken relative to currentPreference, names a
        /// rule file whose metadataEditingRule name attribute, joined to that file's folder, gives
        /// Translator. For example, "Rules\edit.xml" with name "edit.xsl" gives
        /// "&lt;pref&gt;\Rules\edit.xsl". productXslt/path is required: without an existing file
        /// the result is null.
        /// </summary>
        private static FileSystemsStylesheet GetStyleSheet(string styleSheet, string currentPreference)
        {
            try
            {
                var doc = CreateDocument(styleSheet);
                var nav = doc.CreateNavigator();

                if (nav.HasChildren)
                {
                    string translator = null;

                    try
                    {
                        var xmlSource = GetNodeValue(nav, "/esriMetaXSLT/transform/xmlSource");

                        if (!string.IsNullOrEmpty(xmlSource))
                        {
                            // Path.Combine returns the second argument unchanged when it is
                            // rooted, so absolute paths in the descriptor are kept as they are.
                            xmlSource = Path.Combine(currentPreference, xmlSource);

                            if (File.Exists(xmlSource))
                            {
                                var doc2 = CreateDocument(xmlSource);
                                var nav2 = doc2.CreateNavigator();

                                var node = nav2.SelectSingleNode("/metadataEditingRule");
                                if (node != null && node.HasAttributes)
                                {
                                    var html = node.GetAttribute("name", String.Empty);
                                    if (!string.IsNullOrEmpty(html))
                                    {
                                        // The translator file's existence is not checked here.
                                        translator = Path.Combine(Path.GetDirectoryName(xmlSource), html);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, "Problem finding stylesheet");
                        // A translator failure is logged, and the stylesheet is still returned
                        // without a translator.
                        translator = null; 
                    }

                    string source = null; 

                    try
                    {
                        var path = GetNodeValue(nav, @"/esriMetaXSLT/productXslt/path");

                        if (!string.IsNullOrEmpty(path))
                        {
                            source = Path.Combine(currentPreference, path); 
                        }
                    }
                    catch(Exception ex)
                    {
                        Logger.Error(ex,"Problem  getting path to stylesheet");
                    }

                    // File.Exists(null) is false, so a missing or unreadable productXslt path
                    // makes the method return null.
                    if (File.Exists(source))
                    {
                        return new FileSystemsStylesheet
                               {
                                   Path = source,
                                   Translator = translator,
                                   Name = Path.GetFileNameWithoutExtension(styleSheet)
                               };
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            return null; 
        }

        /// <summary>
        /// DTDs are ignored and no resolver is set, so no external files are fetched. XPathDocument
        /// loads the whole file into memory, which is why the reader can be disposed before
        /// returning.
        /// </summary>
        private static XPathDocument CreateDocument(string path)
        {
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };

            using (var reader = XmlReader.Create(path, settings))
            {
                return new XPathDocument(reader);
            }
        }

        /// <summary>
        /// Returns the string value of the first node matching xpath, or null when nothing matches.
        /// </summary>
        private static string GetNodeValue(XPathNavigator nav, string xpath)
        {
            var nodeIterator = nav.Select(xpath);

            if (nodeIterator != null && nodeIterator.MoveNext())
            {
                return nodeIterator.Current.Value;
            }

            return null; 
        }

        /// <summary>
        /// Reads LocalAppDataRoaming from HKLM. Version 9.x maps to "Desktop9.2", and any other
        /// version such as 10.2 to "Desktop10.2". Unlike RegKey there is no ArcMap suffix and no
        /// null case for versions below 9; the key is disposed in the finally block.
        /// </summary>
        private static string GetLocalAppDataRoamingPath()
        {
            var version = ArcGisUtils.ArcGisVersion;
            var sub = version.Major == 9 ? "Software\\ESRI\\Desktop9.2" : string.Format("Software\\ESRI\\Desktop{0}.{1}", version.Major, version.Minor);

            var key = Registry.LocalMachine.OpenSubKey(sub);

            try
            {
                if (key != null)
                {
                    return key.GetValue("LocalAppDataRoaming", null) as string;
                }
            }
            finally
            {
                if (key != null) key.Dispose();
            }

            return null; 
        }
    }
}
