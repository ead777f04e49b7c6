/*
 * Presents a tool as a menu item by copying its display name, description and category once at
 * construction, so later changes on the tool are not reflected here.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel
{
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Tools;
    using Tools.Utils;

    /// <summary>
    /// Represents the UI portion of an XTool
    /// </summary>
    public sealed class ToolMenuItemViewModel : ItemViewModel
    {
        #region Constructor

        private XtBaseTool Tool { get; }

        public ToolMenuItemViewModel(XtBaseTool tool)
        {
            Tool = tool;
            Name = Tool.DisplayName;
            Description = Tool.Description;
            Category = Tool.Category;
        }

        #endregion

        public override bool IsEnabled { get; }
    }
}
