/*
 * An ArcMap command starts an edit session on the workspace of whatever layer or table is
 * selected. Enabled decides whether the command is available, optionally checking editability and
 * caching the result per selected object. DoExecute first switches the edit session if the
 * selected dataset lives in another workspace. That switch means closing the current session
 * (offering to save) and starting a new one, and every failure is reported by a message box and
 * ends the command. It then makes the edit UI visible, targets the selected feature layer and
 * picks an edit template for it. It can also restrict selectability to this layer and finally sets
 * the File_Save tool.
 */
using System;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using Microsoft.Win32;
using IxdaVan;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.ArcGIS;
using SoldeVik.IxdaVan.Commands.Base;
using SoldeVik.IxdaVan.Core.Base;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Images;
using Resources = BriteTra.Resources.Resource;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Command that starts editing the selected layer.
    /// </summary>
    [Guid("9A4702B3-2A97-4B1B-8779-A54E1FCE2B46")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.StartEditingLayerCmd")]
    public sealed class StartEditingLayerCmd : SoldeVikFreeCommand
    {
public const string _NAME = "StartEditingLayer";
        /// <summary>
        /// Caption, message and tooltip come from configuration, and the bitmap is looked up by the
        /// command name.
        /// </summary>
        public StartEditingLayerCmd()
        {
            _name = _NAME;
            _message = Configs.Instance.StartEditingSelectedLayer.Message;
            _caption = Configs.Instance.StartEditingSelectedLayer.Name;
            _toolTip = Configs.Instance.StartEditingSelectedLayer.ToolTip;
            _bitmap = ImageManager.GetBitmap(_name);
        }
        /// <summary>
        /// The last selected object for which editability was computed, so Enabled can reuse
        /// _enabled until the selection changes.
        /// </summary>
        private object _lastSelectedObject;
        private IEditor _editor;
        private bool _enabled = true;
        private void BehaviorToolUpdated(bool trackDataEditability)
        {
            _enabled = GetEnabled();
        }
        private void Initialize()
        {
            _enabled = GetEnabled();
        }
        /// <summary>
        /// Enables or disables the command with respect to the current application state
        /// </summary>
        public override bool Enabled
        {
            // With no selection the command is disabled. Without editability tracking, it is
            // enabled for any selection that maps to a dataset. With tracking, it also requires
            // the dataset and its workspace to be editable.
            get
            {
                object obj = Document.GetSelectedObject();
                if (obj == null)
                    return false;

                bool trackDataEditability = XtSingleton<XtBehaviorTool>.Instance.TrackDataEditability;

                if (!trackDataEditability)
                {
                    // The cache is cleared here so that switching tracking on later forces a fresh
                    // check.
                    _lastSelectedObject = null;
                    _enabled = EditHelpers.GetDataset(obj) != null;
                    return _enabled;
                }

                // Editability is recomputed only when the selected object differs by reference.
                // Changes to the same object's state are not seen until the selection changes.
                if (obj != _lastSelectedObject)
                {
                    _lastSelectedObject = obj;
                    var dataset = EditHelpers.GetDataset(obj);
                    bool workspaceCanEdit;
                    // A null dataset makes IsEditable return false, so Workspace is never touched.
                    // When the workspace cannot report its edit capability, it is treated as
                    // editable.
                    _enabled = dataset.IsEditable(_editor) &&
                               (!dataset.Workspace.TryGetCanEdit(out workspaceCanEdit) || workspaceCanEdit);
                }
                return _enabled;
            }
        }
        private bool GetEnabled()
        {
            // Computes the same enabled state as the property but without the workspace check and
            // without updating the cache.
            object obj = Document.GetSelectedObject();
            if (obj == null)
                return false;

            IDataset dataset = EditHelpers.GetDataset(obj);
            if (XtSingleton<XtBehaviorTool>.Instance.TrackDataEditability)
                return dataset.IsEditable(_editor);

            return dataset != null;
        }
        protected override void DoExecute()
        {
            // Nothing happens when the selection does not map to a dataset. A selected table
            // yields a null feature layer, so later layer-specific steps are skipped.
            var currentSelectedObject = Document.GetSelectedObject();
            var currentSelectedDataset = EditHelpers.GetDataset(currentSelectedObject);
            var currentSelectedFeatureLayer = currentSelectedObject as IFeatureLayer;

            if (currentSelectedDataset == null)
                return;

            IWorkspace currentSelectedWorkspace = currentSelectedDataset.Workspace;

            // Only a change of workspace restarts the session. Selecting another layer in the
            // already-edited workspace goes straight to the UI steps below.
            if (_editor.EditWorkspace != currentSelectedWorkspace)
            {
                if (currentSelectedDataset.IsReadOnly())
                {
                    MessageBox.Show(Owner,
                        Resources.StartEditingLayerCmd_Info_Dataset_Is_Read_Only,
                        Resources.IxdaVanName, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return;
                }
                if (currentSelectedDataset.IsBeingEditedOutsideCurrentSession())
                {
                    MessageBox.Show(Owner,
                        Resources.StartEditingLayerCmd_Info_Dataset_Is_Locked,
                        Resources.IxdaVanName, MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return;
                }
                // If edits exist, the user chooses Yes (save), No (discard) or Cancel (abort the
                // command). Without edits the result stays None, so StopEditing is called with
                // false.
                if (_editor.EditState == esriEditState.esriStateEditing)
                {
                    DialogResult result = DialogResult.None;
                    if (_editor.HasEdits())
                    {
                        result = MessageBox.Show(Owner,
                                                 Resources.StartEditing_Question_SaveEdits,
                                                 Resources.IxdaVanName,
                                                 MessageBoxButtons.YesNoCancel);
                    }
                    if (result == DialogResult.Cancel)
                        return;

                    var prevCursor = Cursor.Current;
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // The wait cursor is shown only for the stop, and the finally block
                        // restores the previous cursor even when saving throws.
                        _editor.StopEditing(result == DialogResult.Yes);
                    }
                    catch (COMException ex)
                    {
                        Logger.Error(ex, @"XTStartEditingLayerCmd Cannot save to store");
                        // A COM error with this particular code is only logged, and the command
                        // carries on to start editing. Any other COM error shows a save-failure
                        // message and aborts.
                        if (ex.ErrorCode != -2147217149) // #969
                        {
                            MessageBox.Show(Owner, Resources.StartEditing_Error_SaveEdits,
                                            Resources.IxdaVanName,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                    finally
                    {
                        Cursor.Current = prevCursor;
                    }
                    Document.SetCurrentTool(@"File_Save", true, true);
                }
                try
                {
                    // If the session starts but setting the current layer throws, the new session
                    // is stopped without saving so no half-configured session remains open.
                    _editor.StartEditing(currentSelectedWorkspace);
                    try
                    {
                        _editor.SetCurrentLayer2(currentSelectedLayer: currentSelectedFeatureLayer,
                                                 dataset: currentSelectedDataset);
                    }
                    catch
                    {
                        _editor.StopEditing(false);
                        MessageBox.Show(Owner,
                            Resources.StartEditing_Error_StartEditing,
                            Resources.IxdaVanName, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        return;
                    }
                }
                catch (COMException startEditingException)
                {
                    // This error code is reported as a table that is not versioned. Other COM
                    // errors are logged and shown as a generic start-editing failure.
                    if (startEditingException.ErrorCode == -2147220650)
                        MessageBox.Show(Owner,
                                        Resources.StartEditingLayerCmd_TableNotVersioned,
                                        Resources.IxdaVanName, MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                    else
                    {
                        Logger.Error(startEditingException, @"StartEditingLayerCmd");
                        MessageBox.Show(Owner,
                            Resources.StartEditing_Error_StartEditing,
                            Resources.IxdaVanName, MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                    return;
                }
            }

            // The registry preference decides below whether the create-features bar and edit
            // templates are brought up, or just the editor bar.
            bool multiuserEdit = HackMultiuserEditByDefault;

            Document.EnsureCommandBarVisible(multiuserEdit);

            // Standalone tables stop here, after the session and command bar are in place, since
            // the remaining steps need a feature layer.
            if (currentSelectedFeatureLayer == null)
                return;

            _editor.SetCurrentLayer2(currentSelectedLayer: currentSelectedFeatureLayer, dataset: currentSelectedDataset);
            if (multiuserEdit)
            {
                // The window is shown if hidden. A template is chosen only if the layer is
                // visible, the window is visible and no template is current.
                IDockableWindow dw = Application.FindDockableWindow(ArcGisUtils.GUID_EDITOR);
                if (dw != null)
                {
                    if (!dw.IsVisible())
                        dw.Show(show: true);
                    try
                    {
                        if (currentSelectedFeatureLayer.Visible && dw.IsVisible())
                        {
                            var setTemplateEditor = _editor as IEditor3;
                            if (setTemplateEditor != null)
                            {
                                IEditTemplate editTemplate = setTemplateEditor.CurrentTemplate;
                                if (editTemplate == null)
                                {
                                    // The first template belonging to the selected layer becomes
                                    // current. If none matches, CurrentTemplate stays null.
                                    for (int i = 0, n = setTemplateEditor.TemplateCount; i < n; i++)
                                    {
                                        editTemplate = setTemplateEditor.Template[i];
                                        if (editTemplate == null ||
                                            editTemplate.Layer != currentSelectedFeatureLayer)
                                            continue;
                                        setTemplateEditor.CurrentTemplate = editTemplate;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Error(ex, @"XTStartEditingLayerCmd activate dockable window");
                    }
                }
            }

            // All layers in the focus map are first made non-selectable, then only the selected
            // feature layer is made selectable again. UpdateContents refreshes the table of
            // contents to show it.
            if (XtSingleton<XtStartEditingSelectedLayerTool>.Instance.SelectedLayerIsOnlySelectable)
            {
                var document = Document as IMxDocument;
                if (document != null)
                {
                    document.FocusMap.MarkAllLayersAsOnlySelectable(false);
                    if (currentSelectedFeatureLayer != null)
                    {
                        currentSelectedFeatureLayer.Selectable = true;
                        document.UpdateContents();
                    }
                }
            }

            // This runs on every path that reaches the end, whether or not the workspace changed.
            Document.SetCurrentTool(@"File_Save", true, true);
        }

        private bool HackMultiuserEditByDefault
        {
            // Returns false for ArcGIS versions below 10. Otherwise it reads the editor preference
            // from HKCU and defaults to true when the key or value is missing or reading fails.
            get
            {
                Version arcGisVersion = ArcGisUtils.ArcGisVersion;
                if (arcGisVersion.Major < 10)
                    return false;

                const string name = @"CreateMultiuserEnvironments";
                // For version 10.2 the key is Software\ESRI\ArcGISEditor\10.2\Preferences.
                string subKeyName = String.Format(@"Software\ESRI\ArcGISEditor\{0}.{1}\Preferences", arcGisVersion.Major, arcGisVersion.Minor);
                try
                {
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(subKeyName, false);
                    if (key != null)
                        using (key)
                            return Convert.ToBoolean(key.GetValue(name, true));
                }
                catch (Exception ex)
                {
                    Logger.Info(ex, "Getting {0} * {1} value", subKeyName, name);
                }
                // Reached when the key does not exist or an exception was logged.
                return true;
            }
        }
    }
}
