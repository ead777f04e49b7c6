/*
 * Splits one feature layer into several output feature classes according to the values of chosen
 * attribute fields. The command is enabled only when the focus map holds a feature layer that
 * LayerChecker considers valid. DoExecute shows a settings dialog whose values are stored under
 * the cmd key and copied onto a SplitLayerByAttributesExecutor. The executor then runs behind a
 * cancellable progress dialog. Cancellation and errors end with a message box, and success can add
 * the new feature classes to the map.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;
using BriteTra.Resources;
using BriteTra.Executors;
using BriteTra.UI.Dialogs;
using SoldeVik.Utils.UI;

namespace BriteTra.Commands
{
	[Guid("CBD52384-040B-4704-BBE6-A9D028336FFC")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComVisible(true)]
	[ProgId("BriteTra.Commands.SplitLayerByAttributesCmd")]
	public sealed class SplitLayerByAttributesCmd : SoldeVikBaseCommand
	{
		/// <summary>
		/// Key under which GuiSettingsManager stores and restores this dialog's settings.
		/// </summary>
		const string cmd = "SoldeVik_SplitLayerByAttributesCmd";
		readonly UID m_layerFilterUID;

		public SplitLayerByAttributesCmd()
		{
			_name = "SoldeVik_SplitLayerByAttributesCmd_Name";
			_caption = Resource.SplitLayerByAttributesCmd_Caption;
			_toolTip = Resource.SplitLayerByAttributesCmd_Tooltip;
			_message = Resource.SplitLayerByAttributesCmd_Message;
			_bitmap = Properties.Resources.split;

			// The filter matches layers implementing IFeatureLayer; the "B" format gives the
			// braced GUID string that UID.Value expects.
			m_layerFilterUID = new UIDClass() {Value = typeof(IFeatureLayer).GUID.ToString("B")};
		}

		public override bool Enabled
		{
			get
			{
				if (Application == null)
					return false;

				var mapDocument = (Application.Document as IMxDocument);
				if (mapDocument == null)
					return false;

				return LayerChecker.ExistsOnTheMap(mapDocument.FocusMap, m_layerFilterUID, LayerChecker.IsLayerValid);
			}
		}

		protected override void DoExecute()
		{
			if (Application == null) return;

			var doc = Application.Document as IMxDocument;

			if (doc == null) return;

			var owner = Owner;

			var executor = new SplitLayerByAttributesExecutor();

			// Copied out of the dialog so it stays readable after the form is disposed.
			var openResultInputDataSource = false;

			using (var dlg = new SplitLayerByAttributesForm())
			{
				dlg.InitLayerToSplit(doc);

				// Set the binded dialog settings

				DialogResult result = GuiSettingsManager.ShowDialog(cmd, dlg, owner);

				// Any result other than OK leaves the executor unconfigured and ends the command.
				if (result != DialogResult.OK)
					return;

				// Set the common code settings

				openResultInputDataSource = dlg.OpenOutputWorkspace;
				executor.CreateSpatialIndex = dlg.CreateSpatialIndex;
				// The dialog's input object is assumed to be a feature layer; anything else throws
				// InvalidCastException here.
				executor.InputLayer = (IFeatureLayer) dlg.InputObject;
				executor.InputLayerUseSelectedFeatures = dlg.InputLayerUseSelectedFeatures;
				executor.OutputLayerName = dlg.OutputLayerName;
				executor.OutputStorage = dlg.OutputStorage;
				executor.FieldsToSplit = dlg.FieldsToSplit;
				executor.AppendOrderNumbers = dlg.AppendOrderNumbers;
				executor.AppendFieldValues = dlg.AppendFieldValues;
			}

			ICollection<IFeatureClass> results = null;

			// Key presses and clicks do not cancel; cancelling is left to the progress dialog's
			// cancel button.
			var cancelTracker = new CancelTrackerClass { CancelOnKeyPress = false, CancelOnClick = false };

			var trackCancel = cancelTracker as ITrackCancel;
			var progressDialogFactory = new ProgressDialogFactoryClass();
			var progressDialog = (IProgressDialog2)progressDialogFactory.Create(trackCancel, Application.hWnd);
			progressDialog.Animation = esriProgressAnimationTypes.esriProgressSpiral;
			progressDialog.CancelEnabled = true;
			progressDialog.Title = Caption;
			progressDialog.ShowDialog();

			try
			{
				// The executor receives the tracker, so a cancel surfaces as
				// OperationCanceledException.
				results = executor.Execute(trackCancel);
			}
			catch (OperationCanceledException)
			{
				MessageBox.Show(
					owner, 
					Resource.SplitLayerByAttributesCmd_OperationCanceled, 
					Resource.IxdaVanName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Information);
				// Returning here skips adding results and the success message.
				return;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);

				MessageBox.Show(
					owner, 
					string.Format(Resource.SplitLayerByAttributesCmd_DoExecuteErrorMessage, ex.Message), 
					Resource.IxdaVanName, 
					MessageBoxButtons.OK, 
					MessageBoxIcon.Error);
				return;
			}
			finally
			{
				// Runs on success, cancel and error alike, so the progress dialog never stays
				// open.
				progressDialog.HideDialog();
			}

			// Results are added only when the user asked to open the output and at least one
			// feature class was produced.
			if (openResultInputDataSource &&
				results != null &&
				results.Count > 0)
			{
				FeatureClassUtils.AddFeatureClassesToTheMap(doc, results);
			}

			MessageBox.Show(
				owner,
				Resource.SplitLayerByAttributesCmd_OpearationSuccessfullyCompleted, 
				Resource.IxdaVanName, 
				MessageBoxButtons.OK, 
				MessageBoxIcon.Information);
		}
	}
}
