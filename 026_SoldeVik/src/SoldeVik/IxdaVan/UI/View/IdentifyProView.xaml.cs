/*
 * Code-behind for an identify view that turns view-model requests into dialogs and adds
 * interaction behaviour the bindings cannot express. When the object view model changes, its
 * attribute, attachment, hyperlink and relates events are moved from the old instance to the new
 * one, and each attachment item's save request is tracked as the collection changes. Dialogs are
 * owned by the handle from GetWindowHandle, which prefers the hosting WPF window over the window
 * given to the constructor. The rename timer is shared by the name-click, double-click and tick
 * handlers, so a double click inside its interval opens an item instead of renaming it.
 */
namespace SoldeVik.IxdaVan.UI.View
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Windows.Interop;
    using System.Windows.Threading;
    using SoldeVik.Utils.UI;
    using SoldeVik.IxdaVan.Logging;
    using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
    using SoldeVik.IxdaVan.Tools.IdentifyPro.Hyperlinks;
    using SoldeVik.IxdaVan.Tools;
    using SoldeVik.IxdaVan.UI.ViewModel;
    using SoldeVik.IxdaVan.UI.ViewModel.IdentifyPro;
    using SoldeVik.IxdaVan.UI.ViewModel.LoadManagedRaster;
    using Window = System.Windows.Window;
    using Control = System.Windows.Controls.Control;
    using IWin32Window = System.Windows.Forms.IWin32Window;
    using SoldeVik.IxdaVan.UI.View.LoadManagedRaster;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core;
    using SoldeVik.IxdaVan.UI.Common;
    using System.Windows.Markup;
    using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
    using System.Globalization;

    public partial class IdentifyProView
    {
        /// <summary>
        /// Fallback dialog owner, used only when the view is not inside a WPF window; it is set
        /// only by the second constructor and is null otherwise.
        /// </summary>
        private IWin32Window _window;
        /// <summary>
        /// One-shot 500 ms timer whose Tag holds the attachment to rename; the name-click handler
        /// starts it, and the double-click handler and the tick itself stop it.
        /// </summary>
        private readonly DispatcherTimer _renameTimer;

        public IdentifyProView()
        {
            // Set before InitializeComponent so that bindings and formatting in the loaded XAML
            // use the current culture rather than the WPF default language.
            Language = XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
            // This overload also starts the timer, so the first tick arrives with no Tag;
            // RenamingTimer_Tick then just stops it.
            _renameTimer = new DispatcherTimer(
                TimeSpan.FromMilliseconds(500d),
                DispatcherPriority.Background,
                RenamingTimer_Tick,
                Dispatcher.CurrentDispatcher);
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the default constructor and keeps the owner that dialogs fall back to when no
        /// WPF window hosts the view.
        /// </summary>
        public IdentifyProView(IWin32Window window)
            : this()
        {
            _window = window;
        }

        /// <summary>
        /// Null when the DataContext is another type; most handlers below dereference it without a
        /// check.
        /// </summary>
        public IdentifyProViewModel IdentifyProVM => DataContext as IdentifyProViewModel;

        private ObjectViewModel ObjectVM => ObjectInfo.DataContext as ObjectViewModel;

        #region Event Handlers

        /// <summary>
        /// Unsubscribing from the old object view model stops its requests from reaching this view
        /// and drops its references to this view's handlers; subscribing to the new one routes the
        /// current object's requests here.
        /// </summary>
        private void OnObjectViewModelChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is ObjectViewModel oldValue)
            {
                AttributesViewModel oldAttributes = oldValue.Attributes;
                oldAttributes.AttributesChanged -= OnAttributesChanged;
                oldAttributes.AttributePreviewRequested -= OnAttributePreviewRequested;
                oldAttributes.AttributeValueLoadingRequested -= OnAttachmentValueLoadingRequested;
                oldAttributes.SaveValueRequested -= OnAttachmentValueSaveRequested;
                oldAttributes.AttributePropertiesRequested -= OnAttributePropertiesRequested;
                oldValue.Attachments.OpenFileDialogRequested -= OnOpenFileDialogRequested;
                oldValue.Hyperlinks.AddHyperlinkRequested -= OnAddHyperlinkDialogRequested;
                oldValue.ShowRelates -= OnShowRelates;
            }

            if (e.NewValue is ObjectViewModel newValue)
            {
                AttributesViewModel newAttributes = newValue.Attributes;
                newAttributes.AttributesChanged += OnAttributesChanged;
                newAttributes.AttributePreviewRequested += OnAttributePreviewRequested;
                newAttributes.AttributeValueLoadingRequested += OnAttachmentValueLoadingRequested;
                newAttributes.SaveValueRequested += OnAttachmentValueSaveRequested;
                newAttributes.AttributePropertiesRequested += OnAttributePropertiesRequested;
                newValue.Attachments.OpenFileDialogRequested += OnOpenFileDialogRequested;
                newValue.Hyperlinks.AddHyperlinkRequested += OnAddHyperlinkDialogRequested;
                newValue.ShowRelates += OnShowRelates;
            }
        }

        /// <summary>
        /// Redraws the tool's result for the document after an attribute edit; a failure is only
        /// logged, so editing continues.
        /// </summary>
        private void OnAttributesChanged(object sender, AttributesEventArgs e)
        {
            try
            {
                XtIdentifyProTool.Refresh(IdentifyProVM.Document, IdentifyProVM.ObjectContext.Model);
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        /// <summary>
        /// Only raster values are saved here; an exception is swallowed and treated like a false
        /// result, and both report the same error with no exception attached.
        /// </summary>
        private void OnAttachmentValueSaveRequested(object sender, AttributeValueEventArgs e)
        {
            if (!(e.Value is XtRasterValue rasterValue))
            {
                return;
            }

            bool saved = false;
            try
            {
                saved = global::IxdaVan.RasterDialogs.SaveRasterCopy(GetWindowHandle(), rasterValue);
            }
            catch
            {
            }

            if (!saved)
            {
                IdentifyProVM.OnErrorOccured(IdentifyProResources.IdentifyPro_Error_FailedToSaveRasterDataset, null);
            }
        }

        /// <summary>
        /// Returns the new value, or null when the type is neither raster nor blob, a raster
        /// attribute has no editable flag, a dialog is cancelled or an error was reported.
        /// </summary>
        private IXtAttributeValue OnAttachmentValueLoadingRequested(AttributeEventArgs args)
        {
            IXtAttribute attr = args.Attribute;
            switch (attr.Type)
            {
                case XtAttributeType.Raster:
                {
                    if (!(attr is global::IxdaVan.IEditableFlag editableFlag))
                    {
                        break;
                    }

                    try
                    {
                        IXtRasterDataset dataset = null;
                        RasterCompressionType? compression = null;
                        int? compressionQuality = null;

                        // Editable rasters go through the managed-raster window, which also
                        // supplies compression settings; otherwise a plain dataset picker is used
                        // and compression stays null.
                        if (editableFlag.IsEditable)
                        {
                            var window = new XtLoadManagedRasterWindow();
                            
                            XtLoadManagedRasterWindowViewModel window_vm = new XtLoadManagedRasterWindowViewModel();
                            window.DataContext = window_vm;
                            bool? result = GuiSettingsManager.ShowDialog("XtLoadManagedRasterWindow", window, GetWindowHandle().Handle);
                            
                            if (result == true)
                            {
                                dataset = window_vm.Dataset;
                                compressionQuality = window_vm.CompressionQuality;
                                // Read only after an OK result, when the window's view model is
                                // expected to hold a selected compression type.
                                compression = window_vm.SelectedCompressionType.RealValue;
                            }
                        }
                        else
                        {
                            dataset = global::IxdaVan.RasterDialogs.SelectRasterDataset(GetWindowHandle());
                        }

                        // A cancelled dialog leaves the dataset null, so control falls through to
                        // the break and null is returned.
                        if (dataset != null)
                        {
                            return new XtRasterValue(dataset, compression, compressionQuality);
                        }
                    }
                    catch (Exception exception)
                    {
                        IdentifyProVM.OnErrorOccured(
                            IdentifyProResources.IdentifyPro_Error_FailedToLoadRaster, exception);
                    }

                    break;
                }
                case XtAttributeType.Blob:
                {
                    try
                    {
                        // A blob value is built from the path of one chosen file; cancelling
                        // returns null.
                        OpenFileDialog dialog = new OpenFileDialog
                        {
                            Multiselect = false,
                            Title = IdentifyProResources.IdentifyPro_Attributes_Blob_Load_DialogTitle
                        };

                        if (dialog.ShowDialog(GetWindowHandle()) == System.Windows.Forms.DialogResult.OK)
                        {
                            return new XtBlobValue(dialog.FileName);
                        }
                    }
                    catch (Exception exception)
                    {
                        IdentifyProVM.OnErrorOccured(
                            IdentifyProResources.IdentifyPro_Error_FailedToLoadBlob, exception);
                    }

                    break;
                }
            }

            return null;
        }

        private void OnAttributePreviewRequested(object sender, AttributeEventArgs e)
        {
            IdentifyProVM.OnAttributePreviewRequested(sender, e);
        }

        private void OnAttributePropertiesRequested(object sender, AttributeValueEventArgs e)
        {
            IdentifyProVM.OnAttributePropertiesRequested(sender, e);
        }

        /// <summary>
        /// Lets a single click edit a cell: when focus lands on a cell, editing starts and the
        /// first Control in the cell's visual tree gets focus, with text selected or the drop-down
        /// opened.
        /// </summary>
        private void OnDataGridGotFocus(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is DataGridCell dataCell))
            {
                return;
            }

            if (!(sender is DataGrid dataGrid))
            {
                return;
            }

            // Editing has to begin before the search, because the editor control exists in the
            // cell only once it is in edit mode.
            dataGrid.BeginEdit(e);
            Control editor = FindVisualChild<Control>(dataCell);
            if (editor == null)
            {
                return;
            }

            editor.Focus();

            if (editor is TextBox textBox)
            {
                textBox.SelectAll();
            }
            else if (editor is AutoCompleteBox texBox)
            {
                texBox.SelectAllText();
            }
            else if (editor is ComboBox)
            {
                ((ComboBox)editor).IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// Depth-first, pre-order search that tests each child before descending into it and
        /// returns the first match, or null. For a cell holding Border, then ContentPresenter, then
        /// TextBox, with T as Control, the Border and presenter do not match, so the search
        /// descends until it reaches the TextBox.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject parent)
            where T : DependencyObject
        {
            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(parent); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, index);
                if (child == null)
                {
                    continue;
                }

                T found = child as T;
                if (found != null)
                {
                    return found;
                }

                found = FindVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }

            return default(T);
        }

        /// <summary>
        /// Shows a single-file open dialog with a fixed title; returns the chosen path or null when
        /// cancelled.
        /// </summary>
        private string OnOpenFileDialogRequested(string title, string filePath)
        {
            OpenFileDialog dlg = new OpenFileDialog
            {
                Multiselect = false,
                Title = IdentifyProResources.IdentifyPro_Attachments_Add_DialogTitle
            };

            return dlg.ShowDialog(GetWindowHandle()) == System.Windows.Forms.DialogResult.OK ? dlg.FileName : null;
        }

        /// <summary>
        /// Each attachment item raises its own save request, so handlers move per item. New items
        /// are subscribed before the collection listener is attached, and later additions are
        /// handled by that listener.
        /// </summary>
        private void OnAttachmentsChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue is AttachmentsViewModel oldValue)
            {
                oldValue.Items.CollectionChanged -= OnAttachmentsDialogCollectionChanged;
                foreach (AttachmentViewModel item in oldValue.Items)
                {
                    item.SaveFileDialogRequested -= OnSaveFileDialogRequested;
                }
            }

            if (e.NewValue is AttachmentsViewModel newValue)
            {
                foreach (AttachmentViewModel item in newValue.Items)
                {
                    item.SaveFileDialogRequested += OnSaveFileDialogRequested;
                }

                newValue.Items.CollectionChanged += OnAttachmentsDialogCollectionChanged;
            }
        }

        /// <summary>
        /// The dialog is pre-filled with the suggested path, takes its extension as the default,
        /// asks before overwriting and offers only an all-files filter; returns the chosen path or
        /// null.
        /// </summary>
        private string OnSaveFileDialogRequested(string title, string filePath)
        {
            SaveFileDialog dlg = new SaveFileDialog
            {
                FileName = filePath,
                DefaultExt = Path.GetExtension(filePath),
                AddExtension = true,
                CheckFileExists = false,
                CheckPathExists = true,
                CreatePrompt = false,
                OverwritePrompt = true,
                Filter = $"{Core.Properties.Resources.AllFiles_Filter_DisplayName} (*.*)|*.*",
                Title = IdentifyProResources.IdentifyPro_Attachments_Save_DialogTitle
            };

            return dlg.ShowDialog(GetWindowHandle()) == System.Windows.Forms.DialogResult.OK ? dlg.FileName : null;
        }

        /// <summary>
        /// Keeps per-item subscriptions in step with additions and removals; a Replace supplies
        /// both lists, while a Reset supplies neither and changes nothing here. ToList takes a
        /// snapshot before the loop runs.
        /// </summary>
        private void OnAttachmentsDialogCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IList newItems = e.NewItems;
            if (newItems != null)
            {
                foreach (AttachmentViewModel item in e.NewItems.OfType<AttachmentViewModel>().ToList())
                {
                    item.SaveFileDialogRequested += OnSaveFileDialogRequested;
                }
            }

            if (e.OldItems != null)
            {
                foreach (AttachmentViewModel item1 in e.OldItems.OfType<AttachmentViewModel>().ToList())
                {
                    item1.SaveFileDialogRequested -= OnSaveFileDialogRequested;
                }
            }
        }

        /// <summary>
        /// Opens a separate, non-modal identify window listing the current object's related items.
        /// It copies display settings from the parent, selects the first object and registers the
        /// child with the parent. The local functions below capture window, childVM and objectVM.
        /// </summary>
        private void OnShowRelates(object sender, EventArgs e)
        {
            IdentifyProViewModel parentVM = IdentifyProVM;
            if (parentVM == null)
            {
                return;
            }

            ObjectViewModel objectVM = ObjectVM;
            if (objectVM == null)
            {
                return;
            }

            // The title joins the parent name and the object name; a parent named Parcels with an
            // object named 12 gives "Parcels: 12".
            var childVM = new IdentifyProViewModel(parentVM.Document, parentVM)
            {
                Title = $"{objectVM.Parent.Name}: {objectVM.Name}",
                LayoutDirection = parentVM.LayoutDirection,
                UseDisplayExpression = parentVM.UseDisplayExpression,
                SortAscending = parentVM.SortAscending,
                HideEmptySections = parentVM.HideEmptySections,
                HideLocation = parentVM.HideLocation
            };

            IEnumerable<TocItemViewModel> items = objectVM.Relates.Items;
            var tocVM = new IdentifyProObjectsViewModel(childVM, childVM,
                items,
                parentVM.UseDisplayExpression,
                objectVM.Model);
            childVM.TocVM = tocVM;

            var window = new IdentifyProWindow { DataContext = childVM };
            // Held in a variable so that the same delegate instance can be removed from Reset when
            // the window closes.
            EventHandler resetHandler = CloseWindow;
            childVM.Reset += resetHandler;
            window.Closing += OnWindowClosing;
            window.Closed += OnWindowClosed;
            // Show rather than ShowDialog, so the parent stays usable while the child window is
            // open.
            GuiSettingsManager.Show("IdentifyProWindow", window, GetWindowHandle().Handle);

            // First object of the first group, or null when the relates list is empty.
            childVM.SelectedObject = tocVM.FirstOrDefault()?.Objects.FirstOrDefault();
            parentVM.AddChildren(objectVM, childVM);

            void CloseWindow(object s, EventArgs args) => window.Close();

            // Closing is cancelled whenever the child view model refuses a context change.
            void OnWindowClosing(object s, CancelEventArgs args)
            {
                if (!childVM.CanChangeContext(null, true))
                {
                    args.Cancel = true;
                }
            }

            // Unregisters the child from the parent, clears it and detaches the reset handler so
            // that a later Reset cannot close a window that is already gone.
            void OnWindowClosed(object s, EventArgs args)
            {
                parentVM.RemoveChildren(objectVM);
                childVM.Clear();
                childVM.Reset -= resetHandler;
            }
        }

        /// <summary>
        /// Document links take the chosen document link, File links take the literal "geodatabase"
        /// as their target and every other type takes the URL; a cancelled dialog returns null.
        /// </summary>
        private Hyperlink OnAddHyperlinkDialogRequested()
        {
            var window = new XtAddHyperlinkWindow();
            XtAddHyperlinkWindowViewModel window_vm = new XtAddHyperlinkWindowViewModel();
            window.DataContext = window_vm;
            bool? result = GuiSettingsManager.ShowDialog("XtAddHyperlinkWindow", window, GetWindowHandle().Handle);
            
            if (result == true)
            {
                HyperlinkType type = window_vm.HyperlinkType;
                return new Hyperlink(
                    type == HyperlinkType.Document
                        ? window_vm.DocumentLink
                        : type == HyperlinkType.File
                            ? "geodatabase"
                            : window_vm.URL,
                    type);
            }

            return null;
        }

        /// <summary>
        /// Settings are saved each time the view leaves the tree; this is skipped when there is no
        /// view model.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            IdentifyProViewModel vm = IdentifyProVM;
            if (vm == null)
            {
                return;
            }

            vm.SaveSettings();
        }

        /// <summary>
        /// A scrollable child such as a grid would consume wheel input; the event is marked handled
        /// and re-raised on the parent so the outer scroll area scrolls. If the current cell's
        /// ComboBox drop-down is open, the event is left to it, and a failed lookup still forwards
        /// the event.
        /// </summary>
        private void OnChildPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled)
            {
                return;
            }

            if (sender is DataGrid grd)
            {
                try
                {
                    DataGridCellInfo cellInfo = grd.CurrentCell;
                    FrameworkElement element = cellInfo.Column?.GetCellContent(cellInfo.Item);
                    if (element != null && FindVisualChild<ComboBox>(element)?.IsDropDownOpen == true)
                    {
                        return;
                    }
                }
                catch
                {
                }
            }

            e.Handled = true;
            // A fresh event is needed because the original is now marked handled; setting Source
            // to sender makes the child appear as the origin.
            var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta)
            {
                RoutedEvent = MouseWheelEvent,
                Source = sender
            };

            // Parent is the logical parent; if it is not a UIElement, the wheel event stays
            // handled and nothing scrolls.
            if (!(((Control)sender).Parent is UIElement parent))
            {
                return;
            }

            parent.RaiseEvent(eventArg);
        }

        /// <summary>
        /// Gets the owner window for the dialogs opened from this view.
        /// </summary>
        /// <returns>Win32 window handle.</returns>
        private IWin32Window GetWindowHandle()
        {
            // Each call wraps the hosting window's HWND in a new NativeWindow so that WinForms
            // dialogs can take a WPF owner; outside a WPF window the stored fallback is returned,
            // which may be null.
            IWin32Window retval = _window;
            Window window = Window.GetWindow(this);
            if (window != null)
            {
                var helper = new WindowInteropHelper(window);
                var nativeWindow = new System.Windows.Forms.NativeWindow();
                nativeWindow.AssignHandle(helper.Handle);
                retval = nativeWindow;
            }

            return retval;
        }

        /// <summary>
        /// Stopping the timer first prevents a pending slow-click rename from starting while the
        /// item opens.
        /// </summary>
        private void OnListBoxMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            _renameTimer.Stop();
            if (sender is ListBox listBox)
            {
                object tag = listBox.SelectedValue;
                if (tag is AttachmentViewModel att)
                {
                    att.Open();
                    e.Handled = true;
                }
                else if (tag is HyperlinkViewModel link)
                {
                    link.Open();
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Rename starts only on a click on an attachment that is already selected, after the timer
        /// delay; the click that selects the item does nothing here.
        /// </summary>
        private void OnListBoxNameTextBlockMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {

            object tag = (sender as TextBlock)?.DataContext;
            if (!(tag is AttachmentViewModel att))
            {
                return;
            }

            var listBox = VisualTreeUtils.FindParentByType<ListBox>(sender as DependencyObject);
            
            // Only quick edit if the attachment is selected already
            if (listBox.SelectedValue != att)
            {
                return;
            }

            _renameTimer.Tag = att;
            _renameTimer.Start();
        }

        /// <summary>
        /// Stopped first so that the rename fires once per click; a cleared or non-attachment Tag
        /// does nothing.
        /// </summary>
        private void RenamingTimer_Tick(object sender, EventArgs e)
        {
            _renameTimer.Stop();
            
            if (!(_renameTimer.Tag is AttachmentViewModel att))
            {
                return;
            }

            att.BeginRenaming();
        }

        /// <summary>
        /// Leaving the rename text box ends renaming, passing true.
        /// </summary>
        private void OnListBoxNameTextBlockLostFocus(object sender, RoutedEventArgs e)
        {
            object tag = (sender as TextBox)?.DataContext;
            (tag as AttachmentViewModel)?.EndRenaming(true);
        }

        /// <summary>
        /// Focusing the box when it appears sends typing to it and makes a later LostFocus end the
        /// rename.
        /// </summary>
        private void OnListBoxNameTextBlockVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && sender is TextBox textBox)
            {
                textBox.Focus();
            }
        }

        /// <summary>
        /// A click on an already selected node with the left button highlights its item. The event
        /// is then marked handled when the view model refuses to move to that item, which blocks
        /// the selection change.
        /// </summary>
        private void OnTreeViewButtonMouseDown(object sender, MouseButtonEventArgs e)
        {
            var node = (sender as FrameworkElement)?.DataContext as TreeNode;
            var item = node?.Tag as IIdentifyProUiItem;

            if ((IdentifyProVM.SelectedNode?.Tag as IIdentifyProUiItem) == item
                && e.LeftButton == MouseButtonState.Pressed)
            {
                IdentifyProVM.Highlight(item);
            }

            e.Handled = !IdentifyProVM.CanChangeContext(item, true);
        }

        /// <summary>
        /// Suppresses the tooltip of a trimming text block whose text fits; text blocks without
        /// trimming always show their tooltip.
        /// </summary>
        private void OnToolTipTextBlockOpening(object sender, ToolTipEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBlock textBlock)
            {
                e.Handled = textBlock.TextTrimming != TextTrimming.None && !IsTextTrimmed(textBlock);
            }
        }

        /// <summary>
        /// Measuring with unbounded space makes DesiredSize the full text width, and a smaller
        /// ActualWidth means the text is clipped; for example, ActualWidth 120 with a desired width
        /// of 180 means trimmed.
        /// </summary>
        private static bool IsTextTrimmed(System.Windows.Controls.TextBlock textBlock)
        {
            textBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            return textBlock.ActualWidth < textBlock.DesiredSize.Width;
        }

        /// <summary>
        /// Keeps EditingPanel at the visible top of attributesGrid while scrolling, clamped between
        /// 0 and grid height minus panel height. With a grid of 800 and a panel of 100, the limit
        /// is 700: an OffsetY of -250 gives a top of 250, +30 gives 0, and -900 gives 700.
        /// </summary>
        private void OnScrollViewerScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (e.VerticalChange == 0)
            {
                return;
            }

            // Only an affine Transform carries the offset read below; any other transform leaves
            // the margin unchanged.
            if (!(
                    attributesGrid.TransformToAncestor(ObjectInfo) is Transform
                        transform))
            {
                return;
            }

            double height = attributesGrid.ActualHeight - EditingPanel.ActualHeight;
            double diff = height > 0 ? height : 0;
            Thickness margin = EditingPanel.Margin;
            double value = -transform.Value.OffsetY;
            margin.Top = diff > value ? value > 0 ? value : 0 : diff;
            EditingPanel.Margin = margin;
        }
        #endregion
    }
}
