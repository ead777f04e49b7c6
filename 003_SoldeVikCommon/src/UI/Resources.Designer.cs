// The common UI's resources (SoldeVik.Common.UI), written from their callers: no designer or .resx of part 003
// was in the first commit. Strings are plain text after their names; images are blank placeholders.
namespace SoldeVik.Common.UI {
    // 026's designer of this class (Resources.aldi.cs, partial) holds the resource manager field, culture and
    // constructor; its strings are read through the same .resx.
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal partial class Resources {
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("SoldeVik.Common.UI.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All supported types.
        /// </summary>
        internal static string AllFilterDescription {
            get {
                return ResourceManager.GetString("AllFilterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All filters.
        /// </summary>
        internal static string AllFilterName {
            get {
                return ResourceManager.GetString("AllFilterName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to lower case.
        /// </summary>
        internal static string CapitalizationType_Lower {
            get {
                return ResourceManager.GetString("CapitalizationType_Lower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string CapitalizationType_None {
            get {
                return ResourceManager.GetString("CapitalizationType_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First letter.
        /// </summary>
        internal static string CapitalizationType_String {
            get {
                return ResourceManager.GetString("CapitalizationType_String", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UPPER CASE.
        /// </summary>
        internal static string CapitalizationType_Upper {
            get {
                return ResourceManager.GetString("CapitalizationType_Upper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Each Word.
        /// </summary>
        internal static string CapitalizationType_Word {
            get {
                return ResourceManager.GetString("CapitalizationType_Word", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the folder to connect to.
        /// </summary>
        internal static string DescriptionFolderBrowser {
            get {
                return ResourceManager.GetString("DescriptionFolderBrowser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create the folder..
        /// </summary>
        internal static string DirectoryCreationFailed {
            get {
                return ResourceManager.GetString("DirectoryCreationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New folder.
        /// </summary>
        internal static string DirectoryCreationFailedCaption {
            get {
                return ResourceManager.GetString("DirectoryCreationFailedCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}: error.
        /// </summary>
        internal static string ErrorCaption {
            get {
                return ResourceManager.GetString("ErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} failed: {1}.
        /// </summary>
        internal static string ErrorMessage {
            get {
                return ResourceManager.GetString("ErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to the folder..
        /// </summary>
        internal static string ExceptionConnectFolder {
            get {
                return ResourceManager.GetString("ExceptionConnectFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connect to folder.
        /// </summary>
        internal static string ExceptionConnectFolderCaption {
            get {
                return ResourceManager.GetString("ExceptionConnectFolderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to application.
        /// </summary>
        internal static string Exceptions_ArgumentIApplicationNull {
            get {
                return ResourceManager.GetString("Exceptions_ArgumentIApplicationNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to field.
        /// </summary>
        internal static string Field {
            get {
                return ResourceManager.GetString("Field", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected {0} of {1}.
        /// </summary>
        internal static string FieldsSelectionFormat {
            get {
                return ResourceManager.GetString("FieldsSelectionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blob.
        /// </summary>
        internal static string FieldType_Blob {
            get {
                return ResourceManager.GetString("FieldType_Blob", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Date.
        /// </summary>
        internal static string FieldType_Date {
            get {
                return ResourceManager.GetString("FieldType_Date", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Double.
        /// </summary>
        internal static string FieldType_Double {
            get {
                return ResourceManager.GetString("FieldType_Double", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Geometry.
        /// </summary>
        internal static string FieldType_Geometry {
            get {
                return ResourceManager.GetString("FieldType_Geometry", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Global ID.
        /// </summary>
        internal static string FieldType_GlobalID {
            get {
                return ResourceManager.GetString("FieldType_GlobalID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GUID.
        /// </summary>
        internal static string FieldType_GUID {
            get {
                return ResourceManager.GetString("FieldType_GUID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Long integer.
        /// </summary>
        internal static string FieldType_Integer {
            get {
                return ResourceManager.GetString("FieldType_Integer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Object ID.
        /// </summary>
        internal static string FieldType_OID {
            get {
                return ResourceManager.GetString("FieldType_OID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Raster.
        /// </summary>
        internal static string FieldType_Raster {
            get {
                return ResourceManager.GetString("FieldType_Raster", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Short integer.
        /// </summary>
        internal static string FieldType_ShortInteger {
            get {
                return ResourceManager.GetString("FieldType_ShortInteger", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Float.
        /// </summary>
        internal static string FieldType_Single {
            get {
                return ResourceManager.GetString("FieldType_Single", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        internal static string FieldType_Text {
            get {
                return ResourceManager.GetString("FieldType_Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML.
        /// </summary>
        internal static string FieldType_Xml {
            get {
                return ResourceManager.GetString("FieldType_Xml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to '{0}' is not in the current folder..
        /// </summary>
        internal static string FileNotFoundInCurrentFolder {
            get {
                return ResourceManager.GetString("FileNotFoundInCurrentFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not found.
        /// </summary>
        internal static string FileNotFoundInCurrentFolderCaption {
            get {
                return ResourceManager.GetString("FileNotFoundInCurrentFolderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to BlobField.
        /// </summary>
        internal static string ImageBlobField {
            get {
                return ResourceManager.GetString("ImageBlobField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DateField.
        /// </summary>
        internal static string ImageDateField {
            get {
                return ResourceManager.GetString("ImageDateField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DoubleField.
        /// </summary>
        internal static string ImageDoubleField {
            get {
                return ResourceManager.GetString("ImageDoubleField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GeometryField.
        /// </summary>
        internal static string ImageGeometryField {
            get {
                return ResourceManager.GetString("ImageGeometryField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GlobalIDField.
        /// </summary>
        internal static string ImageGlobalIDField {
            get {
                return ResourceManager.GetString("ImageGlobalIDField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to GUIDField.
        /// </summary>
        internal static string ImageGUIDField {
            get {
                return ResourceManager.GetString("ImageGUIDField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IntegerField.
        /// </summary>
        internal static string ImageIntegerField {
            get {
                return ResourceManager.GetString("ImageIntegerField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OIDField.
        /// </summary>
        internal static string ImageOIDField {
            get {
                return ResourceManager.GetString("ImageOIDField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RasterField.
        /// </summary>
        internal static string ImageRasterField {
            get {
                return ResourceManager.GetString("ImageRasterField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SingleField.
        /// </summary>
        internal static string ImageSingleField {
            get {
                return ResourceManager.GetString("ImageSingleField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SmallIntegerField.
        /// </summary>
        internal static string ImageSmallIntegerField {
            get {
                return ResourceManager.GetString("ImageSmallIntegerField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to StringField.
        /// </summary>
        internal static string ImageStringField {
            get {
                return ResourceManager.GetString("ImageStringField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XMLField.
        /// </summary>
        internal static string ImageXMLField {
            get {
                return ResourceManager.GetString("ImageXMLField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The workspace or location is not valid..
        /// </summary>
        internal static string InvalidWorkspaceOrLocation {
            get {
                return ResourceManager.GetString("InvalidWorkspaceOrLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IxdaVan tools - .
        /// </summary>
        internal static string IxdaVan_tools_ {
            get {
                return ResourceManager.GetString("IxdaVan_tools_", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select at least one field..
        /// </summary>
        internal static string MustSelectAtLeastOneField {
            get {
                return ResourceManager.GetString("MustSelectAtLeastOneField", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Folder.
        /// </summary>
        internal static string NewFolderName {
            get {
                return ResourceManager.GetString("NewFolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Folder ({0}).
        /// </summary>
        internal static string NewFolderNameFormat {
            get {
                return ResourceManager.GetString("NewFolderNameFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Output.
        /// </summary>
        internal static string OutputBtn {
            get {
                return ResourceManager.GetString("OutputBtn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Replace.
        /// </summary>
        internal static string OverwriteFileInFolderCaption {
            get {
                return ResourceManager.GetString("OverwriteFileInFolderCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to '{0}' already exists. Replace it?.
        /// </summary>
        internal static string OverwriteFileInFolderMessage {
            get {
                return ResourceManager.GetString("OverwriteFileInFolderMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot rename the item..
        /// </summary>
        internal static string RenameCurrentItemFailed {
            get {
                return ResourceManager.GetString("RenameCurrentItemFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected {0} of {1}.
        /// </summary>
        internal static string Selected_0_of_1 {
            get {
                return ResourceManager.GetString("Selected_0_of_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select fields.
        /// </summary>
        internal static string SelectFields {
            get {
                return ResourceManager.GetString("SelectFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a workspace or folder.
        /// </summary>
        internal static string SelectWorkspaceOrFolder {
            get {
                return ResourceManager.GetString("SelectWorkspaceOrFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SoldeVik.chm.
        /// </summary>
        internal static string SoldeVikCommonHelpFullPath {
            get {
                return ResourceManager.GetString("SoldeVikCommonHelpFullPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SoldeVik.
        /// </summary>
        internal static string XTMessageCaptionPopupMulti {
            get {
                return ResourceManager.GetString("XTMessageCaptionPopupMulti", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred in '{0}'..
        /// </summary>
        internal static string XTMessageErrOccuredInPopupItem {
            get {
                return ResourceManager.GetString("XTMessageErrOccuredInPopupItem", resourceCulture);
            }
        }
    }
}
