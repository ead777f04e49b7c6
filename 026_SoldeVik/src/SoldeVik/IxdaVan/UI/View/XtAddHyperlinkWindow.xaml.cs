/*
 * Code-behind for a dialog that adds a hyperlink. On load it subscribes to two view model events.
 * One is a file-picker request, answered with the chosen path or null. The other is property
 * changes, used to move keyboard focus to the document or URL text box when the hyperlink type
 * switches. The subscriptions are removed on unload. The OK button sets DialogResult to true
 * before closing.
 */
namespace SoldeVik.IxdaVan.UI.View
{
  using System;
  using System.Globalization;
  using System.Windows;
  using System.Windows.Input;
  using MahApps.Metro.Controls;
  using SoldeVik.IxdaVan.Logging;
  using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
  using SoldeVik.IxdaVan.UI.ViewModel;
  using Forms = System.Windows.Forms;

  /// <summary>
  /// Interaction logic for XtAddHyperlinkWindow.xaml
  /// </summary>
  public partial class XtAddHyperlinkWindow: MetroWindow
  {
    #region CTOR

    public XtAddHyperlinkWindow()
    {
      this.Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
      this.InitializeComponent();
    }
    #endregion

    #region EVENT HANDLERS

    private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      // Checking Handled first makes a second delivery of the same command do nothing, so Close
      // runs once.
      if (!e.Handled)
      {
        e.Handled = true;

        // Root cause: Close_Executed called twice holds up UI
        this.Close();
      }
    }

    private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
      e.Handled = true;
    }

    private void OkButton_Click(object sender, RoutedEventArgs e)
    {
      // DialogResult can only be set on a window opened with ShowDialog; otherwise WPF throws
      // InvalidOperationException.
      this.DialogResult = true;
      this.Close();
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
      // If DataContext is null or another type, no handlers are attached and no file dialog or
      // focus change happens.
      if (this.DataContext is XtAddHyperlinkWindowViewModel vm)
      {
        vm.DocumentDialogRequested += this.OnDocumentDialogRequested;
        vm.PropertyChanged += this.OnPropertyChanged;
      }
    }

    private void WindowUnloaded(object sender, RoutedEventArgs e)
    {
      // This detaches from whatever view model is in DataContext at unload time, which must be the
      // same instance WindowLoaded subscribed to.
      if (this.DataContext is XtAddHyperlinkWindowViewModel vm)
      {
        vm.DocumentDialogRequested -= this.OnDocumentDialogRequested;
        vm.PropertyChanged -= this.OnPropertyChanged;
      }
    }

    /// <summary>
    /// Returns the selected path. It returns null when the user cancels or when showing the dialog
    /// throws; the exception is logged, not rethrown.
    /// </summary>
    private string OnDocumentDialogRequested(string filter, string title)
    {
      try
      {
        var dlg = new Forms.OpenFileDialog { Multiselect = false, Title = title, Filter = filter };

        // The WinForms dialog needs an IWin32Window owner. Wrapping this window's HWND in a
        // NativeWindow makes the dialog modal to this window.
        var parent = new System.Windows.Interop.WindowInteropHelper(this);
        var win32 = new Forms.NativeWindow();
        win32.AssignHandle(parent.Handle);

        if (dlg.ShowDialog(win32) == Forms.DialogResult.OK)
        {
          return dlg.FileName;
        }
      }
      catch (Exception ex)
      {
        Logger.Error(ex, "Failed to open file");
      }

      return null;
    }

    private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
      if (this.DataContext is XtAddHyperlinkWindowViewModel vm)
      {
        // Changes to any other property are ignored.
        bool isTypeProperty = e.PropertyName == nameof(vm.HyperlinkType);
        if (isTypeProperty && vm.HyperlinkType == HyperlinkType.Document)
        {
          // Queuing at Input priority puts off the focus call until pending bindings and layout
          // have been processed, so the text box is ready to take focus.
          this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() => this.DocumentTextBox.Focus()));
        }
        else if (isTypeProperty && vm.HyperlinkType == HyperlinkType.Url)
        {
          this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, new Action(() => this.UrlTextBox.Focus()));
        }
      }
    }
    #endregion
  }
}
