/*
 * Code-behind for a Metro-styled window that edits tool customization properties shown in a data
 * grid, with a searchable tools list, help and close commands. Custom editor buttons inside grid
 * rows call GetCustomEditorEnvironment to get the row's XtPropertyNode and the hosting window's
 * handle. They then show a native or WinForms dialog owned by that window and write the result
 * back into the node's Value, in most handlers only when the dialog is confirmed. Focus handlers
 * open the editor of a focused cell or pull focus back to a row's first cell. Closing the window
 * saves the view model.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using BriteTra.UI.Dialogs;

using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.Tools.Utils;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View.Controls.CheckComboBox;
using SoldeVik.IxdaVan.UI.ViewModel;

using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using MetadataEditor.Common;
using MetadataEditor.UI.Forms;

namespace SoldeVik.IxdaVan.UI.View
{
    public partial class XtCustomizeDialog : MetroWindow
    {
        /// <summary>
        /// Bundles what an editor dialog needs: the edited node, the raw window handle for APIs
        /// that take an HWND, and a WinForms owner wrapping the same handle for WinForms dialogs.
        /// </summary>
        private sealed class CustomEditorEnvironment
        {
            public IntPtr ParentHandle { get; set; }

            public System.Windows.Forms.IWin32Window OwnerWindow { get; set; }

            public XtPropertyNode Node { get; set; }
        }

        public XtCustomizeDialog()
		{
			InitializeComponent();

			// Focus is queued at Input priority so it runs after loading finishes and the search
			// box can accept it; the open counter is incremented on each Loaded event.
			this.Loaded += (sender, args) =>
			{
				Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
				{
					searchTextBox.Focus();
				}));

				// statistics
				global::IxdaVan.StatisticsRegistry.IncrementValue(XtDialogInfo.DIALOG_NAME, StatisticsPropertyType.Open, 1);
			};
		}

		/// <summary>
		/// The inner DataGrid would otherwise consume wheel input, so the event is marked handled
		/// and a fresh copy is raised on the enclosing ScrollViewer found by
		/// TreeHelper.TryFindParent. Nothing is forwarded while some element holds mouse capture or
		/// when no ScrollViewer is found.
		/// </summary>
		private void propertiesGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			MouseWheelEventArgs mouseWheelArgs;

			DataGrid parentDataGrid;
			if ((parentDataGrid = sender as DataGrid) == null)
				return;

			if (e.MouseDevice.Captured != null)
				return;

			var scrollviewer = TreeHelper.TryFindParent<ScrollViewer>(parentDataGrid);
			if (scrollviewer == null)
				return;

			e.Handled = true;
			// A new args object is needed because the original is already handled; RoutedEvent is
			// the inherited UIElement.MouseWheelEvent, so it bubbles up from the ScrollViewer.
			mouseWheelArgs = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
			mouseWheelArgs.RoutedEvent = MouseWheelEvent;
			mouseWheelArgs.Source = sender;
			scrollviewer.RaiseEvent(mouseWheelArgs);
		}
        
        private void toolsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Only the first newly selected item is scrolled into view; pure deselections carry no
			// added items and are ignored.
			if (e.AddedItems == null || e.AddedItems.Count == 0)
				return;

			var firstAddedItem = e.AddedItems[0];
			if (firstAddedItem == null)
				return;

			toolsList.ScrollIntoView(firstAddedItem);
		}

        private void Close_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			e.Handled = true;

			// The command is always marked handled, but the window closes only when the
			// DataContext is the customize view model, which OnClosed then saves.
			if (!(this.DataContext is XtCustomizeViewModel))
				return;

			SystemCommands.CloseWindow(this);
		}

		private void Close_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
			e.Handled = true;
		}

		private void selectColorButton_Click(object sender, RoutedEventArgs e)
		{
			var env = GetCustomEditorEnvironment(sender);
			if (env == null)
				return;

			var prop = env.Node;
			if (prop == null)
				return;

			// Value must hold a System.Drawing.Color, because the unboxing cast throws on null or
			// any other type.
			var colorDialogProvider = new XtColorSelectorProvider((System.Drawing.Color)prop.Value);
			if (colorDialogProvider.ShowDialog(env.ParentHandle) != true)
				return;

			prop.Value = colorDialogProvider.DrawingColor;
		}

		private void selectSmartAddDataFiltersButton_Click(object sender, RoutedEventArgs e)
		{
			var env = GetCustomEditorEnvironment(sender);
			if (env == null)
				return;

			var prop = env.Node;
			if (prop == null)
				return;

			var currentFilter = (Dictionary<string, IList<string>>)prop.Value;
			// Each list is copied so edits made in the form never touch the node's current value;
			// after cancel the original stays intact, and only on OK is the form's result
			// assigned.
			var filterSettings = currentFilter.ToDictionary(keyValue => keyValue.Key, keyValue => (IList<string>)new List<string>(keyValue.Value));

			using (var form = new GxFiltersCustomizeForm())
			{
				form.SetSettings(filterSettings);
				if (GuiSettingsManager.ShowDialog(SoldeVik.IxdaVan.Core.XtDialogInfo.DIALOG_NAME, form, env.OwnerWindow) != System.Windows.Forms.DialogResult.OK)
					return;

				prop.Value = form.GetSettings();
			}
		}

		private void openFolderButton_Click(object sender, RoutedEventArgs e)
		{
			string logsFolder = Logger.GetLogFolder(false);
			// Explorer is started with the log folder path as its argument, which opens that
			// folder.
			Process.Start("explorer.exe", logsFolder);
		}

		private void selectDirectoryButton_Click(object sender, RoutedEventArgs e)
		{
			var env = GetCustomEditorEnvironment(sender);
			if (env == null)
				return;

			var prop = env.Node;
			if (prop == null)
				return;

			var folderBrowser = new System.Windows.Forms.FolderBrowserDialog();

			var currentDirectory = prop.Value as string;
			// The current path is preselected only when it is a non-empty string.
			if (!String.IsNullOrEmpty(currentDirectory))
				folderBrowser.SelectedPath = currentDirectory;

			if (folderBrowser.ShowDialog(env.OwnerWindow) != System.Windows.Forms.DialogResult.OK)
				return;

			prop.Value = folderBrowser.SelectedPath;
		}

		private void showMetadataTemplateCustomizerButton_Click(object sender, RoutedEventArgs e)
		{
			var env = GetCustomEditorEnvironment(sender);
			XtPropertyNode prop;
			if (env == null || (prop = env.Node) == null)
				return;

			var toolNode = prop.ToolNode;
			if (toolNode == null)
				return;

			// The selected standard and the registered template names are read from sibling
			// properties of the same tool node, matched by customizer property name; a missing
			// sibling yields null.
			var metadataToolProps = toolNode.Properties.OfType<XtPropertyNode>();
			var selectedTemplatePropNode = metadataToolProps.FirstOrDefault(n => n.Customizer.PropertyName == XtMetadataEditorTool.CustomizationPropertiesNames.MetadataStandardName);
			string selectedTemplateName = selectedTemplatePropNode != null ? selectedTemplatePropNode.Value as string : null;

			var registeredTemplatePropNode = metadataToolProps.FirstOrDefault(n => n.Customizer.PropertyName == XtMetadataEditorTool.CustomizationPropertiesNames.MetadataEditorTemplateName);
			string registeredTemplatesNames = registeredTemplatePropNode != null ? registeredTemplatePropNode.Value as string : null;

			using (var form = new CustomizerMetadataEditorForm())
			{
				// The initial-names designation is passed to the form as null, not as a literal
				// template name.
				if (String.Equals(registeredTemplatesNames, MetadataEditorConstants.REGISTERED_TEMPLATE_INITIAL_NAMES_DESGINATION, StringComparison.InvariantCultureIgnoreCase))
					registeredTemplatesNames = null;

				form.Initialize(selectedTemplateName, registeredTemplatesNames);

				// The dialog result is ignored: the registered template choices are rebuilt from
				// GetTemplates for the selected standard however the form closes.
				GuiSettingsManager.ShowDialog(SoldeVik.IxdaVan.Core.XtDialogInfo.DIALOG_NAME, form, env.OwnerWindow);

				if (registeredTemplatePropNode != null)
				{
					registeredTemplatePropNode.Values = new System.Collections.ObjectModel.ObservableCollection<object>(XtMetadataEditorTool.GetTemplates(selectedTemplateName));
				}
			}
		}

		private void selectSpatialReferenceButton_Click(object sender, RoutedEventArgs e)
		{
			var env = GetCustomEditorEnvironment(sender);
			XtPropertyNode prop;
			if (env == null || (prop = env.Node) == null)
				return;

			var currentSpRef = prop.Value as IXtSpatialReference;
			// The dialog allows editing XY, M and Z; the node is updated only when ShowEditDialog
			// returns true.
			var spRefDialogProvider = new XtSpatialReferenceDialogProvider(null)
			{
				HasXY = true,
				HasM = true,
				HasZ = true,
			};

			if (!spRefDialogProvider.ShowEditDialog(env.ParentHandle, currentSpRef, false, false, false, false))
				return;

			prop.Value = spRefDialogProvider.ResultSpatialReference;
		}

		private void propertiesGrid_GotFocus(object sender, RoutedEventArgs e)
		{
			// Only focus arriving directly on a cell is handled, not focus that moves between
			// controls inside it. BeginEdit switches the cell to its editing template so that its
			// editor control exists before it is searched for.
			var cell = e.OriginalSource as DataGridCell;
			if (cell == null)
				return;

			DataGrid dataGrid = (DataGrid)sender;
			bool beginEditResult = dataGrid.BeginEdit(e);

			Control firstVisibleControl = GetFirstVisibleControl(cell);
			if (firstVisibleControl == null)
				return;

			firstVisibleControl.Focus();
			ComboBox firstVisibleComboBox;
			// Dropdowns are opened at once so one click on a combo cell shows its list.
			if ((firstVisibleComboBox = firstVisibleControl as ComboBox) != null)
				firstVisibleComboBox.IsDropDownOpen = true;

			CheckComboBox innerCheckComboBox;
			if ((innerCheckComboBox = firstVisibleControl as CheckComboBox) != null)
				innerCheckComboBox.IsDropDownOpen = true;
		}

		private void HelpBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void HelpBinding_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			(DataContext as IXtButtonListOptionalVM).ShowHelp();
		}

	    protected override void OnClosed(EventArgs e)
	    {
		    // base.OnClosed runs in finally, so the Closed event fires even when Save throws or
		    // the DataContext is not the view model.
		    try
		    {
			    // save when closing this form
			    XtCustomizeViewModel vm;
			    if ((vm = DataContext as XtCustomizeViewModel) == null)
				    return;

			    vm.Save();
		    }
		    finally
		    {
			    base.OnClosed(e);
		    }
	    }

		/// <summary>
		/// Depth-first search in child order. A child that is a Control is itself the candidate and
		/// is not searched further, while any other child is searched recursively. The first
		/// candidate whose own Visibility is Visible wins. For example, cell, then Border, then
		/// TextBox returns the TextBox, while a collapsed Control is skipped along with its
		/// contents.
		/// </summary>
		private static Control GetFirstVisibleControl(DependencyObject obj)
		{
			for (var i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(obj, i);
				if (child == null)
					continue;

				// any of the focusable controls as well: DatePicker, Button, TextBox, DataGrid, 
				// ListBox, ListView etc...
				Control list = child as Control;
				if (list == null)
				{
					list = GetFirstVisibleControl(child);
				}
				if (list != null && list.Visibility == Visibility.Visible)
					return list;
			}
			return null;
		}
        
        private static CustomEditorEnvironment GetCustomEditorEnvironment(object showEditorSender)
		{
			XtPropertyNode prop;
			Window rootWindow;
			IntPtr hwnd;
			System.Windows.Forms.NativeWindow win32Window;

			FrameworkElement editSenderFrameworkElement;
			// Returns null unless the sender is a FrameworkElement whose DataContext is an
			// XtPropertyNode, the row item bound into the editor template.
			if ((editSenderFrameworkElement = showEditorSender as FrameworkElement) == null ||
				(prop = editSenderFrameworkElement.DataContext as XtPropertyNode) == null)
				return null;

			rootWindow = Window.GetWindow(editSenderFrameworkElement);
			// The window must already be shown: without a presentation source the cast or Handle
			// access fails. The HwndSource handle and the interop handle refer to the same window.
			hwnd = ((HwndSource)PresentationSource.FromVisual(rootWindow)).Handle;
			var interopHelper = new WindowInteropHelper(rootWindow);

			win32Window = new System.Windows.Forms.NativeWindow();
			win32Window.AssignHandle(interopHelper.Handle);
			return new CustomEditorEnvironment() { Node = prop, ParentHandle = hwnd, OwnerWindow = win32Window };
		}

        private void RemoveFocus(object sender, MouseButtonEventArgs e)
		{
			DependencyObject visualParent = Keyboard.FocusedElement as DependencyObject;
			if (visualParent == null)
				return;

			// The focused element's ancestors are walked up to the nearest DataGridRow. If there
			// is none, parentRow stays null and GetRowCell returns null, so focus is left
			// unchanged.
			DependencyObject parentElement = VisualTreeHelper.GetParent(visualParent);

			DataGridRow parentRow = null;
			while (parentElement != null && parentRow == null)
			{
				parentRow = parentElement as DataGridRow;
				parentElement = VisualTreeHelper.GetParent(parentElement);
			}

			DataGridCell firstCell = GetRowCell(this.propertiesGrid, parentRow, 0);
			if (firstCell == null)
				return;

			// Moving focus to the row's first cell takes it away from the editor control that held
			// it.
			firstCell.Focus();
		}

		private DataGridCell GetRowCell(DataGrid dataGrid, DataGridRow row, Int32 columnIndex)
		{
			// Only negative indexes are rejected; an index at or past Columns.Count throws at the
			// Columns indexer.
			if (dataGrid == null || row == null || columnIndex < 0)
				return null;

			var rowPresenter = VisualTreeUtils.GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(row);
			var item = rowPresenter == null ? null : rowPresenter.ItemContainerGenerator == null ? null : rowPresenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
			DataGridCell cell = item as DataGridCell;

			// An unrealized cell, as under virtualization, yields no container, so the row and
			// column are scrolled into view and the lookup is retried once; the result may still
			// be null.
			if (cell == null)
			{
				dataGrid.ScrollIntoView(row, dataGrid.Columns[columnIndex]);

				DependencyObject container = rowPresenter == null ? null : rowPresenter.ItemContainerGenerator == null ? null : rowPresenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
				cell = container as DataGridCell;
			}
			return cell;
		}
	}
}
