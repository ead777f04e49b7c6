/*
 * Exports attribute data from the focus map to an Excel file. Enabled requires a focus map that
 * holds standalone tables or at least one valid feature layer with fields. DoExecute builds the
 * executor and its parameter control, then shows ExportAttributesForm, filled with the
 * contents-view selection and the stored domain-description flag. It copies the chosen source,
 * fields and file options into the executor, runs the export under a cancellable progress dialog
 * and reports the outcome. A closing handler on the form rejects OK when more than 256 fields are
 * chosen.
 */
namespace BriteTra.Commands {
	using System;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using ESRI.ArcGIS;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Carto;
	using ESRI.ArcGIS.esriSystem;
	using ESRI.ArcGIS.Framework;
	using SoldeVik.Common;
	using SoldeVik.Utils.AL;
	using SoldeVik.Utils.ArcMap;
	using SoldeVik.Utils.UI;
	using Executors;
	using Resources;
	using UI.Controls;
	using UI.Dialogs;
	using Properties;
	using System.Linq;
	using ESRI.ArcGIS.Display;

	[ClassInterface(ClassInterfaceType.None)]
	[Guid("8CD79E21-EED0-4272-914A-F02DD746E936")]
	[ProgId("BriteTra.Commands.Export2ExcelCmd")]
	[ComVisible(true)]
	public sealed class Export2ExcelCmd : FreeBaseCommand {
		public const string _NAME = "ExportToExcel";
		private const string _GuiSettingsCustomKey = "Export Table to MS Excel";
		internal const string __ControlResizeGroupKey = "Export2ExcelForm";
		/// <summary>
		/// Holds the IFeatureLayer interface GUID in braced form ("B" format), used by Enabled to
		/// filter the map's layers.
		/// </summary>
		private readonly UID featureLayerUid;

		public Export2ExcelCmd() {
			UID featureLayerUid = new UID { Value = typeof(IFeatureLayer).GUID.ToString("B") };
			this.featureLayerUid = featureLayerUid;

			_name = "IxdaVan_ExportTable2Excel";
			_caption = Resource.Export2ExcelCmd_Caption;
			_message = Resource.Export2ExcelCmd_Message;
			_toolTip = Resource.Export2ExcelCmd_Tooltip;
			_bitmap = Resources.dcd;
		}

		public override bool Enabled {
			get {
				IApplication application = Application;
				if (application != null) {
					IMxDocument mxDoc = Application.Document as IMxDocument;
					if (mxDoc != null && mxDoc.FocusMap != null) {
						IMap map = mxDoc.FocusMap;
						IStandaloneTableCollection stc = map as IStandaloneTableCollection;
						// When the map exposes no standalone tables, the command is enabled only
						// if some feature layer, searched recursively so nested group members
						// count, is valid and has a feature class with fields.
						if (stc == null || stc.StandaloneTableCount == 0) {
							var featureLayers = map.GetLayers(featureLayerUid, true).OfType<IFeatureLayer>();
							return featureLayers.Any(l => l.Valid && l.FeatureClass != null && l.FeatureClass.Fields != null);
						}
						// Any standalone table enables the command without further checks.
						return true;
					}
				}
				return false;
			}
		}

