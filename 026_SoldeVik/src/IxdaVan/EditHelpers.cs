/*
 * These extension helpers bridge ArcMap's selection in the table of contents to the editor.
 * GetDataset turns a selected layer or table into its underlying dataset. IsEditable decides
 * whether that dataset can be opened in the current edit session. The command-bar and tool helpers
 * look UI items up by GUID or ID and act on them only if found. SetCurrentLayer2 points the
 * editor's target at a feature layer with a subtype code taken from the dataset.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Commands.Base;

namespace IxdaVan
{
    static class EditHelpers
    {
        /// <summary>
        /// Returns null when the document is not an ArcMap document; otherwise it returns the
        /// object selected there, which may also be null.
        /// </summary>
        public static object GetSelectedObject(this IDocument document)
        {
            var mxDoc = document as IMxDocument;
            return mxDoc == null ? null : mxDoc.GetSelectedObject<object>();
        }

        /// <summary>
        /// Checks run in a fixed order: invalid layers are rejected first, then attribute tables,
        /// feature layers and standalone tables are tried in turn, and anything else yields null.
        /// </summary>
        public static IDataset GetDataset(object obj)
        {
            if (obj == null)
                return null;

            var lyr = obj as ILayer;
            // This runs before the casts below, so a feature layer that fails the validity check
            // returns null even though it would match IFeatureLayer.
            if (lyr != null && !LayerChecker.IsLayerValid(lyr, true))
                return null;

            var table = obj as IAttributeTable;
            if (table != null)
                return table.AttributeTable as IDataset;

            var fl = obj as IFeatureLayer;
            if (fl != null)
                return fl.FeatureClass as IDataset;

            var st = obj as IStandaloneTable;
            if (st != null)
                return st.Table as IDataset;

            return null;
        }

        /// <summary>
        /// Any single failing condition returns false. A dataset that is read-only, already being
        /// edited, or locked by another session is never editable here, whatever its versioning.
        /// </summary>
        public static bool IsEditable(this IDataset dataset, IEditor editor)
        {
            if (dataset == null)
                return false;

            if (dataset.IsReadOnly())
                return false;

            if (dataset.IsBeingEdited())
                return false;

            if (dataset.IsBeingEditedOutsideCurrentSession())
                return false;

            var vo = dataset as IVersionedObject3;
            // Editable only when the versioning state matches the session mode. For example, a
            // registered-as-versioned dataset in a non-versioned session gives true == false, so
            // the result is false. The IEditProperties3 cast assumes the editor supports it.
            if (vo != null)
                return vo.IsRegisteredAsVersioned == (((IEditProperties3)editor).MultiuserEditSessionMode == esriMultiuserEditSessionMode.esriMESMVersioned);

            var dei = dataset as IDatasetEditInfo;
            return dei != null && dei.CanEdit;
        }

        public static void EnsureCommandBarVisible(this IDocument doc, bool show)
        {
            // A true flag targets the create-features bar and a false flag targets the editor bar.
            // Either bar is only docked into view and is never hidden.
            var uid = UIDUtils.MakeUid(show
                               ? ArcGisUtils.GUID_CREATEFEATURES
                               : ArcGisUtils.GUID_EDITOR, 0);
            var createFeatures = doc.CommandBars.Find(uid, false, false) as ICommandBar;
            if (createFeatures != null && !createFeatures.IsVisible())
                createFeatures.Dock(esriDockFlags.esriDockShow);
        }

        public static void ExecuteCommand(this IDocument doc)
        {
            object cmdGuid = UIDUtils.MakeUid(ArcGisUtils.GUID_EDITOR, 0);
            // The editor command is executed only when it is found on the document's command bars;
            // otherwise nothing happens.
            ICommandItem editorState = doc.CommandBars.Find(cmdGuid, false, false);
            if (editorState != null)
                editorState.Execute();
        }
        public static void SetCurrentTool(this IDocument doc, string id, bool recursive = true, bool shallow = true)
        {
            var uid = UIDUtils.MakeUid(id, 0);
            // The current tool is left unchanged when no command with this ID is found.
            var command = doc.CommandBars.Find(uid, recursive, shallow);
            if (command != null)
                ArcGisUtils.Application.CurrentTool = command;
        }
        public static void SetCurrentLayer2(this IEditor editor, IFeatureLayer currentSelectedLayer, IDataset dataset)
        {
            var layer = currentSelectedLayer;
            // Null layers and cadastral fabric sublayers are skipped, so the editor's current
            // layer is left unchanged for them.
            if (layer == null || (layer as ICadastralFabricSubLayer) != null)
                return;

            // Datasets with subtypes use their default subtype code; all others use 0.
            int currentSubtype = dataset is ISubtypes
                ? ((ISubtypes) dataset).DefaultSubtypeCode
                : 0;
            ((IEditLayers) editor).SetCurrentLayer(currentSelectedLayer, currentSubtype);
        }
    }
}
