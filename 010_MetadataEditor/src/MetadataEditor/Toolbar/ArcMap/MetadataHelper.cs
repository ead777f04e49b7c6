/*
 * Wraps ArcMap's metadata extension in one lazily created shared instance. It offers stylesheet
 * discovery, the user's chosen default stylesheet, and helpers that pull metadata, names and XML
 * from map items. Stylesheet folders come from the extension when it was found, otherwise from a
 * folder built from the ArcGIS install directory in the local-machine registry. The default
 * stylesheet's name is kept per user under a registry key whose path depends on the ArcGIS
 * version. GetMetadata reads the shared instance's application templates for maps, so maps resolve
 * only after that instance has initialized.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
	
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using Microsoft.Win32;
using SoldeVik.Utils.AL;
using MetadataEditor.UI.Xsl;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Logging;

namespace MetadataEditor.Toolbar.ArcMap
{
	public class MetadataHelper
	{
		#region Constants and Fields
		/// <summary>
		/// Name of the value, under the per-user key from RegistryPath, that holds the default
		/// stylesheet's name.
		/// </summary>
		const string CURR_CONFIG = "CurrConfig";

		/// <summary>
		/// Singleton instance of <see cref="MetadataHelper"/>
		/// </summary>
		static MetadataHelper mInstance;

        /// <summary>
        /// An instance of ArcGIS's IMetadataHelper
        /// </summary>
		IMetadataHelper mMetadataHelper;

		IApplication mApplication;

		/// <summary>
		/// Becomes true once the extension lookup runs without an exception, even if the lookup
		/// found nothing; Init returns early afterwards, so later hooks are ignored.
		/// </summary>
		bool mInitialized;

		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Takes the application from ArcGisUtils so the helper can work before Init; if that is
		/// null, the lookup waits until Init supplies a hook.
		/// </summary>
		private MetadataHelper()
		{
            mApplication = ArcGisUtils.Application;
            InitMetadataHelper();
		}
		#endregion

		#region Factory Methods & Disposal
		public static MetadataHelper Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = new MetadataHelper();
				}
				return mInstance;
			}
		}

		#endregion

		#region Public methods & Properties

		/// <summary>
		/// ArcGIS 9 and 10.1 use the plain SOFTWARE path and 10.0 uses Wow6432Node; any other
		/// version gives null, which both accessors of RegistryValue treat as having no storage.
		/// </summary>
		static string RegistryPath
		{
			get
			{
				long major = 0, minor = 0;
				ArcGisUtils.GetArcGisVersion(ref major, ref minor);
				switch (major)
				{
					case 9:
						return @"SOFTWARE\" + "ESRI" + @"\" + "MetadataConfigurator"; 

					case 10:
						if (minor == 0)
							return @"SOFTWARE\Wow6432Node\" + "ESRI" + @"\" +
								"MetadataConfigurator";
						else if (minor == 1)
							return @"SOFTWARE\" + "ESRI" + @"\" +
								"MetadataConfigurator";
						// Reached for 10.x releases other than 10.0 and 10.1, such as 10.2, which
						// fall through to null.
						break;
				}
				return null;
			}
		}

        static string RegistryValue
		{
			get
			{
				string registryPath = RegistryPath;
				if (!String.IsNullOrEmpty(registryPath)) {
					// OpenSubKey returns null when the key does not exist yet, so a first run
					// reads null instead of throwing.
					using (RegistryKey extensionsKey = 
                        Registry.CurrentUser.OpenSubKey(registryPath)) {
                        if (extensionsKey != null) {
                            return (extensionsKey.GetValue(CURR_CONFIG, null) as string);
                        }
                    }
                }
				return null;
			}
            set
            {
                string registryPath = RegistryPath;
                if (String.IsNullOrEmpty(registryPath))
                {
                    return;
                }
                // CreateSubKey opens the key or creates it when missing, so the first save also
                // creates the key.
                using (RegistryKey extensionsKey =
                    Registry.CurrentUser.CreateSubKey(registryPath,
                    RegistryKeyPermissionCheck.ReadWriteSubTree)) {
                    if (extensionsKey != null) {
                        extensionsKey.SetValue(CURR_CONFIG, value);
                    }
                }
            }
        }

		/// <summary>
		/// Gets whether or not the class has been initialized
		/// </summary>
		public bool Initialized
		{
			get { return mInitialized; }
			private set { mInitialized = value; }
		}


		/// <summary>
		/// Lists each top-level .xsl file, skipping names that start with an underscore; for
		/// example a folder holding FGDC.xsl and _base.xsl yields one item named FGDC. An
		/// unresolved or missing folder gives an empty list.
		/// </summary>
		public IList<FileSystemsStylesheet> Stylesheets
		{
			get
			{
				List<FileSystemsStylesheet> items = new List<FileSystemsStylesheet>();
				if (mMetadataHelper == null)
				{
					InitMetadataHelper();
				}
				// The extension's path wins; the fallback may be null, and Directory.Exists(null)
				// is false.
				string stylesheetPath = mMetadataHelper != null ? 
					mMetadataHelper.StylesheetPath : GetMetadataHelperPath2();
				if (Directory.Exists(stylesheetPath))
				{
					foreach (string file in Directory.GetFiles(
						stylesheetPath, @"*.xsl", 
							System.IO.SearchOption.TopDirectoryOnly))
					{
						string name = Path.GetFileNameWithoutExtension(file);
						if (name.StartsWith("_")) // check for ignore files
						{
							continue;
						}
						items.Add(new FileSystemsStylesheet
							{
								Name = name,
								Path = file
							});
					}
				}
				return items;
			}
		}

		/// <summary>
		/// The getter rebuilds the stylesheet from the stored name, so FGDC becomes FGDC.xsl in the
		/// stylesheet folder, returned only if that file exists. The setter stores just the Name
		/// and ignores null, so it cannot clear the choice.
		/// </summary>
		public FileSystemsStylesheet DefaultStylesheet
		{
			get
			{
				string stylesheet = RegistryValue;
				if (string.IsNullOrEmpty(stylesheet))
				{
					return null;
				}
				if (mMetadataHelper == null)
				{
					InitMetadataHelper();
				}
				string stylesheetPath = mMetadataHelper != null ? 
					mMetadataHelper.StylesheetPath : GetMetadataHelperPath2();
				if (Directory.Exists(stylesheetPath))
				{
					// ChangeExtension replaces any extension the stored name has, so FGDC.xml
					// still resolves to FGDC.xsl.
					string file = Path.Combine(stylesheetPath, Path.ChangeExtension(
						stylesheet, @"xsl"));
					if (File.Exists(file))
					{
						return new FileSystemsStylesheet
						{
							Name = stylesheet,
							Path = file
						};

					}
				}
				return null;
			}
			set 
			{
				if (value != null)
				{
					RegistryValue = value.Name;
				}
			}
		}

		/// <summary>
		/// A hook that is not an IApplication sets the stored application to null and returns
		/// before any lookup.
		/// </summary>
		public void Init(object hook)
		{
			if (Initialized)
			{
				return;
			}

			mApplication = hook as IApplication;
			if (mApplication == null)
			{
				return;
			}

			InitMetadataHelper();
		}

		private void InitMetadataHelper()
		{
			if (mApplication == null)
			{
				return;
			}
			try
			{
				// An extension that does not implement IMetadataHelper gives null here, and
				// Initialized still becomes true, so callers recheck the field.
				mMetadataHelper = mApplication.FindExtensionByName(
					"ESRI Object Metadata") as IMetadataHelper;
				Initialized = true;
			} 
			catch (Exception ex)
			{
                Logger.Error(ex, Resources.ErrorMessages.FailedToInitMetadataHelper);
			}
		}

		/// <summary>
		/// Invalid layers return null first. Data layers go through their data source name before
		/// the feature-layer check, so an item that is both resolves by data source. Maps wrap the
		/// last template path in a GxMap. Exceptions are logged and null is returned.
		/// </summary>
		public static IMetadata GetMetadata(object item)
		{
			try
			{
                ESRI.ArcGIS.Carto.ILayer layer = item as ESRI.ArcGIS.Carto.ILayer;
                if (layer != null && layer.Valid == false)
				{
					return null;
				}
				if (item as IDataLayer != null)
				{
					return (item as IDataLayer).DataSourceName as IMetadata;
				}
				if (item as IFeatureLayer != null)
				{
					return (item as IFeatureLayer).FeatureClass as IMetadata;
				}
				if (item as IMap != null)
				{
                    if (MetadataHelper.Instance.Initialized == true)
                    {
                        if (MetadataHelper.Instance.mApplication.Templates.Count > 0)
                        {
                            // The count check keeps the last-index access inside a non-empty
                            // template list.
                            IGxMap map = new GxMapClass();
                            ((IGxFile)map).Path = MetadataHelper.Instance.mApplication.Templates[
                                MetadataHelper.Instance.mApplication.Templates.Count - 1];                            
                            return map as IMetadata;
                        }
                    }          
				}
			}
            catch (Exception ex)
            {
                Logger.Error(ex, Resources.ErrorMessages.FailedToGetMetadata);
			}
			return null;
		}

		/// <summary>
		/// Checks layers, then standalone tables, then maps; anything else, including null, gives
		/// an empty string.
		/// </summary>
		public static string GetName(object item)
		{
			if (item as ESRI.ArcGIS.Carto.ILayer != null)
			{
                return (item as ESRI.ArcGIS.Carto.ILayer).Name;
			}
			if (item as IStandaloneTable != null)
			{
				return (item as IStandaloneTable).Name;
			}
            if (item as IMap != null)
            {
                return (item as IMap).Name;
            }
			return string.Empty;
		}

		/// <summary>
		/// Null metadata gives an empty string instead of reaching the cast.
		/// </summary>
		public static string GetXmlMetadata(IMetadata metadata)
		{
			if (metadata != null)
			{
				return ((IXmlPropertySet2)metadata.Metadata).GetXml(string.Empty);
			}
			return string.Empty;
		}

        #endregion
    
        /// <summary>
        /// Builds InstallDir\ESRI\Desktop10.1\metadata\stylesheet whatever the detected version is;
        /// returns null when the install directory is unknown or the folder is absent.
        /// </summary>
        private static string GetMetadataHelperPath2()
        {
            string folder = GetRegistryValue();
            if (!string.IsNullOrEmpty(folder))
            {
                string path = Path.Combine(folder, Path.Combine(
                    @"ESRI\Desktop10.1\metadata", @"stylesheet"));
                if (Directory.Exists(path))
                {
                    return path;
                }
            }
            return null;
        }

		/// <summary>
		/// Picks the local-machine key by version as RegistryPath does, but under the ArcGIS Common
		/// or ArcGIS key names, and reads InstallDir from it.
		/// </summary>
		private static string GetRegistryValue()
		{
			long major = 0, minor = 0;
			ArcGisUtils.GetArcGisVersion(ref major, ref minor);
			string subKey = null;
			switch (major)
			{
				case 9:
					subKey = 
						@"SOFTWARE\" + "ESRI" + @"\" + "ArcGIS Common";
					break;

				case 10:
					if (minor == 0)
						subKey = @"SOFTWARE\Wow6432Node\" + 
							"ESRI" + @"\" + "ArcGIS";
					else if (minor == 1)
						subKey = 
							@"SOFTWARE\" + "ESRI" + @"\" + "ArcGIS";
					break;
			}
			using (RegistryKey rootKey = Registry.LocalMachine.OpenSubKey(subKey,
    			false)) {
    			if (rootKey != null) {
    				return (rootKey.GetValue("InstallDir", null) as string);
    			}
			}
			return null;
		}		
	}

}
