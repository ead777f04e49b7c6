using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace MetadataEditor.Common.Configurator
{
    [DebuggerNonUserCode]
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal sealed class Resource
    {
        private static System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        internal Resource()
        {
        }
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("MetadataEditor.Common.Configurator.Handlers.MetadataEditorHandler.Properties.Resources", typeof(Resource).Assembly);
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }
        internal static string Configurator_Object_MetadataEditor
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_AllEditIn
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_AllEditIn", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_FileName
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_FileName", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_FileName_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_FileName_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_IdentifyPro
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_IdentifyPro", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_IdentifyPro_FileName
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_IdentifyPro_FileName", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_IdentifyPro_FileName_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_IdentifyPro_FileName_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_EnableHistory
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_EnableHistory", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_EnableHistory_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_EnableHistory_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_ChangesInMXD
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_ChangesInMXD", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_ChangesInMXD_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_ChangesInMXD_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_EditSessions
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_EditSessions", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_EditSessions_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_EditSessions_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_ChangesInMetadata
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_ChangesInMetadata", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_ChangesInMetadata_Desc
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_ChangesInMetadata_Desc", resourceCulture);
            }
        }
        internal static string Configurator_Object_MetadataEditor_TrackHistory_ChangesMadeWithIdentifyPro
        {
            get
            {
                return Resource.ResourceManager.GetString("Configurator_Object_MetadataEditor_TrackHistory_ChangesMadeWithIdentifyPro", resourceCulture);
            }
        }
    }
}
