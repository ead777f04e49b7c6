/*
 * Builds a second COM-registered sub-menu the same way as the data management menu, from a
 * per-instance array of 28 tool entries assigned to the inherited Items property in the
 * constructor. Caption reads a localized resource and Name calls StringLookup.Decrypt. Unlike the
 * data management menu, one entry's ProgId is not a literal but is produced by
 * StringLookup.Decrypt while each instance is built. The fixed Guid and ProgId attributes give the
 * class its COM identity.
 */
using System.Runtime.InteropServices;
namespace SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus
{

    /// <summary>
    /// A sub-menu of the SoldeVik Menu. Feature conversions tools belong here.
    /// </summary>
    [ComVisible(true), Guid("3AD89941-A078-4695-83E9-6CFF6FCCFE21")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.FeatureConversionsMenu")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class FeatureConversionsMenu : SoldeVik.IxdaVan.ArcGIS.Toolbar.Menus.BaseMenu
    {
        /// <summary>
        /// Seven entries set NewGroup to true: AttributesToFeatureClassTool, BatchConvertTool,
        /// ReposturGMLTool, ShapefileToSDETool, SplitLinesTool, TINToPointsPolygonTool and
        /// ZPointsToMultipointTool. The fourteenth entry's ProgId is decrypted once per instance
        /// inside this initializer, so an exception thrown there propagates out of the constructor.
        /// </summary>
        MenuItemDef[] items = new MenuItemDef[]
        {
            new MenuItemDef() { ProgId = "AttributesToFeatureClassTool", NewGroup = true},
            new MenuItemDef() { ProgId = "BatchConvertTool", NewGroup = true},
            new MenuItemDef() { ProgId = "CADToFGDBTool", NewGroup = false},
            new MenuItemDef() { ProgId = "CreateCenterlineTool", NewGroup = false},
            new MenuItemDef() { ProgId = "ExtractNodesTool", NewGroup = false},
            new MenuItemDef() { ProgId = "FeatureToPointTool", NewGroup = false},
            new MenuItemDef() { ProgId = "KMLToGRTool", NewGroup = false},
            new MenuItemDef() { ProgId = "LineToPolygonTool", NewGroup = false},
            new MenuItemDef() { ProgId = "MatchPointLayerToLineTool", NewGroup = false},
            new MenuItemDef() { ProgId = "PairsTool", NewGroup = false},
            new MenuItemDef() { ProgId = "PolygonsToFeatureTool", NewGroup = false},
            new MenuItemDef() { ProgId = "PolyToPolyTool", NewGroup = false},
            new MenuItemDef() { ProgId = "RasterToGRTool", NewGroup = false},
            new MenuItemDef() { ProgId = global::IxdaVan.StringLookup.Decrypt("", 63512), NewGroup = false},
            new MenuItemDef() { ProgId = "ReposturGMLTool", NewGroup = true},
            new MenuItemDef() { ProgId = "SDEBatchTool", NewGroup = false},
            new MenuItemDef() { ProgId = "SDEToShapefileTool", NewGroup = false},
            new MenuItemDef() { ProgId = "ShapefileToSDETool", NewGroup = true},
            new MenuItemDef() { ProgId = "ShapefileToTables", NewGroup = false},
            new MenuItemDef() { ProgId = "SplitLinesTool", NewGroup = true},
            new MenuItemDef() { ProgId = "TextToShapefileTool", NewGroup = false},
            new MenuItemDef() { ProgId = "TINToPointsPolygonTool", NewGroup = true},
            new MenuItemDef() { ProgId = "TruncateDateTool", NewGroup = false},
            new MenuItemDef() { ProgId = "UnifyLinesTool", NewGroup = false},
            new MenuItemDef() { ProgId = "ValidateShapefileTool", NewGroup = false},
            new MenuItemDef() { ProgId = "VerticesToPointsTool", NewGroup = false},
            new MenuItemDef() { ProgId = "XYToTable", NewGroup = false},
            new MenuItemDef() { ProgId = "ZPointsToMultipointTool", NewGroup = true},
        };
    
        public FeatureConversionsMenu()
        {
            // Runs after the field initializers, so the base menu receives the full 28-entry
            // array, including the decrypted ProgId.
            Items = items;
        }

        public override string Caption
        {
            get
            {
                return SoldeVik.IxdaVan.Tools.Properties.Resources.LocalizedText263;
            }
        }

        public override string Name
        {
            get 
            { 
                // Recomputed by StringLookup.Decrypt on each read rather than stored in a field.
                return global::IxdaVan.StringLookup.Decrypt("", 62636); 
            }
        }
    }
}
