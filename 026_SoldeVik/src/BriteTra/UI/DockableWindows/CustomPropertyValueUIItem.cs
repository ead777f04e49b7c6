/*
 * A PropertyValueUIItem whose tooltip can be replaced after construction. ToolTip reads the
 * private field that SetToolTip overwrites, not the value the base class stored.
 */
using System.Drawing;
using System.Drawing.Design;

namespace BriteTra.UI.DockableWindows
{
	public sealed class CustomPropertyValueUIItem : PropertyValueUIItem
	{
		private string _toolTip;
		public CustomPropertyValueUIItem(Image uiItemImage, PropertyValueUIItemInvokeHandler handler, string tooltip) : base(uiItemImage, handler, tooltip) => _toolTip = tooltip;
		
		public override string ToolTip => _toolTip;
		public void SetToolTip(string tooltip) => _toolTip = tooltip;
	}
}
