/* File developer/IxdaVan.NET/IxdaVan/UI/View/ThemeEdit/ThemeEditWindow.xaml.cs */
using System.Windows.Input;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.UI;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using System.Windows.Media;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Statistics;
using System.Threading;
using System.Windows.Shapes;
using System;
using System.Windows.Controls;
using System.Windows.Threading;
using Path = System.IO.Path;
using System.Windows;

namespace SoldeVik.IxdaVan.UI.View {
  /// <summary>
  /// Interaction logic for ThemeEditWindow.xaml
  /// </summary>
  public partial class ThemeEditWindow : MetroWindow, global::IxdaVan.ICancellationHolder {
    public const string WindowName = "ThemeEditor";
    private CancellationTokenSource _dialogCancellationTokenSource;

    public ThemeEditWindow() {
      // WPF formats bound values by en-US unless told otherwise, so the window's Language is set
      // from the current culture's IETF tag and inherited by every element, making numbers and
      // dates follow the user's regional settings.
      this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag);
      InitializeComponent();
      this.Closing += ThemeEditWindow_Closing;
      this.Loaded += ThemeEditWindow_Loaded;
      this.Unloaded += ThemeEditWindow_Unloaded;
    }

    /// <summary>
    /// Read by the Closing handler to cancel a running dialog. It is only stored here, so whoever
    /// opens a dialog must assign the source first.
    /// </summary>
    public CancellationTokenSource Token {
      get {
        return _dialogCancellationTokenSource;
      }
      set {
        _dialogCancellationTokenSource = value;
      }
    }

    private void ThemeEditWindow_Loaded(object sender, System.Windows.RoutedEventArgs e) {
      // Mouse wheel events have to get handled by hand, also when they are already handled
      EditPanelScrollViewer.AddHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(ScrollViewer_MouseWheel), true);

