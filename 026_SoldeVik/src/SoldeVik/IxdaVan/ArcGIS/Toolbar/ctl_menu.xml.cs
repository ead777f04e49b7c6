/*
 * Holds the settings for one menu entry: its ProgId, whether it starts a new group, and a SubType
 * number.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Toolbar;

public sealed class MenuItemDef
{
    public string ProgId { get; set; }
    public bool NewGroup { get; set; }
    public int SubType { get; set; }
}
