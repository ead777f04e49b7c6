/*
 * Code-behind for a WPF control that offers five actions for a tool: saving a generated Python
 * script to a file, copying that script to the clipboard, saving a PNG screenshot, copying a
 * screenshot to the clipboard, and opening a customize dialog. The script and customize actions
 * arrive as events from the view model, which the control subscribes to when its DataContext
 * changes and drops on Unloaded, while the two screenshot actions are click handlers. Every action
 * first bumps a usage counter keyed by the component name, when there is one. It then does its
 * work inside a try/catch that logs any exception and shows an accented error dialog on the parent
 * MetroWindow.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.MahApps.Metro.Controls.Dialogs;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View.Screenshot;
using SoldeVik.IxdaVan.UI.ViewModel;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;

namespace SoldeVik.IxdaVan.UI.View {
    /// <summary>
    /// Interaction logic for XtButtonListOptions.xaml
    /// </summary>
    public partial class XtButtonListOptions {
        /// <summary>
        /// Subscribing to Unloaded lets the control detach the view model's events when it leaves
        /// the tree, so the view model does not keep calling into a removed control.
        /// </summary>
        public XtButtonListOptions() {
            InitializeComponent();

            // Listen this control was unloaded
            Unloaded += UserControl_Unloaded;
        }

        /// <summary>
        /// Element to capture. When it is non-null it takes precedence, and ScreenshotDescriptor is
        /// ignored by both screenshot handlers.
        /// </summary>
        public FrameworkElement Screenshot {
            get { return (FrameworkElement) GetValue(ScreenshotProperty); }
            set { SetValue(ScreenshotProperty, value); }
        }

        /// <summary>
        /// Fallback capture source, used only while Screenshot is null.
        /// </summary>
        public XtScreenshotDescriptor ScreenshotDescriptor {
            get { return (XtScreenshotDescriptor) GetValue(ScreenshotDescriptorProperty); }
            set { SetValue(ScreenshotDescriptorProperty, value); }
        }

        /// <summary>
        /// Both dependency properties default to null, so a screenshot source must be set or bound
        /// before the screenshot buttons can capture anything useful.
        /// </summary>
        public static readonly DependencyProperty ScreenshotProperty = DependencyProperty.Register(
            "Screenshot",
            typeof(FrameworkElement),
            typeof(XtButtonListOptions),
            new PropertyMetadata(null)
            );

        public static readonly DependencyProperty ScreenshotDescriptorProperty = DependencyProperty.Register(
            "ScreenshotDescriptor",
            typeof(XtScreenshotDescriptor),
            typeof(XtButtonListOptions),
            new PropertyMetadata(null)
            );

        /// <summary>
        /// Recomputed on every access. It first asks Window.GetWindow for the hosting window, and
        /// if that is not a MetroWindow it walks up parents through TreeHelper until it reaches
        /// one.
        /// </summary>
        private MetroWindow ParentWindow {
            get {
                MetroWindow window = Window.GetWindow(this) as MetroWindow;
                if (window != null) {
                    return window;
                }

                DependencyObject parent = Parent;
                while (!(parent is MetroWindow)) {
                    parent = TreeHelper.GetParentObject(parent);
                }
                return parent as MetroWindow;
            }
        }

        /// <summary>
        /// Direct cast: a null DataContext yields null, but a DataContext of any other type throws
        /// InvalidCastException.
        /// </summary>
        private XtButtonListOptionsVM ViewModel {
            get { return (XtButtonListOptionsVM) DataContext; }
        }

        /// <summary>
        /// The null-conditional chain returns null if any link is missing, and callers then skip
        /// the statistics call instead of failing.
        /// </summary>
        private string ComponentName {
            get {
                return ViewModel?.Parent?.CustomTool?.Component?.Name;
            }
        }

        /// <summary>
        /// The old view model is unhooked before the new one is hooked, so handlers stay attached
        /// only to the active view model. The 'as' casts turn values of other types into null, and
        /// the null checks then skip them.
        /// </summary>
        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
            XtButtonListOptionsVM previousViewModel = e.OldValue as XtButtonListOptionsVM;
            XtButtonListOptionsVM activeViewModel = e.NewValue as XtButtonListOptionsVM;

            if (previousViewModel != null) {
                UnwireViewModelEvents(previousViewModel);
            }

            if (activeViewModel != null) {
                WireViewModelEvents(activeViewModel);
            }
        }

        /// <summary>
        /// The null guard makes this safe to call with whatever DataContext currently holds.
        /// </summary>
        private void WireViewModelEvents(XtButtonListOptionsVM viewModel) {
            if (viewModel == null) {
                return;
            }

            viewModel.SaveAsPythonScript += HandleSaveAsPythonScript;
            viewModel.SaveAsPythonScriptToClipboard += HandleSaveAsPythonScriptToClipboard;
            viewModel.CustomizeTool += HandleCustomizeTool;
        }

        private void UnwireViewModelEvents(XtButtonListOptionsVM viewModel) {
            if (viewModel == null) {
                return;
            }

            viewModel.SaveAsPythonScript -= HandleSaveAsPythonScript;
            viewModel.SaveAsPythonScriptToClipboard -= HandleSaveAsPythonScriptToClipboard;
            viewModel.CustomizeTool -= HandleCustomizeTool;
        }

        /// <summary>
        /// The counter is incremented before the dialog opens, so a cancelled save still counts as
        /// one use.
        /// </summary>
        private void HandleSaveAsPythonScript(object sender, XtToolParametersEventArgs e) {
            var name = ComponentName;
            if (!string.IsNullOrWhiteSpace(name)) {
                global::IxdaVan.StatisticsRegistry.IncrementValue(
                    name, StatisticsPropertyType.ScriptToFile, 1
                );
            }

            // The message is stored and shown after the try block, so a failure in any step, from
            // the dialog to the file write, ends in the same single error dialog.
            string exceptionMessage = null;

            // Declared outside the try so the catch can log the chosen path. It is still null if
            // the failure happens before the dialog returns.
            string filePath = null;
            try {
                // Create Save dialog for user to select location and filename
                SaveFileDialog saveFileDialog = new SaveFileDialog {
                    AddExtension = true,
                    CheckFileExists = false,
                    CheckPathExists = true,
                    CreatePrompt = false,

                    Filter = string.Format("{0}|{1}"
                        , "IxdaVan Python (*.xpy)|*.xpy"
                        , SoldeVik.IxdaVan.Core.Properties.Resources.AllFiles_Filter_DisplayName
                        ),
                    OverwritePrompt = true,
                    Title = Resources.OutputStorageControl_SaveButtonCaption
                };

                // ShowDialog returns bool?, and only an explicit false cancels. The early return
                // happens inside the try, so a cancel shows no message.
                if (saveFileDialog.ShowDialog(ParentWindow) == false) {
                    return;
                }

                filePath = saveFileDialog.FileName;

                // The builder turns the tool and its parameters into the script text.
                // Encoding.UTF8 makes File.WriteAllText write a byte-order mark before that text.
                var xpp = new global::IxdaVan.ToolCommandBuilder(e.Tool, e.Parameters);
                var text = xpp.BuildCommandLine();
                File.WriteAllText(filePath, text, Encoding.UTF8);
            } catch (Exception ex) {
                // The placeholders are out of order on purpose: {1} takes the path and {0} the
                // tool name, matching the argument order.
                Logger.Error(ex, "While saving Python script to \"{1}\" with tool \"{0}\"", e.Tool.Name, filePath);
                exceptionMessage = ex.Message;
            }

            // Only a non-blank exception message opens the error dialog, so an exception whose
            // Message is blank is logged but not shown.
            if (!string.IsNullOrWhiteSpace(exceptionMessage)) {
                ParentWindow.ShowMessageAsync(
                    Resources.XtWizard_GeneralError_Title,
                    string.Format(Resources.XtWizard_Error_FailToMakePython, exceptionMessage),
                    MessageDialogStyle.Affirmative,
                    new MetroDialogSettings() {
                        ColorScheme = MetroDialogColorScheme.Accented,
                    });
            }
        }

        /// <summary>
        /// Builds the same script text as the file variant but puts it on the clipboard, with no
        /// dialog, so any failure comes from building the text or from the clipboard call.
        /// </summary>
        private void HandleSaveAsPythonScriptToClipboard(object sender, XtToolParametersEventArgs e) {
            var name = ComponentName;
            if (!string.IsNullOrWhiteSpace(name)) {
                global::IxdaVan.StatisticsRegistry.IncrementValue(
                    name, StatisticsPropertyType.ScriptToClipboard, 1
                );
            }

            string exceptionMessage = null;
            try {
                var xpp = new global::IxdaVan.ToolCommandBuilder(e.Tool, e.Parameters);
                Clipboard.SetDataObject(xpp.BuildCommandLine());
            } catch (Exception ex) {
                Logger.Error(ex, "While copy to clipboard Python script of tool \"{0}\"", e.Tool.Name);
                exceptionMessage = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(exceptionMessage)) {
                ParentWindow.ShowMessageAsync(
                    Resources.XtWizard_GeneralError_Title,
                    string.Format(Resources.XtWizard_Error_FailToMakePython, exceptionMessage),
                    MessageDialogStyle.Affirmative,
                    new MetroDialogSettings() {
                        ColorScheme = MetroDialogColorScheme.Accented,
                    });
            }
        }

        private void ScreenshotToFile_Click(object sender, RoutedEventArgs e) {
            var name = ComponentName;
            if (!string.IsNullOrWhiteSpace(name)) {
                global::IxdaVan.StatisticsRegistry.IncrementValue(
                    name, StatisticsPropertyType.ScreenshotToFile, 1
                );
            }

            // The parent window is resolved once, before the dialog, and reused as the dialog
            // owner and for the error message.
            var parentWindow = ParentWindow;

            string exceptionMessage = null;

            string filePath = null;
            try {
                // Create Save dialog for user to select location and filename
                SaveFileDialog saveFileDialog = new SaveFileDialog {
                    AddExtension = true,
                    CheckFileExists = false,
                    CheckPathExists = true,
                    CreatePrompt = false,

                    Filter = string.Format("{0}|{1}"
                        , "Bitmap Portable Network Graphics (*.png)|*.png"
                        , SoldeVik.IxdaVan.Core.Properties.Resources.AllFiles_Filter_DisplayName
                        ),
                    OverwritePrompt = true,
                    Title = Resources.OutputStorageControl_SaveButtonCaption
                };

                if (saveFileDialog.ShowDialog(parentWindow) == false) {
                    return;
                }

                filePath = saveFileDialog.FileName;

                // The element capture wins whenever Screenshot is set; otherwise the descriptor is
                // captured.
                var screenshot = Screenshot != null
                    ? XtScreenshot.Take(Screenshot)
                    : XtScreenshot.Take(ScreenshotDescriptor);

                // Encodes the capture as a single-frame PNG. File.Create truncates an existing
                // file, which is acceptable because OverwritePrompt has already asked the user,
                // and the using block closes the stream even if Save throws.
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(screenshot));
                using (Stream fileStream = File.Create(filePath)) {
                    encoder.Save(fileStream);
                }

                // The routed event is marked handled only after a successful save, so on cancel or
                // failure it keeps bubbling.
                e.Handled = true;
            } catch (Exception ex) {
                Logger.Error(ex, "While saving screenshot to \"{0}\"", filePath);
                exceptionMessage = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(exceptionMessage)) {
                parentWindow.ShowMessageAsync(
                    Resources.XtWizard_GeneralError_Title,
                    string.Format(Resources.XtWizard_Error_FailToMakeScreenshot, exceptionMessage),
                    MessageDialogStyle.Affirmative,
                    new MetroDialogSettings() {
                        ColorScheme = MetroDialogColorScheme.Accented,
                    });
            }
        }

        /// <summary>
        /// Same capture choice as the file variant, but the image is wrapped in a DataObject and
        /// placed on the clipboard, with no file dialog.
        /// </summary>
        private void ScreenshotToClipboard_Click(object sender, RoutedEventArgs e) {
            var name = ComponentName;
            if (!string.IsNullOrWhiteSpace(name)) {
                global::IxdaVan.StatisticsRegistry.IncrementValue(
                    name, StatisticsPropertyType.ScreenshotToClipboard, 1
                );
            }

            string exceptionMessage = null;
            try {
                var screenshot = Screenshot != null
                    ? XtScreenshot.Take(Screenshot)
                    : XtScreenshot.Take(ScreenshotDescriptor);

                DataObject dataObject = new DataObject();
                dataObject.SetImage(screenshot);
                Clipboard.SetDataObject(dataObject);
            } catch (Exception ex) {
                Logger.Error(ex, "While copy to clipboard screenshot");
                exceptionMessage = ex.Message;
            }

            if (!string.IsNullOrWhiteSpace(exceptionMessage)) {
                ParentWindow.ShowMessageAsync(
                    Resources.XtWizard_GeneralError_Title,
                    string.Format(Resources.XtWizard_Error_FailToMakeScreenshot, exceptionMessage),
                    MessageDialogStyle.Affirmative,
                    new MetroDialogSettings() {
                        ColorScheme = MetroDialogColorScheme.Accented,
                    });
            }
        }

        /// <summary>
        /// Builds the customize view model from every known customization plus the one for
        /// e.Component, then shows it modally through GuiSettingsManager under the given key
        /// string. The owner passed is the Owner handle that a WindowInteropHelper reports for the
        /// parent window.
        /// </summary>
        private void HandleCustomizeTool(object sender, XtComponentEventArgs e) {
            var name = ComponentName;
            if (!string.IsNullOrWhiteSpace(name)) {
                global::IxdaVan.StatisticsRegistry.IncrementValue(
                    name, StatisticsPropertyType.Customize, 1
                );
            }

            string exceptionMessage = null;
            try {
                XtCustomizeDialog customizeWindow = new XtCustomizeDialog {
                    DataContext = new XtCustomizeViewModel(
                        XtToolCustomizer.GetAll(),
                        XtToolCustomizer.Get(e.Component)
                        )
                };
                var windowInteropHelper = new System.Windows.Interop.WindowInteropHelper(ParentWindow);
                GuiSettingsManager.ShowDialog("xtptcstmz_dlg", customizeWindow, 
                    windowInteropHelper.Owner
                    );
            } catch (Exception ex) {
                Logger.Error(ex, "Fail to open dialog windows of customize of IXtComponent \"{0}\"", e.Component.Name);
                exceptionMessage = ex.Message;
            } finally {
                // Runs whether the dialog opened, closed or threw, releasing statistics for the
                // same key string passed to ShowDialog, with false and an empty property list.
                global::IxdaVan.StatisticsRegistry.ReleaseProperties("xtptcstmz_dlg", false, new StatisticsPropertyType[0]);
            }

            // Uses the customize-specific error text, unlike the script and screenshot handlers.
            if (!string.IsNullOrWhiteSpace(exceptionMessage)) {
                ParentWindow.ShowMessageAsync(
                    Resources.XtWizard_GeneralError_Title,
                    string.Format(Resources.XtWizard_Error_FailToOpenCustomize, exceptionMessage),
                    MessageDialogStyle.Affirmative,
                    new MetroDialogSettings() {
                        ColorScheme = MetroDialogColorScheme.Accented,
                    });
            }
        }

        /// <summary>
        /// Detaches whichever view model is current at unload time, then removes this handler
        /// itself so a later Unloaded does not call it again.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e) {
            UnwireViewModelEvents(ViewModel);

            Unloaded -= UserControl_Unloaded;
        }
    }
}
