/*
 * After the standard template is applied, this takes the fourth child of the template's root Grid
 * and, if it is a Border, stops it from taking mouse hits so that clicks pass through it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace BriteTra.UI.Controls
{
	internal class ImprovedGroupBox : GroupBox
	{
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();
			
			if (VisualTreeHelper.GetChild(this, 0) is Grid template)
			{
				if (template == null || template.Children.Count <= 3)
					return;
				if (template.Children[3] is Border noHitTestBorder)
				{
					if (noHitTestBorder != null)
						noHitTestBorder.IsHitTestVisible = false;
				}
			}
		}
	}
}
