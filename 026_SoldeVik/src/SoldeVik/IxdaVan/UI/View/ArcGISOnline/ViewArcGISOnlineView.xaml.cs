using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI.ViewModel.ArcGISOnline;

namespace SoldeVik.IxdaVan.UI.View.ArcGISOnline
{
  public class ArcGISOnlineView : UserControl, System.Windows.Markup.IComponentConnector
  {
    internal Grid ContentGrid;
    internal TextBox FilterTextBox;
    internal CustomItemsControl ListBox;
    internal TextBlock NoLicenseTextBlock;
    private bool _contentLoaded;

    public ArcGISOnlineView()
    {
      this.InitializeComponent();
      this.DataContextChanged += new DependencyPropertyChangedEventHandler(this.OnDataContextChanged);
    }

    private async void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      ArcGISOnlineViewModel arcGisOnlineViewModel;
      if ((arcGisOnlineViewModel = this.DataContext as ArcGISOnlineViewModel) == null)
        return;
      await arcGisOnlineViewModel.InitializeItems(string.Empty);
    }

    private void OnTabControlMouseEnter(object sender, MouseEventArgs e)
    {
      if (this.IsKeyboardFocusWithin)
        return;
      UIElement uiElement;
      if ((uiElement = sender as UIElement) != null)
        uiElement.Focus();
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public void InitializeComponent()
    {
      if (this._contentLoaded)
        return;
      this._contentLoaded = true;
      Application.LoadComponent((object) this, new Uri(global::IxdaVan.StringLookup.Decrypt("", 58994), UriKind.Relative));
    }

    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerNonUserCode]
    internal Delegate _CreateDelegate(Type delegateType, string handler)
    {
      return Delegate.CreateDelegate(delegateType, (object) this, handler);
    }

    [DebuggerNonUserCode]
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
    {
      switch (connectionId)
      {
        case 1:
          this.ContentGrid = (Grid) target;
          break;
        case 2:
          this.FilterTextBox = (TextBox) target;
          break;
        case 3:
          ((UIElement) target).AddHandler(Mouse.MouseEnterEvent, (Delegate) new MouseEventHandler(this.OnTabControlMouseEnter));
          break;
        case 4:
          this.ListBox = (CustomItemsControl) target;
          break;
        case 5:
          this.NoLicenseTextBlock = (TextBlock) target;
          break;
        default:
          this._contentLoaded = true;
          break;
      }
    }
  }
}
