// The suite's common resources (SoldeVik.Common.Properties), written from their callers: no designer or .resx
// of part 003 was in the first commit. Strings are plain text after their names; images are blank placeholders.
namespace SoldeVik.Common.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SoldeVik.Common.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more errors occurred..
        /// </summary>
        internal static string AggregateException_ctor_DefaultMessage {
            get {
                return ResourceManager.GetString("AggregateException_ctor_DefaultMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An element of innerExceptions is null..
        /// </summary>
        internal static string AggregateException_ctor_InnerExceptionNull {
            get {
                return ResourceManager.GetString("AggregateException_ctor_InnerExceptionNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The serialization stream holds no inner exceptions..
        /// </summary>
        internal static string AggregateException_DeserializationFailure {
            get {
                return ResourceManager.GetString("AggregateException_DeserializationFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}{1}---&gt; (Inner exception #{2}) {3}&lt;---{1}.
        /// </summary>
        internal static string AggregateException_InnerException {
            get {
                return ResourceManager.GetString("AggregateException_InnerException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}'..
        /// </summary>
        internal static string anyFieldDeletingErrFormat {
            get {
                return ResourceManager.GetString("anyFieldDeletingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': the database does not support it..
        /// </summary>
        internal static string anyFieldDelettingErrorDbmsNotSupport {
            get {
                return ResourceManager.GetString("anyFieldDelettingErrorDbmsNotSupport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': a schema license is needed..
        /// </summary>
        internal static string anyFieldDelettingErrorNotSchemaLicense {
            get {
                return ResourceManager.GetString("anyFieldDelettingErrorNotSchemaLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': it is the last field..
        /// </summary>
        internal static string anyLastFieldDelettingErrFormat {
            get {
                return ResourceManager.GetString("anyLastFieldDelettingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': it is a relationship key..
        /// </summary>
        internal static string anyRelKeyFieldDelettingErrFormat {
            get {
                return ResourceManager.GetString("anyRelKeyFieldDelettingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': it is required..
        /// </summary>
        internal static string anyRequiredFieldDelettingErrFormat {
            get {
                return ResourceManager.GetString("anyRequiredFieldDelettingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': it is the subtype field..
        /// </summary>
        internal static string anySubtypeFieldDelettingErrFormat {
            get {
                return ResourceManager.GetString("anySubtypeFieldDelettingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot delete the field '{0}': it is a network weight field..
        /// </summary>
        internal static string anyWeightFieldDelettingErrFormat {
            get {
                return ResourceManager.GetString("anyWeightFieldDelettingErrFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 25.0.4906.0.
        /// </summary>
        internal static string AssemblyFileVersion {
            get {
                return ResourceManager.GetString("AssemblyFileVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot convert the input to the output table: its fields do not match..
        /// </summary>
        internal static string CannotPerformFeatureClassConversionTo {
            get {
                return ResourceManager.GetString("CannotPerformFeatureClassConversionTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap CatalogRoot {
            get {
                object obj = ResourceManager.GetObject("CatalogRoot", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ConnectFolder {
            get {
                object obj = ResourceManager.GetObject("ConnectFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Converting {0} rows....
        /// </summary>
        internal static string cscConverterStepDescription {
            get {
                return ResourceManager.GetString("cscConverterStepDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap DisconnectFolder {
            get {
                object obj = ResourceManager.GetObject("DisconnectFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The same license is in use on another computer..
        /// </summary>
        internal static string DuplicateLicenseMessageDefault {
            get {
                return ResourceManager.GetString("DuplicateLicenseMessageDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap FolderUp {
            get {
                object obj = ResourceManager.GetObject("FolderUp", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap NavigateBack {
            get {
                object obj = ResourceManager.GetObject("NavigateBack", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap NavigateForward {
            get {
                object obj = ResourceManager.GetObject("NavigateForward", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap NewFolder {
            get {
                object obj = ResourceManager.GetObject("NewFolder", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap open16 {
            get {
                object obj = ResourceManager.GetObject("open16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed initializing a context menu..
        /// </summary>
        internal static string strFailedInitializingContextMenu {
            get {
                return ResourceManager.GetString("strFailedInitializingContextMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed initializing the geoprocessing menu..
        /// </summary>
        internal static string strFailedInitializingGeoprocessingMenu {
            get {
                return ResourceManager.GetString("strFailedInitializingGeoprocessingMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed initializing the SoldeVik menu..
        /// </summary>
        internal static string strFailedInitializingSoldeVikMenu {
            get {
                return ResourceManager.GetString("strFailedInitializingSoldeVikMenu", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed initializing the visual application settings..
        /// </summary>
        internal static string strFailedInitializingVisualApplicationSettings {
            get {
                return ResourceManager.GetString("strFailedInitializingVisualApplicationSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ViewDetails {
            get {
                object obj = ResourceManager.GetObject("ViewDetails", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ViewLargeIcons {
            get {
                object obj = ResourceManager.GetObject("ViewLargeIcons", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized resource of type System.Drawing.Bitmap.
        /// </summary>
        internal static System.Drawing.Bitmap ViewTiles {
            get {
                object obj = ResourceManager.GetObject("ViewTiles", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
