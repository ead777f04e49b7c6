/*
 * Lists property editor kinds. The members have no explicit numbers, so inserting one shifts the
 * value of every later member.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    public enum XtPropertyType
    {
        String,
        Int,
        Double,
        SpatialReference,
        Enum,
        Symbol,
        Bool,
        AddField,
        Directory,
        Color,
        Accent,
        SmartAddDataFilters,
        MetadataTemplateCustomizer,
        UIScale,
        Folder,
        ColorScheme,
        MultiString
    }
}
