/*
 * Collects settings for random sampling point generation from a modal dialog and passes them to a
 * CreateRandomSamplingPointsExecutor that does the work. The command is enabled only when the host
 * document is an ArcMap document. On execution it takes the focus map and the selected layer,
 * offers that layer as the default constraining extent layer, and shows the dialog. Cancelling
 * ends the command with nothing created. Otherwise every dialog value is copied into locals before
 * the form is disposed, the executor is built with progress display on, and any failure is
 * reported in a message box.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Common;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Resources;
using BriteTra.UI.Dialogs;

namespace BriteTra.Commands;

[ClassInterface(ClassInterfaceType.None)]
[Guid("E69356FA-B799-4E0B-A1AE-36FD8DF5F2F8")]
[ComVisible(true)]
[ProgId("BriteTra.Commands.CreateRandomSamplingPointsCmd")]
public sealed class CreateRandomSamplingPointsCmd : SoldeVikBaseCommand
{
	public const string NAME = @"SoldeVik_CreateRandomSamplingPointsCmd";


	public CreateRandomSamplingPointsCmd()
	{
		_name = @"SoldeVik_CreateRandomSamplingPointsCmd";
		_caption = Resource.CreateRandomSamplingPointsCmd_Caption;
		_toolTip = Resource.CreateRandomSamplingPointsCmd_Tooltip;
		_message = Resource.CreateRandomSamplingPointsCmd_Message;
		_bitmap = Properties.Resources.dbx;
	}


	/// <summary>
	/// Requires both a host application and an IMxDocument, because DoExecute casts the document to
	/// IMxDocument and reads its map and selected layer.
	/// </summary>
	public override bool Enabled => Application != null && Application.Document is IMxDocument;


	protected override void DoExecute()
	{
		if (Application == null)
			return;


		// The cast relies on the same condition that Enabled checks.
		var doc = (IMxDocument) Application.Document;
		var selectedLayer = doc.SelectedLayer;
		var map = doc.FocusMap;

		// These locals are declared outside the using block so the dialog values stay available
		// after the form is disposed.
		var outputStorage = (object) null;
        var outputFeatureClassName = (string) null;
        var constrainingExtent = (IEnvelope) null;
        var constrainingExtentLayer = (ILayer) null;
		var constrainingLayer = (IFeatureLayer) null;
		var useSelectedFeaturesFromConstrainingLayer = false;
		var referenceLayer = (IFeatureLayer) null;
		var useSelectedFeaturesFromReferenceLayer = false;
        var numberOfPointsValue = 0.0;
        var numberOfPointsField = (string) null;
		var pointNumberUnit = BriteTra.Executors.CreateRandomSamplingPointsExecutor.PointNumberUnits.Total;
        var minAllowedDistanceValue = 0.0;
        var minAllowedDistanceField = (string) null;
        var minAllowedDistanceUnits = esriUnits.esriUnknownUnits;
		var addOutputToMap = false;
        var skipNoDataCells = false;

		var app = Owner;

        using (var form = new CreateRandomSamplingPointsForm())
		{
			form.FocusMap = map;
			// Preselecting the layer chosen in the table of contents means the dialog opens with
			// the user's current layer as the constraining extent layer.
			form.SelectConstrainingExtentLayer(selectedLayer);

			// The dialog is shown through GuiSettingsManager with a string key and the owner
			// window. Any result other than OK returns before an executor is created.
			var result = GuiSettingsManager.ShowDialog(@"CreateRandomSamplingPointsForm", form, app);

			if (result != DialogResult.OK)
				return;

			addOutputToMap = form.AddOutputPointFeatureClassToMap;
			constrainingExtent = form.ConstrainingExtent;
			useSelectedFeaturesFromConstrainingLayer = form.ProcessSelectedFeaturesFromConstrainingLayer;
			referenceLayer = form.ReferenceLayer;
			useSelectedFeaturesFromReferenceLayer = form.ProcessSelectedFeaturesFromReferenceLayer;
			// The feature dataset takes priority. The workspace is used only when no dataset was
			// chosen, so the executor always gets one storage object, typed as object.
			if (form.OutputGdbFeatureDataset != null)
				outputStorage = form.OutputGdbFeatureDataset;
			else
				outputStorage = form.OutputGdbWorkspace;
			outputFeatureClassName = form.OutputFeatureClassName;
			constrainingExtentLayer = form.ConstrainingExtentLayer;
			skipNoDataCells = form.SkipNoDataCells;
			constrainingLayer = form.ConstrainingLayer;
			numberOfPointsValue = form.PointsNumberValue;
			numberOfPointsField = form.PointsNumberFieldName;
			pointNumberUnit = form.PointsNumberUnit;
			minAllowedDistanceValue = form.AllowedDistanceBetweenPointsValue;
			minAllowedDistanceField = form.AllowedDistanceBetweenPointsFieldName;
			minAllowedDistanceUnits = form.AllowedDistanceBetweenPointsUnits;
		}

        CreateRandomSamplingPointsExecutor executor = new CreateRandomSamplingPointsExecutor
        {
            AddOutputPointFeatureClassToMap = addOutputToMap,
            Application = Application,
            ConstrainingExtent = constrainingExtent,
            ConstrainingExtentLayer = constrainingExtentLayer,
            ConstrainingLayer = constrainingLayer,
            Map = map,
            OutputStorage = outputStorage,
            OutputFeatureClassName = outputFeatureClassName,
            ProcessSelectedFeaturesFromConstrainingLayer = useSelectedFeaturesFromConstrainingLayer,
            ProcessSelectedFeaturesFromReferenceLayer = useSelectedFeaturesFromReferenceLayer,
            ReferenceLayer = referenceLayer,
            ShowProgress = true,
            SkipNoDataCells = skipNoDataCells,
            PointNumberValue = numberOfPointsValue,
            PointNumberFieldName = numberOfPointsField,
            PointNumberUnit = pointNumberUnit,
            MinAllowedDistanceValue = minAllowedDistanceValue,
            MinAllowedDistanceFieldName = minAllowedDistanceField,
            MinAllowedDistanceUnits = minAllowedDistanceUnits
        };
        // Any exception from the executor is caught here, its message is put into the localized
        // failure text, and it is shown to the user, so the command itself does not rethrow.
        try
		{
			executor.Execute(null);
		}
		catch (Exception ex)
		{
			var msg = String.Format(Resource.CreateRandomSamplingPointsCmd_OperationFailed, ex.Message);
			MessageBox.Show(app, msg, Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