		protected override void DoExecute() {
			if (Application == null) {
				return;
			}
			IMxDocument mxDoc = Application.Document as IMxDocument;
			// The loop body runs at most once: every path either returns or reaches the break
			// after the success message.
			while (mxDoc != null && mxDoc.FocusMap != null) {
				IWin32Window owner = Owner;
				// настриваем алгоритм
				ExportAttributesToExcelFileExecutor exportAlgorithm = new ExportAttributesToExcelFileExecutor();
				ExportAttributesToExcelControl exportAlgorithmParamsControl = new ExportAttributesToExcelControl();
				SetFileName fileParam = exportAlgorithmParamsControl.FileControl;
				fileParam.Text = Resource.Export2ExcelCmd_OutputParameterCaption;
				// создаем форму
				ExportAttributesForm form = new ExportAttributesForm(exportAlgorithmParamsControl);
				try {
					form.Text = Caption;
					form.ExportTableName = Resource.Export2ExcelCmd_ExportTableCaption;
					form.Map = mxDoc.FocusMap;
					form.DataSource = AppUtils.GetSelectedObject<IAttributeTable>(mxDoc.CurrentContentsView);
					// Reads the stored machine-level flag; the value from the form is written back
					// after the dialog closes, even when the user cancels.
					form.UseDomainDescription = useDomainDescription;
					fileParam.File.DefaultExt = exportAlgorithm.DefaultFileExtension;
					fileParam.File.Filter = Resource.Export2ExcelCmd_SaveFileDilaogFilter;
					// If ShowParams returns false, the command ends here, and finally still
					// disposes the form.
					if (!form.ShowParams()) {
						// пользователь отказался от операции
						return;
					}
					// The handler is attached only while the modal dialog runs, so it can stop an
					// OK with too many fields, and is removed right after.
					form.FormClosing += AttributeFormClosing;
					DialogResult result = GuiSettingsManager.ShowDialog(_GuiSettingsCustomKey, form, owner);
					form.FormClosing -= AttributeFormClosing;
					useDomainDescription = form.UseDomainDescription;
					if (result != DialogResult.OK) {
						// пользователь отказался от выполнения операции
						return;
					}
					// These values are copied while the form is still alive, because finally
					// disposes it afterwards.
					exportAlgorithm.DataSource = form.DataSource;
					exportAlgorithm.JustSelectedItems = form.JustSelectedItems;
					exportAlgorithm.SourceName = form.SourceName;
					exportAlgorithm.FieldNames = form.FieldNames;
					exportAlgorithm.FileName = exportAlgorithmParamsControl.FileControl.FileName;
					exportAlgorithm.OpenAfterCreation = exportAlgorithmParamsControl.FileControl.OpenAfterCreation;
					exportAlgorithm.DomainAndSubtypeDescriptions = form.UseDomainDescription;
				} finally {
					if (form != null) form.Dispose();
				}
				// подготовка к выполнению
				ITrackCancel trackCancel = new CancelTracker { CancelOnKeyPress = false, CancelOnClick = false };
				IProgressDialogFactory progresserFactory = new ProgressDialogFactory();
				IProgressDialog2 progresser = (IProgressDialog2)progresserFactory.Create(trackCancel, Application.hWnd);
				progresser.Animation = esriProgressAnimationTypes.esriProgressSpiral;
				progresser.CancelEnabled = true;
				progresser.Title = Caption;
				// выполнение
				progresser.ShowDialog();
				try {
					// An OperationCanceledException is reported as information, and any other
					// exception is reported as an error that shows its message.
					exportAlgorithm.Execute(trackCancel);
				} catch (OperationCanceledException) {
					// пользователь отменил операцию
					MessageBox.Show(owner, Resource.ExportAttributes_OperationCanceled, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				} catch (Exception ex) {
					// что-то не сработало
					MessageBox.Show(owner, String.Format(Resource.Export2ExcelCmd_ErrorMessage, ex.Message), Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				} finally {
					// Hides the dialog on every outcome. On failure the catch message appears
					// before this runs, and on success it runs before the completion message.
					progresser.HideDialog();
				}
				MessageBox.Show(owner, Resource.ExportAttributes_OperationSuccessfullyCompleted, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				break;
			}
		}

		private void AttributeFormClosing(object sender, FormClosingEventArgs e) {
			ExportAttributesForm form = sender as ExportAttributesForm;
			// Acts only when the user closes the form with an OK result; other close reasons pass
			// unchecked.
			if (form != null && e != null && e.CloseReason == CloseReason.UserClosing && form.DialogResult == DialogResult.OK) {
				var resultFieldNames = form.FieldNames;
				// 257 or more names cancel the close so the user can change the selection; exactly
				// 256 passes.
				if (resultFieldNames != null && resultFieldNames.Count > 256) { // 256 - максимальное количество полей в Excel
					// The message is owned by the form once its handle exists, and by the
					// command's Owner otherwise.
					MessageBox.Show(form.IsHandleCreated ? form : Owner, Resource.ExportAttributesToExcelFileExecutor_TooManyFieldsError, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					e.Cancel = true;
				}
			}
		}

		/// <summary>
		/// Static flag stored in local-machine configuration under "Export Attribute Table" / "Use
		/// Domain Description", read with false as the default.
		/// </summary>
		private static bool useDomainDescription {
			get {
				return ConfigurationManager.GetBooleanConfigPropertyValue(ConfigurationType.LocalMachine, "Export Attribute Table", "Use Domain Description", false);
			}
			set {
				ConfigurationManager.SetBooleanConfigPropertyValue(ConfigurationType.LocalMachine, "Export Attribute Table", "Use Domain Description", value);
			}
		}
	}
}
