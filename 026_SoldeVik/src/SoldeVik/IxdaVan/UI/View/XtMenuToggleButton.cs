/*
 * A toggle button that can show only its icon or its icon plus content, through the IExpandable
 * members. OnApplyTemplate caches the two named template parts. The size methods build their
 * results from those parts' DesiredSize plus the button's margins, and Collapse and Expand switch
 * the content's visibility. GetMinSize and GetMaxSize throw NullReferenceException if the template
 * has not been applied or a part is missing.
 */
namespace SoldeVik.IxdaVan.UI.View
{
  using System;
  using System.Windows;
  using System.Windows.Controls;

  /// <summary>
  /// A toggle button with special treatment for when it's part of a menu (switches from MenuItem to Icon
  /// orientation as appropriate
  /// </summary>
  [TemplatePart(Name = PART_Icon, Type = typeof(FrameworkElement))]
  [TemplatePart(Name = PART_Content, Type = typeof(ContentPresenter))]
  public class XtMenuToggleButton: XtFlatToggleButton, global::IxdaVan.IExpandable
  {
    protected const string PART_Icon = "PART_Icon";
    protected const string PART_Content = "PART_Content";

    private FrameworkElement _iconPart;
    private ContentPresenter _contentPart;

    public override void OnApplyTemplate()
    {
      base.OnApplyTemplate();

      // The as casts give null when a part is missing or has the wrong type.
      _iconPart = this.GetTemplateChild(PART_Icon) as FrameworkElement;
      _contentPart = this.GetTemplateChild(PART_Content) as ContentPresenter;
    }

    #region INTERFACE

    public Size GetMinSize()
    {
      // Example: a 16x16 icon with a margin of 2 on every side gives 20x20.
      Size size = _iconPart.DesiredSize;

      double width = this.Margin.Left + this.Margin.Right;
      double height = this.Margin.Top + this.Margin.Bottom;

      size.Height += height;
      size.Width += width;

      return size;
    }

    public Size GetMaxSize()
    {
      Size contentSize = _iconPart.DesiredSize;

      double width = this.Margin.Left + this.Margin.Right;
      double height = this.Margin.Top + this.Margin.Bottom;

      // The content is made visible just long enough to read its desired size, then restored, so
      // the call leaves the visible state as it found it.
      var visible = _contentPart.Visibility;
      _contentPart.Visibility = Visibility.Visible;

      Size menuSize = _contentPart.DesiredSize;

      _contentPart.Visibility = visible;

      // Example: a 16x16 icon, 60x20 content and a margin of 2 give 80 wide (4+16+60) by 24 high
      // (4+max(16,20)).
      return new Size(width + contentSize.Width + menuSize.Width, height + Math.Max(contentSize.Height, menuSize.Height));
    }

    public void Collapse()
    {
      // The null check lets Collapse and Expand run safely before the template is applied; they
      // then do nothing.
      if (_contentPart != null)
      {
        _contentPart.Visibility = Visibility.Collapsed;
      }
    }

    public void Expand()
    {
      if (_contentPart != null)
      {
        _contentPart.Visibility = Visibility.Visible;
      }
    }
    #endregion
  }
}
