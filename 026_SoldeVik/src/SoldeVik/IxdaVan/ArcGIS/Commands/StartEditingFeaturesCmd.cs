/*
 * Starts an ArcMap edit session on the workspace that holds the selected features of the focus
 * map. DoExecute collects feature layers that have a selection, keeps the datasets the shared edit
 * helper deems editable with the editor extension found in OnCreate, and adds the layer and
 * dataset counts to the statistics registry. When those datasets span more than one workspace, it
 * hands off to the helper's ExecuteCommand. With one workspace, it stops any session on a
 * different workspace, asking whether to save edits, and then starts editing the target. It ends
 * by making the edit command bar visible and setting the current tool.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
  using System;
  using System.Linq;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using ESRI.ArcGIS.ArcMapUI;
  using ESRI.ArcGIS.Carto;
  using ESRI.ArcGIS.Editor;
  using ESRI.ArcGIS.Geodatabase;
  using ESRI.ArcGIS.GeoDatabaseUI;
  using ESRI.ArcGIS.SystemUI;
  using Utils.Localization2;
  using Statistics;

  /// <summary>Represents the IxdaVan command to start editing features in a map.</summary>
  [Guid("225F12DC-3D6F-487F-83BD-8A7BA78E1929")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.StartEditingFeaturesCmd")]
  [ComVisible(true)]
  public sealed class StartEditingFeaturesCmd : SoldeVikFreeCommand
  {
    public const string _NAME = "StartEditingFeatures";
    /// <summary>
    /// Looked up in OnCreate; if the lookup throws, the error is logged and this stays null.
    /// </summary>
    private IEditor _editor;

    /// <summary>Initializes a new instance of the <see cref="StartEditingFeaturesCmd"/> class.</summary>
    public StartEditingFeaturesCmd()
    {
      _name = "StartEditingFeatures";
      _bitmap = UI.Images.ImageManager.GetBitmap("StartEditingFeatures");
      _caption = BriteTra.Resources.Resource.StartEditingSelectedFeaturesCmd_Caption;
      _message = BriteTra.Resources.Resource.StartEditingSelectedFeaturesCmd_Message;
      _toolTip = BriteTra.Resources.Resource.StartEditingSelectedFeaturesCmd_Tooltip;
    }

    /// <summary>When overridden in a derived class, performs the creation of an object.</summary>
    protected override void OnCreate()
    {
      try
      {
        _editor = ArcGisUtils.FindEditorExtension(this.Application);
      }
      catch (Exception exc)
      {
        Logging.Logger.Error(exc, "IxdaVan.ArcGIS.Commands.StartEditingFeatures");
      }
    }

    /// <summary>Specifies if the command is enabled or not.</summary>
    public override bool Enabled => true;

    /// <summary>When overridden in a derived class, performs the command's action.</summary>
    protected override void DoExecute()
    {
      // Get layers with feature selection in the current map/scene.
      IMxDocument mxDoc = this.Document as IMxDocument;
      if (mxDoc == null)
      {
        return;
      }

      // Only feature layers whose selection is non-empty are kept.
      IFeatureLayer[] selectedLayers = mxDoc.FocusMap.GetLayers(null, true, null).OfType<IFeatureLayer>().Where(l => LayerUtils.HasSelection(l))
                                            .ToArray();
      if (!selectedLayers.Any())
      {
        MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditingFeaturesCmd_Info_NoSelection,
                        BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }

      // Counts are recorded only once at least one selected layer exists; for example, three
      // selected layers add 3.
      global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.LayersCount, selectedLayers.Count());
      // Layers whose dataset the helper rejects for the current editor are dropped here.
      IDataset[] selectedDatasets = selectedLayers.Select(l => global::IxdaVan.EditHelpers.GetDataset(l)).Where(IsEditable).ToArray();
      if (!selectedDatasets.Any())
      {
        MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditingFeaturesCmd_Info_NoEditableDatasets,
                        BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        return;
      }

      global::IxdaVan.StatisticsRegistry.IncrementValue(StatisticsName, StatisticsPropertyType.DatasetsCount, selectedDatasets.Count());
      // Distinct uses default equality on the workspace objects; datasets from two different
      // workspaces give a length of 2, so the session choice is left to the helper.
      IWorkspace[] targetWorkspaces = selectedDatasets.Select(d => d.Workspace).Distinct().ToArray();
      if (targetWorkspaces.Length > 1)
      {
        global::IxdaVan.EditHelpers.ExecuteCommand(this.Document);
        return;
      }

      IWorkspace targetWorkspace = targetWorkspaces.First();
      // If the editor already edits the target workspace, the session steps are skipped and only
      // the command bar and tool are set.
      if (_editor.EditWorkspace != targetWorkspace)
      {
        if (_editor.EditState == esriEditState.esriStateEditing)
        {
          // Stays None when there are no edits, so no question is asked and StopEditing below
          // receives false.
          DialogResult result = DialogResult.None;
          if (_editor.HasEdits())
          {
            result = MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditing_Question_SaveEdits,
                                     BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.YesNoCancel);
          }

          // Cancel leaves the current session untouched.
          if (result == DialogResult.Cancel)
          {
            return;
          }

          Cursor oldCursor = Cursor.Current;
          try
          {
            Cursor.Current = Cursors.WaitCursor;
            // Yes saves the edits; No or None discards them.
            _editor.StopEditing(result == DialogResult.Yes);
          }
          catch (COMException exc)
          {
            Logging.Logger.Error(exc, "IxdaVan.ArcGIS.Commands.StartEditingFeatures");
            // For this one error code the failure is only logged and the flow goes on to start
            // editing the target; any other code shows an error and stops.
            if (exc.ErrorCode != -2147217149)
            {
              MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditing_Error_SaveEdits,
                              BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK,
                              MessageBoxIcon.Hand);
              return;
            }
          }
          finally
          {
            Cursor.Current = oldCursor;
          }

          // Runs after the old session is stopped and before the new one is started.
          global::IxdaVan.EditHelpers.SetCurrentTool(this.Document, "Edit session finished", true, true);
        }

        try
        {
          _editor.StartEditing(targetWorkspace);
        }
        catch (COMException exc)
        {
          // This error code shows the not-versioned message instead of the generic one; in both
          // cases the method returns before the command bar and tool steps.
          if (exc.ErrorCode == -2147220650)
          {
            MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditingLayerCmd_TableNotVersioned,
                            BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }
          else
          {
            Logging.Logger.Error(exc, "IxdaVan.ArcGIS.Commands.StartEditingFeatures_Session");
            MessageBox.Show(this.Owner, BriteTra.Resources.Resource.StartEditing_Error_StartEditing,
                            BriteTra.Resources.Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          }

          return;
        }
      }

      // Reached after a successful start, or when the target workspace was already being edited.
      global::IxdaVan.EditHelpers.EnsureCommandBarVisible(this.Document, true);
      global::IxdaVan.EditHelpers.SetCurrentTool(this.Document, "Start editing finished", true, true);
    }

    private bool IsEditable(IDataset ds)
    {
      // Wraps the shared helper with this command's editor, so the Where call above can use it as
      // a method group.
      return global::IxdaVan.EditHelpers.IsEditable(ds, _editor);
    }
  }
}
