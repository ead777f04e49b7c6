/*
 * String constants naming the program's components, one per feature. Two small interfaces sit
 * beside them: one gives a command's tags and video details, and one reports whether a layer
 * extension's state is empty.
 */
namespace SoldeVik.Common
{
    /// <summary>
    /// These are const, so their values are compiled into each referencing assembly, and changing
    /// one needs those callers rebuilt.
    /// </summary>
    public static class ComponentNames
    {
        /// <summary>
        /// Each value equals its constant's name, except GoToArcGisOnline.
        /// </summary>
        public const string About = "About";
        public const string ActivateDefinitionQuery = "ActivateDefinitionQuery";
        public const string AutoSave = "AutoSave";
        public const string BatchMetadataEditing = "BatchMetadataEditing";
        public const string Customize = "Customize";
        public const string CopyProperties = "CopyProperties";
        public const string CopySymbology = "CopySymbology";
        public const string CopyLabels = "CopyLabels";
        public const string CreateDefinitionQueryFromCurrent = "CreateDefinitionQueryFromCurrent";
        public const string CreateDefinitionQueryFromSelection = "CreateDefinitionQueryFromSelection";
        public const string EditMetadata = "EditMetadata";
        public const string FindAssociatedDocuments = "FindAssociatedDocuments";
        public const string GeoRSS = "GeoRSS";
        public const string LayerProperties = "LayerProperties";
        public const string MultiRenaming = "MultiRenaming";
        public const string MultipleLayoutManager = "MultipleLayoutManager";
        public const string OpenAttributeTableInDockableWindow = "OpenAttributeTableInDockableWindow";
        public const string OpenAttributeTableInSeparateWindow = "OpenAttributeTableInSeparateWindow";
        public const string PasteProperties = "PasteProperties";
        public const string DeleteDefinitionQuery = "DeleteDefinitionQuery";
        public const string SelectionsManager = "SelectionsManager";
        public const string IdentifyPro = "IdentifyPro";
        public const string FeatureReport = "FeatureReport";
        public const string SmartAddData = "SmartAddData";
        public const string CatalogPreview = "CatalogPreview";
        public const string ViewMetadata = "ViewMetadata";
        public const string EyeDropper = "EyeDropper";
        public const string ProInterop = "ProInterop";
        public const string Gpx = "Gpx";
        /// <summary>
        /// The value spells "GIS" in capitals while the name uses "Gis", so case-sensitive lookups
        /// must use the value rather than nameof.
        /// </summary>
        public const string GoToArcGisOnline = "GoToArcGISOnline";
        public const string ToolNotifications = "ToolNotifications";
    }

    public interface IXToolsCommand
    {
        string Tags { get; }

        string VideoId { get; }

        string VideoLink { get; }
    }

    public interface IXtLayerExtensionState
    {
        bool IsEmpty { get; }
    }
}
