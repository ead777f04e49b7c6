using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace SoldeVik.Common.Configurator
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resource
    {
        private static ResourceManager resourceManager;
        private static CultureInfo resourceCulture;

        internal Resource()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager Manager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new ResourceManager(global::IxdaVan.StringLookup.Decrypt("", 61521), typeof(Resource).Assembly);
                }
                return resourceManager;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string MessageText01
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62183), resourceCulture); }
        }

        internal static string MessageText02
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61323), resourceCulture); }
        }

        internal static string MessageText03
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63433), resourceCulture); }
        }

        internal static string MessageText04
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62048), resourceCulture); }
        }

        internal static string MessageText05
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62822), resourceCulture); }
        }

        internal static string MessageText06
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62599), resourceCulture); }
        }

        internal static string MessageText07
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62990), resourceCulture); }
        }

        internal static string MessageText08
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57407), resourceCulture); }
        }

        internal static string MessageText09
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58367), resourceCulture); }
        }

        internal static string MessageText10
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57760), resourceCulture); }
        }

        internal static string MessageText11
        {
            get { return Manager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63416), resourceCulture); }
        }
    }
}