      // time when initial opening is complete
      global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, Statistics.StatisticsPropertyType.ThemeEditorOpen, 1);  // ensure open is counted first
      // The handler is declared before it is assigned so the lambda can refer to itself and
      // unsubscribe on its first run. This keeps the open-time stop to the first render only.
      EventHandler contentRenderedHandler = null;
      contentRenderedHandler = async (s, args) => {
        ((Window)s).ContentRendered -= contentRenderedHandler;
        // Queued at ContextIdle so the open-time measurement stops only after pending layout and
        // render work has been drained, not at the first frame.
        await Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new Action(() =>
        {
          global::IxdaVan.StatisticsRegistry.StopTracking(XtSingleton<XtThematicMapperTool>.Instance.Name, Statistics.StatisticsPropertyType.ThemeEditorOpenTime);
        }));
      };
      ContentRendered += contentRenderedHandler;
    }

    private void ThemeEditWindow_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
      // RemoveHandler can take a new delegate instance because delegates with the same target and
      // method compare equal.
      EditPanelScrollViewer.RemoveHandler(UIElement.MouseWheelEvent, new MouseWheelEventHandler(ScrollViewer_MouseWheel));
    }

    /// <summary>
    /// Scrolls the list under the mouse instead of the outer edit panel. The first visual child of
    /// the found control is taken as a Border, and that Border's first child as its inner
    /// ScrollViewer. If that ScrollViewer exists it is scrolled; otherwise the sender is. The event
    /// is not marked handled, so routing continues.
    /// </summary>
    private void ScrollViewer_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e) {
      if (!e.Handled) {
        if ((e.MouseDevice.DirectlyOver is DependencyObject directlyOver)) {
          // A TreeView ancestor is preferred, and any ItemsControl is the fallback, so nested
          // lists inside a tree item still scroll the tree.
          ItemsControl treeView = global::SoldeVik.IxdaVan.MahApps.Metro.Controls.TreeHelper.TryFindParent<TreeView>(directlyOver);
          if (treeView is null) {
            treeView = global::SoldeVik.IxdaVan.MahApps.Metro.Controls.TreeHelper.TryFindParent<ItemsControl>(directlyOver);
          }
          // Lists inside a Popup, such as an open dropdown, are left to scroll themselves.
          if (!(directlyOver is null) && treeView is not null && (global::SoldeVik.IxdaVan.MahApps.Metro.Controls.TreeHelper.TryFindParent<System.Windows.Controls.Primitives.Popup>(directlyOver) is null)) {
            Border child = VisualTreeHelper.GetChildrenCount(treeView) > 0 ? VisualTreeHelper.GetChild(treeView, 0) as Border : null;
            ScrollViewer scrollViewer = child is not null ? VisualTreeHelper.GetChild(child, 0) as ScrollViewer : null;
            if (!(scrollViewer is null)) {
              // Delta is positive when the wheel turns away from the user. A delta of 120 at
              // offset 300 gives 180, moving the content up.
              scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - e.Delta);
            } else {
              if (sender is ScrollViewer) {
                ScrollViewer scrollViewer2 = sender as ScrollViewer;
                if (!(scrollViewer2 is null)) {
                  scrollViewer2.ScrollToVerticalOffset(scrollViewer2.VerticalOffset - e.Delta);
                }
              }
            }
          }
        }
      }
    }

    private async void ThemeEditWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
      BaseMetroDialog dialog = await DialogManager.GetCurrentDialogAsync<BaseMetroDialog>(this);
      if (dialog is not null && dialog.IsVisible) {
        // Cancel any dialog that might be open
        Token?.Cancel();
        e.Cancel = true;
      } else if (this.DataContext is ThemeViewModel viewModel) {
        e.Cancel = true;
        viewModel.ClosingCommand.Execute(e);
      }
    }

    private void Rectangle_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
      try {
        // WIN-177, WIN-76: Click checkbox in legend
        Rectangle rectangle = (Rectangle)sender;
        Point point = e.GetPosition(rectangle);
        // Walks up from the clicked rectangle to the tree row that contains it. A click outside
        // any row does nothing.
        TreeListItem treeListItem = GetTreeListItem(rectangle, point);
        if (treeListItem is null) return;

        // The new value is the inverse of the model's current visibility, not of the view model's.
        // So if the model is hidden, the row becomes visible.
        if (treeListItem.Node.Tag is GroupViewModel) {
          ((GroupViewModel)(treeListItem.Node.Tag)).IsVisible = !((GroupViewModel)(treeListItem.Node.Tag)).Model.IsVisible;
        }

        if (!(treeListItem.Node.Tag is RuleViewModel)) return;

        ((RuleViewModel)(treeListItem.Node.Tag)).IsVisible = !((RuleViewModel)(treeListItem.Node.Tag)).Model.IsVisible;
      } catch { }
    }

    private void Close_Executed(object sender, ExecutedRoutedEventArgs e) {
      // Skipped when another handler already consumed the command.
      if (e.Handled) {
        return;
      }

      Close();
    }

    private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = true;
    }

    private static TreeListItem GetTreeListItem(UIElement element, System.Windows.Point point) {
      // The element itself is tested first, then each visual parent in turn. Null is returned once
      // the root is passed without finding a TreeListItem.
      while (element != null) {
        TreeListItem treeListItem = element as TreeListItem;
        if (treeListItem != null) return treeListItem;
        element = VisualTreeHelper.GetParent(element) as UIElement;
      }
      return null;
    }

    private void TreeList_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
      switch (e.Key) {
        // F2 starts inline renaming of the selected entry, but only when its text block allows
        // editing.
        case Key.F2: {
            var editableTextBlock = GetEditableTextBlock();
            if (editableTextBlock is not null && editableTextBlock.IsEditable)
              editableTextBlock.IsEditing = true;
            break;
          }
        default:
          break;
      }
    }

    private EditableTextBlock GetEditableTextBlock() {
      // ContainerFromItem returns null when the selected item has no generated container, for
      // example when it is virtualized out of view, or when nothing is selected. In that case no
      // text block is returned.
      if (ThemeTocTreeView.ItemContainerGenerator.ContainerFromItem(ThemeTocTreeView.SelectedItem) is System.Windows.Controls.ListBoxItem listBoxItem) {
        return global::IxdaVan.WindowLocator.sed<EditableTextBlock>(listBoxItem);
      }
      return null;
    }

    private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e) {
      if (this.DataContext is IXtButtonListOptionalVM xtButtonListVM) {
        xtButtonListVM.ShowHelp();
      }
      // Statistics - Count help
      global::IxdaVan.StatisticsRegistry.IncrementValue(XtSingleton<XtThematicMapperTool>.Instance.Name, Statistics.StatisticsPropertyType.ThemeEditorHelpGeneral, 1);
    }

    private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
      e.CanExecute = true;
    }

    private void ThemeTocTreeView_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
      // Keeps the newly selected entry visible, including selections made from code rather than by
      // clicking.
      ThemeTocTreeView.ScrollIntoView(ThemeTocTreeView.SelectedItem);
    }
  }
}
