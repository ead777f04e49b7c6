namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Strongly-typed resource class for looking up localized tool category names.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    public class ToolCategory
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal ToolCategory()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 57956), typeof(ToolCategory).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string MenuCategory_AnalysisTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61892), resourceCulture); }
        }

        public static string MenuCategory_ConversionTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62983), resourceCulture); }
        }

        public static string MenuCategory_DataTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58046), resourceCulture); }
        }

        public static string MenuCategory_FeatureTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58762), resourceCulture); }
        }

        public static string MenuCategory_GeometryTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62189), resourceCulture); }
        }

        public static string MenuCategory_GoToTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58232), resourceCulture); }
        }

        public static string MenuCategory_ImportExportTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60332), resourceCulture); }
        }

        public static string MenuCategory_LayerTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59943), resourceCulture); }
        }

        public static string MenuCategory_MapTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60253), resourceCulture); }
        }

        public static string MenuCategory_MetadataTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59416), resourceCulture); }
        }

        public static string MenuCategory_OverlayTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59832), resourceCulture); }
        }

        public static string MenuCategory_RasterTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63445), resourceCulture); }
        }

        public static string MenuCategory_SearchTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58568), resourceCulture); }
        }

        public static string MenuCategory_TableTools
        {
            get { return ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59508), resourceCulture); }
        }
    }
}
