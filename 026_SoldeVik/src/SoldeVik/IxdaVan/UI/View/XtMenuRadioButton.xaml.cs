/*
 * A WPF radio button used as a menu entry that can report a compact and a full size and can show
 * or hide its content part. OnApplyTemplate caches the icon and content parts from the control
 * template. GetMinSize and GetMaxSize add the control's margins to those parts' desired sizes.
 * Collapse and Expand switch the content's visibility. Both size methods require OnApplyTemplate
 * to have found the parts first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.View
{
  [TemplatePart(Name = PART_Content, Type = typeof(ContentPresenter))]
  [TemplatePart(Name = PART_Icon, Type = typeof(FrameworkElement))]
  public class XtMenuRadioButton : XtFlatRadioButton, IExpandable
  {
    protected const string PART_Icon = "PART_Icon";
    protected const string PART_Content = "PART_Content";
    private FrameworkElement _iconPart;
    private ContentPresenter _contentPart;

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();
      _iconPart = GetTemplateChild("PART_Icon") as FrameworkElement;
      _contentPart = GetTemplateChild("PART_Content") as ContentPresenter;
    }

    /// <summary>
    /// The compact size is the icon's desired size plus the horizontal and vertical margins. For
    /// example, a 16x16 icon with a margin of 4 on every side gives 24x24.
    /// </summary>
    public Size GetMinSize()
    {
      Thickness thickness1 = Margin;
      double left = thickness1.Left;
      thickness1 = Margin;
      double right = thickness1.Right;
      double width = left + right;
      thickness1 = Margin;
      double top = thickness1.Top;
      thickness1 = Margin;
      double bottom = thickness1.Bottom;
      double height = top + bottom;
      Size desiredSize = _iconPart.DesiredSize;
      desiredSize.Width += width;
      desiredSize.Height += height;
      return desiredSize;
    }

    public Size GetMaxSize()
    {
      Visibility visibility = _contentPart.Visibility;
      Thickness thickness = Margin;
      double left = thickness.Left;
      thickness = Margin;
      double right = thickness.Right;
      double width1 = left + right;
      thickness = Margin;
      double top = thickness.Top;
      thickness = Margin;
      double bottom = thickness.Bottom;
      double height1 = top + bottom;
      Size desiredSize1 = _iconPart.DesiredSize;
      // Visibility is forced to Visible while the content's desired size is read, then the
      // previous value is restored.
      _contentPart.Visibility = Visibility.Visible;
      Size desiredSize2 = _contentPart.DesiredSize;
      _contentPart.Visibility = visibility;
      // Icon and content lie side by side, so their widths add. The height is the taller of the
      // two plus the vertical margins.
      return new Size(width1 + desiredSize1.Width + desiredSize2.Width, height1 + Math.Max(desiredSize1.Height, desiredSize2.Height));
    }

    public void Collapse()
    {
      // Before the template supplies the content part, this does nothing.
      if (_contentPart == null)
        return;
      _contentPart.Visibility = Visibility.Collapsed;
    }

    public void Expand()
    {
      if (_contentPart == null)
        return;
      _contentPart.Visibility = Visibility.Visible;
    }
  }
}
