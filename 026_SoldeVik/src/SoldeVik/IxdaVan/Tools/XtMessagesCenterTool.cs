/*
 * Registers a hidden components tool that only passes its name key to XtBaseSimpleTool.
 */
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.Tools
{
    [XtCustomizableTool(XtCustomizableToolAttribute.Group.Components, IsHidden = true)]
    internal sealed class XtMessagesCenterTool : XtBaseSimpleTool
    {
        public XtMessagesCenterTool() : base("_T_MessagesCenterToolName_")
        {
        }
    }
}
