/*
 * An ArcMap command that writes the attributes of a standalone table or feature layer from the
 * focus map to a text file. Enabled turns the command on only when the focus map holds a
 * standalone table or a usable feature layer. DoExecute shows an options dialog, copies the user's
 * choices and the configured encoding into an ExportAttributesToCsvFileExecutor, and disposes the
 * dialog. It then runs the executor under a cancellable progress dialog and reports success,
 * cancellation or failure in a message box. The user-scoped values PreferDescriptions,
 * OpenAfterCreation and SelectedEncoding live in the configuration section named _NAME, and
 * DoExecute writes PreferDescriptions back whatever the dialog result.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.ArcMap;
using BriteTra.Executors;
using BriteTra.Properties;
using BriteTra.Resources;
using BriteTra.UI.Controls;
using BriteTra.UI.Dialogs;
using SoldeVik.Utils.UI;

namespace BriteTra.Commands {
	/// <summary>
	/// Implements ArcGIS command, which exports a table to a text file.
	/// </summary>
	[Guid("EB04DFDE-5A37-45BF-A63C-68475FA4C025")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BriteTra.Commands.Export2TextCmd")]
	[ComVisible(true)]
	public sealed class Export2TextCmd : SoldeVikBaseCommand {
        // public constants
        public const string _NAME = "Table2Text";

	    // private constants
        private const string _CAPTION = "Export Table to Text";
        /// <summary>
        /// Key under which GuiSettingsManager.ShowDialog shows the options dialog.
        /// </summary>
        internal const string _HELP_FORM_ID = "Export2TextForm";

        #region Menu enabling helper

        /// <summary>
        /// UID of the IFeatureLayer interface, used as the layer filter for map.GetLayers in
        /// Enabled; it is built once in the constructor and reused by every Enabled query.
        /// </summary>
        private readonly UID _UID_FeatureLayer;

        /// <summary>
        /// Constructor of the command.
        /// </summary>
        public Export2TextCmd() {
            // The "B" format writes the GUID in braces, the string form a UID value takes.
            _UID_FeatureLayer = new UIDClass { Value = typeof(IFeatureLayer).GUID.ToString("B") };

            _name = _NAME;
            _caption = Resource.Export2TextCmd_Caption; // localizable text 
            _message = Resource.Export2TextCmd_Message; // localizable text
            _toolTip = Resource.Export2TextCmd_Tooltip; // localizable text
            
            _bitmap = Properties.Resources.CreateTextFile;
        }

        /// <summary>
        /// Returns a value indicating whether the command is enabled.
        /// </summary>
        public override bool Enabled {
            get {
                // Without an application, a document or a focus map there is nothing to export, so
                // the command stays disabled.
                if (Application == null) {
                    return false;
                }
                var mxDocument = Application.Document as IMxDocument;
                var map = mxDocument == null ? null : mxDocument.FocusMap;
                if (map == null) {
                    return false;
                }

                // The as cast gives null when the map does not expose standalone tables; a single
                // standalone table is enough to enable the command.
                var tables = map as IStandaloneTableCollection;
                if (tables != null && tables.StandaloneTableCount > 0) {
                    return true;
                }

                // Passing true makes GetLayers search inside group layers too; OfType drops any
                // result that is not an IFeatureLayer.
                var featureLayers = map.GetLayers(_UID_FeatureLayer, true).OfType<IFeatureLayer>();
                // A layer counts only if it is valid and has a feature class with fields. For
                // example, a map with one broken feature layer and no tables leaves the command
                // disabled.
                return featureLayers.Any(flayer => flayer.Valid && flayer.FeatureClass != null && flayer.FeatureClass.Fields != null);
            }
        }

        #endregion

        /// <summary>
        /// Executes a command.
        /// </summary>
        protected override void DoExecute() {
            // Applies the same guards as Enabled and ends silently when there is no application or
            // focus map.
            if (Application == null) {
                return;
            }

            var mxDocument = Application.Document as IMxDocument;
            var map = mxDocument == null ? null : mxDocument.FocusMap;
            
            if (map == null) {
                return;
            }
            
            var owner = Owner;
            // The executor is created before the dialog so that its DefaultFileExtension can seed
            // the save-file filter below.
            var executor = new ExportAttributesToCsvFileExecutor();

            // Declared outside the try so the finally block can dispose the dialog on every exit,
            // including the early returns.
            ExportAttributesForm optionsDialog = null;
            try {
                var outputSetter = new SetFileName();
                outputSetter.Text = Resource.Export2TextCmd_OutputParameterCaption;
                
                // The output-file setter is the only extra parameter provider hosted by the
                // dialog.
                optionsDialog = new ExportAttributesForm(new IParamsProvider[] { outputSetter });
                optionsDialog.Text = Caption;
                optionsDialog.SetHelpTopicId(16000);

                optionsDialog.FocusMap = map;
                // Preselects the selected table-of-contents item when it is an IAttributeTable.
                optionsDialog.FocusMapObject = AppUtils.GetSelectedObject<IAttributeTable>(mxDocument.CurrentContentsView);
                optionsDialog.PreferDescriptions = PreferDescriptions;

                outputSetter.Filter.DefaultExt = executor.DefaultFileExtension;
                outputSetter.Filter.Filter = Resource.Export2TextCmd_SaveFileDilaogFilter;
                outputSetter.OverwritePrompt = true;
                outputSetter.OpenAfterCreation = OpenAfterCreation;

                // When initialization fails, the command ends without showing the dialog; the
                // finally block still disposes it.
                if (!optionsDialog.InitializeDialog()) {
                    return;
                }

                var result = GuiSettingsManager.ShowDialog(_HELP_FORM_ID, optionsDialog, owner);

                // The description preference is stored before the result is checked, so it is
                // remembered even when the user cancels.
                PreferDescriptions = optionsDialog.PreferDescriptions;
                if (result != DialogResult.OK) {
                    return;
                }

                // Every executor input is copied here because the dialog is disposed in the
                // finally block before the export runs.
                executor.DataSource = optionsDialog.FocusMapObject;
                executor.JustSelectedItems = optionsDialog.JustSelectedItems;
                executor.SourceName = optionsDialog.SourceName;
                executor.FieldNames = optionsDialog.SelectedFieldNames;
                executor.FileName = outputSetter.FileName;
                executor.OpenAfterCreation = outputSetter.OpenAfterCreation;
                executor.DomainAndSubtypeDescriptions = optionsDialog.PreferDescriptions;

                // The encoding comes from user configuration and defaults to WindowsAnsi when the
                // setting is absent.
                switch (SelectedEncoding) {
                    case TextEncoding.WindowsAnsi:
                        // use default operating system code page
                        executor.Encoding = Encoding.Default;
                        break;
                    case TextEncoding.UTF8:
                        executor.Encoding = Encoding.UTF8;
                        break;
                    case TextEncoding.UTF16:
                        // Encoding.Unicode is UTF-16 little-endian.
                        executor.Encoding = Encoding.Unicode;
                        break;
                }
            } finally {
                if (optionsDialog != null) {
                    optionsDialog.Dispose();
                }
            }
            
            // Key presses and clicks do not cancel, so cancellation comes only from the progress
            // dialog's own cancel button.
            ITrackCancel trackCancel = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };
            
            IProgressDialogFactory progressDialogFactory = new ProgressDialogFactoryClass();
            // Passing hWnd makes the ArcMap main window the owner of the progress dialog.
            var progressDialog = (IProgressDialog2)progressDialogFactory.Create(trackCancel, Application.hWnd);
            progressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
            progressDialog.CancelEnabled = true;
            progressDialog.Title = Caption;
            progressDialog.ShowDialog();

            try {
                // The executor receives the tracker; an OperationCanceledException is reported as
                // a user cancellation, and any other exception's message is shown as an error.
                executor.Execute(trackCancel);
            } catch (OperationCanceledException) {
                MessageBox.Show(owner, Resource.ExportAttributes_OperationCanceled, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            } catch (Exception e) {
                MessageBox.Show(owner, string.Format(Resource.Export2TextCmd_ErrorMessage, e.Message), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            } finally {
                // Runs on every path, but only after a catch block's message box has been
                // dismissed.
                progressDialog.HideDialog();
            }

            // Reached only when Execute returned without throwing.
            MessageBox.Show(owner, Resource.ExportAttributes_OperationSuccessfullyCompleted, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Represents encoding of the created CSV file.
        /// </summary>
        [ComVisible(true)]
        [Guid("9da6e514-735f-42b5-bbd8-23cedba36b07")]
        public enum TextEncoding {
            /// <summary>
            /// Default Active code page on operating system (ANSI).
            /// </summary>
            WindowsAnsi,
            /// <summary>
            /// 8-bit UNICODE Transformation Format.
            /// </summary>
            UTF8,
            /// <summary>
            /// 16-bit UNICODE Transformation Format.
            /// </summary>
            UTF16
        }

        /// <summary>
        /// Gets an encoding of the created CSV file.
        /// </summary>
        private static TextEncoding SelectedEncoding {
            get {
                // Read-only here; an absent setting gives WindowsAnsi.
                return ConfigurationManager.GetEnumConfigPropertyValue(ConfigurationType.User, _NAME, "SelectedEncoding", TextEncoding.WindowsAnsi);
            }
        }

        /// <summary>
        /// Indicates whether to use domain names or null substitutes.
        /// </summary>
        private static bool PreferDescriptions {
            get {
                // Defaults to false; DoExecute writes it back after every dialog run.
                return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, _NAME, "PreferDescriptions", false);
            }
            set {
                ConfigurationManager.SetBooleanConfigPropertyValue(ConfigurationType.User, _NAME, "PreferDescriptions", value);
            }
        }

        /// <summary>
        /// Indicates whether to open the output CSV file after it is created.
        /// </summary>
        private static bool OpenAfterCreation {
            get {
                // Defaults to false and only seeds the output setter's checkbox.
                return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.User, _NAME, "OpenAfterCreation", false);
            }
            set {
                ConfigurationManager.SetBooleanConfigPropertyValue(ConfigurationType.User, _NAME, "OpenAfterCreation", value);
            }
        }
	}
}
