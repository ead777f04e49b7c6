/*
 * Writes edited map-document metadata from a tree of nodes into an ArcMap document. The metadata
 * covers document info, per-data-frame settings and per-layer settings. The target is either the
 * document open in ArcMap or a separate MXD file opened through MapDocument. ApplyChanges drives
 * the flow: for a separate file it first proves the file can be saved, asking for a new path
 * through the two events if not. It then walks document info, each data frame by position and each
 * layer by a dotted index path, writing only values whose first value changed. Setters record the
 * values they overwrite in three shared dictionaries, which ResetStoredValues empties before each
 * pass and ClearAppliedChanges reads afterwards to clear dirty flags. Static helpers open an MXD
 * in ArcMap and copy one into a fresh structured-storage file.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using SoldeVik.Utils;
using SoldeVik.Utils.UI;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Properties;
using IxdaVan;
using BriteTra;
using BriteTra.DefinitionQuery;

namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    /// <summary>
    /// One instance serves one target document; the mode and the document are fixed at
    /// construction, while the file path can change during ApplyChanges.
    /// </summary>
    public class MxdInfoManager
    {
        /// <summary>
        /// Invoked with a dialog title and a suggested file name; the returned path is used for
        /// SaveAs, and a null or empty result ends ApplyChanges without writing.
        /// </summary>
        public event StringPairFunction RequestSaveFileDialog;
        /// <summary>
        /// Awaited inside the save loop of ApplyChanges; any answer other than Affirmative ends the
        /// method before any metadata is written.
        /// </summary>
        public event MessageDialogRequest RequestYesNoMessageTask;

        /// <summary>
        /// Values overwritten by SetDocInfoOnDoc, keyed by property name; the two boolean
        /// properties are stored as "TRUE" or null, so a restore reads non-empty as true.
        /// </summary>
        private readonly Dictionary<string, string> m_originalDocInfoValues = new Dictionary<string, string>();
        /// <summary>
        /// Per-data-frame records from SetDfOnMap, one dictionary of overwritten values per changed
        /// frame; a new record is appended when the frame index is at or past the list length,
        /// otherwise it replaces the record at that index.
        /// </summary>
        private readonly List<Dictionary<string, object>> m_originalDataFrameValues = new List<Dictionary<string, object>>();
        /// <summary>
        /// Overwritten layer values keyed by a path of indexes, such as "2" for the third top-level
        /// layer or "2.0" for its first sub-layer.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, object>> m_originalLayerValues = new Dictionary<string, Dictionary<string, object>>();

        /// <summary>
        /// True when edits go to the document open in ArcMap; that document is only marked dirty
        /// and refreshed, never saved here.
        /// </summary>
        private readonly bool m_isSameMxd;
        /// <summary>
        /// Not readonly because ApplyChanges replaces it with the path chosen in the save-as
        /// dialog, so later error messages and MxdFilePath report the new file.
        /// </summary>
        private string m_mxdFilePath;
        private readonly IXtDocument m_xtDocument;
        private readonly IMxDocument m_mxDocument;

        public MxdInfoManager(bool isSameMxd, IXtDocument xtDocument, string mxdFilePath)
        {
            m_isSameMxd = isSameMxd;
            m_xtDocument = xtDocument;
            m_mxdFilePath = mxdFilePath;
            // Null when no document was given or its object is not an IMxDocument; the
            // null-conditional use in SetLayerOnDf then simply skips the contents refresh.
            m_mxDocument = (m_xtDocument?.OriginalObject as IMxDocument);
        }
        /// <summary>
        /// Can differ from the constructor argument after ApplyChanges, when the user picked
        /// another file to save to.
        /// </summary>
        public string MxdFilePath
        {
            get { return m_mxdFilePath; }
        }

        /// <summary>
        /// Applies all edited values from the two node trees. In separate-file mode it first loops
        /// until the MXD can be saved, then sets values on the MapDocument and saves only if
        /// something changed. In same-document mode it edits the open document, refreshes it and
        /// clears the dirty flags. Errors are logged and rethrown as an Exception carrying a
        /// localized message with the file path.
        /// </summary>
        public async Task ApplyChanges(MapInfoNode mapsAttributesNode, DocumentInfoNode commonAttributesNode)
        {
            // Stays null in same-document mode, where maps come from the ArcMap document instead.
            IMapDocument mapDoc = null;
            bool changed = false;
            IMxDocument mxDocument = m_xtDocument.OriginalObject as IMxDocument;
            IDocumentInfo docInfo;
            // Separate-file mode: the file is opened and a save is attempted before any edit, so
            // an unwritable file is found before work is done.
            if (!m_isSameMxd)
            {
                bool saved = false;
                try
                {
                    mapDoc = new MapDocument();
                    // Each pass opens the current path and tries to save it in place. On failure
                    // the user is asked whether to save elsewhere, a free name is proposed, the
                    // document is saved there, and the next pass reopens and tests that new path.
                    while (!saved)
                    {
                        // Reopened on every pass so that after SaveAs the test runs against the
                        // newly chosen file.
                        mapDoc.Open(m_mxdFilePath, "");
                        try
                        {
                            // Saving with the document's own RelativePaths setting keeps that
                            // setting unchanged while testing write access.
                            mapDoc.Save(((IDocumentInfo2)mapDoc).RelativePaths, true);
                            saved = true;
                        }
                        catch (Exception)
                        {
                        }
                        if (saved)
                            break;
                        // The question text includes the failing path; the tool's display name is
                        // used as the dialog title.
                        MessageDialogResult answer = await RequestYesNoMessageTask?.Invoke(string.Format(Properties.Resources.ResourceText332, m_mxdFilePath), XtSingleton<XtMxdInfoTool>.Instance.DisplayName);
                        if (answer != MessageDialogResult.Affirmative)
                            return;
                        // Lists names without extension of the .mxd files in the same folder only,
                        // so the suggested name can avoid the names already taken there.
                        IEnumerable<string> existingMxds = Directory.EnumerateFiles(Path.GetDirectoryName(m_mxdFilePath), "*.mxd", SearchOption.TopDirectoryOnly).Select(x => Path.GetFileNameWithoutExtension(x));
                        string newFileName = $"{NameUtilities.GenerateNextName(existingMxds, Path.GetFileNameWithoutExtension(m_mxdFilePath))}.mxd";
                        string mxdPath = RequestSaveFileDialog?.Invoke(Properties.Resources.ResourceText182, newFileName);
                        if (string.IsNullOrEmpty(mxdPath))
                            return;
                        m_mxdFilePath = mxdPath;
                        try
                        {
                            // A failing SaveAs is swallowed; the next pass opens the chosen path
                            // and tests it again, and an exception from Open there goes to the
                            // outer catch.
                            mapDoc.SaveAs(m_mxdFilePath, ((IDocumentInfo2)mapDoc).RelativePaths, true);
                        }
                        catch
                        {
                        }
                    }
                    // The opened MapDocument provides the document info edited below.
                    docInfo = mapDoc as IDocumentInfo;
                    // The layout is activated against the desktop window handle so the unattached
                    // document has a display; a failure here is ignored and the edits go ahead.
                    try
                    {
                        (mapDoc.PageLayout as IActiveView).Activate((int)SoldeVik.Utils.NativeMethods.GetDesktopWindow());
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception ex)
                {
                    // The inner exception is only logged; the caller receives a new Exception
                    // whose localized message is formatted with the current path.
                    Logger.Error(ex, "Trying to Write MXD File Info");
                    throw new Exception(string.Format(Properties.Resources.ResourceText292, m_mxdFilePath));
                }
            }
            else
            {
                // Same-document mode reads document info straight from the open document.
                docInfo = m_xtDocument.OriginalObject as IDocumentInfo;
            }
            // Records from an earlier call are dropped so ClearAppliedChanges only sees what this
            // pass wrote.
            ResetStoredValues();
            bool relativePaths = false;
            try
            {
                // A document without document info skips that part and still gets data-frame and
                // layer edits.
                if (docInfo != null)
                    changed |= SetDocInfoOnDoc(docInfo, commonAttributesNode);
                // Data-frame nodes are matched to maps purely by position, so node 0 edits map 0;
                // the node count must not exceed the document's map count.
                for (int df = 0, length = mapsAttributesNode.Children.Count; df < length; df++)
                {
                    IMap map = !m_isSameMxd ? mapDoc.get_Map(df) : mxDocument?.Maps?[df];

                    // Each map of a separate file is activated like the layout, tolerating
                    // failure, before its display-dependent properties such as rotation are set.
                    if (!m_isSameMxd)
                    {
                        try
                        {
                            ((IActiveView)map).Activate((int)SoldeVik.Utils.NativeMethods.GetDesktopWindow());
                        }
                        catch (Exception)
                        {
                        }
                    }
                    DocumentInfoNode dataframe = mapsAttributesNode.Children[df];
                    changed |= SetDfOnMap(map, df, dataframe);
                    // Layers sit under a child found by a fixed ID; a frame node without that
                    // child gets only its frame properties applied.
                    DocumentInfoNode layers = dataframe.FindChildByID(Properties.Resources.LocalizedText0712);
                    if (layers == null)
                        continue;
                    changed |= SetLayersOnDf(map, layers.Children);
                }
                // Read after all edits so the final save keeps a RelativePaths value that may just
                // have been changed.
                if (docInfo != null)
                    relativePaths = ((IDocumentInfo2)docInfo).RelativePaths;
            }
            catch (Exception ex)
            {
                // In same-document mode the exception propagates unchanged. Otherwise it is
                // wrapped, and one specific COM error code selects the first of two localized
                // messages.
                if (m_isSameMxd)
                    throw;
                Logger.Error(ex, "Trying to Write MXD Info");
                throw new Exception(string.Format((ex is System.Runtime.InteropServices.COMException && ((System.Runtime.InteropServices.COMException)ex).ErrorCode == unchecked((int)0x80030020)) ? Properties.Resources.ResourceText312 : Properties.Resources.ResourceText302, m_mxdFilePath));
            }
            // The open document is not saved: its table of contents and active view are refreshed
            // and the dirty flags of applied nodes are cleared.
            if (m_isSameMxd)
            {
                mxDocument.UpdateContents();
                mxDocument.ActiveView.Refresh();
                ClearAppliedChanges(mxDocument, mapDoc, docInfo, mapsAttributesNode, commonAttributesNode);
                return;
            }
            // The separate file is saved only when a setter reported a change, and it is closed in
            // the finally block after that save attempt.
            if (mapDoc != null & changed)
            {
                try
                {
                    // Uses the RelativePaths value read after the edits.
                    mapDoc.Save(relativePaths, true);
                    ClearAppliedChanges(mxDocument, mapDoc, docInfo, mapsAttributesNode, commonAttributesNode);
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, "Trying to Write MXD Info");
                    throw new Exception(string.Format((ex is System.Runtime.InteropServices.COMException && ((System.Runtime.InteropServices.COMException)ex).ErrorCode == unchecked((int)0x80030020)) ? Properties.Resources.ResourceText312 : Properties.Resources.ResourceText302, m_mxdFilePath));
                }
                finally
                {
                    mapDoc.Close();
                }
            }
        }
        /// <summary>
        /// Clears dirty flags on nodes whose values were applied, using the records the setters
        /// filled during this pass. In same-document mode it also creates or deletes the preview
        /// when the preview property was among the changes.
        /// </summary>
        private void ClearAppliedChanges(IMxDocument arcMapDocument, IMapDocument mapDoc, IDocumentInfo currentDocInfo, MapInfoNode mapInfoNode, DocumentInfoNode documentInfoNode)
        {
            HashSet<string> changedNames = new HashSet<string>();
            // All changed names are collected for the preview check, but only properties that have
            // a record, and so were actually written, get their dirty flag cleared.
            foreach (DocumentProperty property in GetChangedValues(documentInfoNode.Children))
            {
                if (m_originalDocInfoValues.ContainsKey(property.PropertyName))
                    property.ClearDirty();
                changedNames.Add(property.PropertyName);
            }
            // The key tested is the one SetDocInfoOnDoc pairs with SavePreview; the preview is
            // then created or deleted to match the value just written.
            if (changedNames.Contains(Properties.Resources.ResourceText512) && m_isSameMxd)
            {
                IDocumentPreview preview = arcMapDocument as IDocumentPreview;
                if (currentDocInfo.SavePreview)
                    preview.CreatePreview();
                else
                    preview.DeletePreview();
            }
            // Walks the data frames in the same positional order as ApplyChanges, so node i again
            // meets map i.
            for (int df = 0, length = mapInfoNode.Children.Count; df < length; df++)
            {
                IMap map = !m_isSameMxd ? mapDoc.get_Map(df) : arcMapDocument?.Maps?[df];
                DocumentInfoNode dataframe = mapInfoNode.Children[df];
                ClearAppliedChanges(df, dataframe);
                DocumentInfoNode layers = dataframe.FindChildByID(Properties.Resources.LocalizedText0712);
                if (layers != null)
                    ClearAppliedChanges(map, layers.Children);
            }
        }
        /// <summary>
        /// Clears the dirty flag of each data-frame property recorded for this index.
        /// </summary>
        private void ClearAppliedChanges(int mapIndex, DocumentInfoNode dataframe)
        {
            // A frame index without a record had no applied changes, so there is nothing to clear.
            if (mapIndex >= m_originalDataFrameValues.Count)
                return;
            foreach (string key in m_originalDataFrameValues[mapIndex].Keys)
            {
                // Keys are names that SetDfOnMap looked up on a frame node with this same lookup
                // and depth.
                dataframe.FindChildByName(key, 1).Value.ClearDirty();
            }
        }
        /// <summary>
        /// Top-level layers are matched to nodes by position; any exception, such as a node without
        /// a matching layer, ends the clearing silently.
        /// </summary>
        private void ClearAppliedChanges(IMap map, DocumentNodesObservableCollection layerNodes)
        {
            try
            {
                for (int i = 0, length = layerNodes.Count; i < length; i++)
                {
                    DocumentInfoNode layerNode = layerNodes[i];
                    // The top-level path is just the index, matching the ids SetLayersOnDf
                    // recorded.
                    ClearAppliedChanges(map.get_Layer(i), i.ToString(), layerNode);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Recurses into sub-layers first, pairing the i-th LayerInfoNode child with the i-th
        /// sub-layer and extending the path, then clears the flags recorded for this layer's own
        /// path.
        /// </summary>
        private void ClearAppliedChanges(ILayer layer, string fullLayerID, DocumentInfoNode layerNode)
        {
            if (layer is ICompositeLayer)
            {
                ICompositeLayer cLayer = layer as ICompositeLayer;
                for (int i = 0, length = cLayer.Count; i < length; i++)
                {
                    // Only LayerInfoNode children count when pairing by position, so other child
                    // nodes such as property nodes do not shift the match.
                    DocumentInfoNode childNode = layerNode.Children.Where(x => x is LayerInfoNode).ElementAt(i);
                    ClearAppliedChanges(cLayer.get_Layer(i), $"{fullLayerID}.{i}", childNode);
                }
            }
            // A path without a record had no applied values in separate-file mode; in
            // same-document mode SetLayerOnDf has already cleared the flags itself.
            if (!m_originalLayerValues.ContainsKey(fullLayerID))
                return;

            foreach (string key in m_originalLayerValues[fullLayerID].Keys)
            {
                // Missing nodes or values are skipped, so a record that no longer matches the tree
                // is tolerated.
                DocumentInfoNode infoNode = layerNode?.FindChildByName(key, 1);
                if (infoNode == null)
                    continue;
                DocumentProperty property = infoNode.Value;
                if (property == null)
                    continue;
                property.ClearDirty();
            }
        }
        /// <summary>
        /// Writes the recorded original values back onto the document info, each data frame and
        /// each layer, then empties the records. Maps are taken by position as in ApplyChanges.
        /// </summary>
        private void SetArcMapTOCAttributes(IMxDocument arcMapDocument, IMapDocument mapDoc, IDocumentInfo currentDocInfo, MapInfoNode mapInfoNode)
        {
            // Without document info only frame and layer values are restored.
            if (currentDocInfo != null)
                SetArcMapTOCAttributesForDocInfo(currentDocInfo);
            for (int df = 0, length = mapInfoNode.Children.Count; df < length; df++)
            {
                IMap map = !m_isSameMxd ? mapDoc.get_Map(df) : arcMapDocument?.Maps?[df];
                SetArcMapTOCAttributes(map, df);
                SetArcMapTOCAttributes(map);
            }
            // Emptying the records after restoring means a second call finds nothing to write
            // back.
            ResetStoredValues();
        }
        /// <summary>
        /// Maps each recorded key back to the IDocumentInfo or IDocumentInfo2 property it came
        /// from; unknown keys are ignored.
        /// </summary>
        private void SetArcMapTOCAttributesForDocInfo(IDocumentInfo currentDocInfo)
        {
            foreach (string key in m_originalDocInfoValues.Keys)
            {
                string value = m_originalDocInfoValues[key];
                if (key == Properties.Resources.ResourceText382)
                {
                    currentDocInfo.Author = value;
                    continue;
                }

                if (key == Properties.Resources.ResourceText392)
                {
                    currentDocInfo.Category = value;
                    continue;
                }

                if (key == Properties.Resources.ResourceText552)
                {
                    currentDocInfo.DocumentTitle = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText402)
                {
                    currentDocInfo.Comments = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText482)
                {
                    currentDocInfo.HyperlinkBase = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText492)
                {
                    currentDocInfo.Keywords = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText512)
                {
                    // SetDocInfoOnDoc stored "TRUE" for true and null for false, so any non-empty
                    // string restores true.
                    currentDocInfo.SavePreview = !string.IsNullOrEmpty(value);
                    continue;
                }
                if (key == Properties.Resources.ResourceText532)
                {
                    currentDocInfo.Subject = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText412)
                {
                    ((IDocumentInfo2)currentDocInfo).Credits = value;
                    continue;
                }
                if (key == Properties.Resources.ResourceText502)
                {
                    ((IDocumentInfo2)currentDocInfo).RelativePaths = !string.IsNullOrEmpty(value);
                }
            }
        }

        /// <summary>
        /// Restores the recorded properties of one data frame by its index; an index past the
        /// record list does nothing.
        /// </summary>
        private void SetArcMapTOCAttributes(IMap currentDataframe, int df)
        {
            if (df >= m_originalDataFrameValues.Count)
                return;
            Dictionary<string, object> dataframeProps = m_originalDataFrameValues[df];
            foreach (string key in dataframeProps.Keys)
            {
                if (key == Properties.Resources.ResourceText57)
                {
                    currentDataframe.Name = (string)dataframeProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText1112)
                {
                    currentDataframe.Description = (string)dataframeProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText1012)
                {
                    ((IBasicMap2)currentDataframe).CopyrightText = (string) dataframeProps[key];
                    continue;
                }
                if (key == Properties.Resources.ResourceText61)
                {
                    // The stored value is the boxed esriUnits read from the map, so the direct
                    // cast holds.
                    currentDataframe.DistanceUnits = (esriUnits) dataframeProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText1312)
                {
                    currentDataframe.MapUnits = (esriUnits)dataframeProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText2212)
                {
                    currentDataframe.ReferenceScale = Convert.ToDouble(dataframeProps[key]);
                    continue;
                }
                // Rotation is restored through the frame's display transformation, the same place
                // SetDfOnMap read it from.
                if (key == Properties.Resources.LocalizedText2412)
                {
                    ((IActiveView)currentDataframe).ScreenDisplay.DisplayTransformation.Rotation = Convert.ToDouble(dataframeProps[key]);
                }
            }
        }
        /// <summary>
        /// Starts the layer restore with each top-level layer's index as its path.
        /// </summary>
        private void SetArcMapTOCAttributes(IMap currentMap)
        {
            for (int j = 0, layerCount = currentMap.LayerCount; j < layerCount; j++)
            {
                SetArcMapTOCAttributes(currentMap.get_Layer(j), j.ToString());
            }
        }
        /// <summary>
        /// Restores sub-layers first by path "parent.index", then this layer's own recorded values.
        /// </summary>
        private void SetArcMapTOCAttributes(ILayer currentLayer, string fullLayerID)
        {
            if (currentLayer is ICompositeLayer)
            {
                ICompositeLayer cLayer = currentLayer as ICompositeLayer;
                for (int i = 0, length = cLayer.Count; i < length; i++)
                {
                    SetArcMapTOCAttributes(cLayer.get_Layer(i), $"{fullLayerID}.{i}");
                }
            }
            if (!m_originalLayerValues.ContainsKey(fullLayerID))
                return;

            Dictionary<string, object> originalLayerProps = m_originalLayerValues[fullLayerID];

            foreach (string key in originalLayerProps.Keys)
            {
                if (key == Properties.Resources.LocalizedText0612)
                {
                    currentLayer.Name = (string)originalLayerProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText0112)
                {
                    ((ILayerGeneralProperties)currentLayer).LayerDescription = (string) originalLayerProps[key];
                    continue;
                }
                // The link record is handed to LinkInformation with the whole dictionary, which
                // reads the value under this same key.
                if (key == Properties.Resources.ResourceText74)
                {
                    LinkInformation(currentLayer, originalLayerProps);
                    continue;
                }
                if (key == Properties.Resources.LocalizedText0512)
                {
                    // Stored from MinimumScale, so the value unboxes as a double.
                    currentLayer.MinimumScale = (double)originalLayerProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText0412)
                {
                    currentLayer.MaximumScale = (double)originalLayerProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText0312)
                {
                    ((IGeoFeatureLayer)currentLayer).DisplayAnnotation = (bool)originalLayerProps[key];
                    continue;
                }
                if (key == Properties.Resources.LocalizedText0912)
                {
                    currentLayer.Visible = (bool)originalLayerProps[key];
                    continue;
                }
                // Stored from ILayerEffects.Transparency, a short, so the unboxing cast to short
                // matches.
                if (key == Properties.Resources.LocalizedText0812)
                {
                    ((ILayerEffects)currentLayer).Transparency = (short)originalLayerProps[key];
                    continue;
                }
                if (key == Properties.Resources.ResourceText75)
                {
                    ((IFeatureLayerDefinition)currentLayer).DefinitionExpression = (string)originalLayerProps[key];
                }
            }
        }
        /// <summary>
        /// Restores the recorded link value into the server properties of the first server layer
        /// extension that already has the named property, compared case-insensitively. The property
        /// set is written back and the search stops. Extensions without the property are skipped,
        /// and a layer without ILayerExtensions is left alone.
        /// </summary>
        private static void LinkInformation(ILayer currentLayer, Dictionary<string, object> props)
        {
            ILayerExtensions current = currentLayer as ILayerExtensions;
            if (current == null)
                return;
            bool found = false;
            for (int j = 0, count = current.ExtensionCount; j < count; j++)
            {
                if (!(current.get_Extension(j) is IServerLayerExtension ext))
                    continue;
                IPropertySet extProp = ext.ServerProperties;
                // Only the name array is used; the values array is ignored.
                extProp.GetAllProperties(out var o2, out var o3);
                var tags = (string[]) o2;
                for (var i = 0; i < tags.Length; i ++)
                {
                    if (string.Equals(tags[i], StringLookup.Decrypt("", 57517), StringComparison.InvariantCultureIgnoreCase))
                    {
                        extProp.SetProperty(StringLookup.Decrypt("", 57517), props[Properties.Resources.ResourceText74]);
                        found = true;
                        break;
                    }
                }
                // Extensions without the property are not written back, and the search moves on to
                // the next one.
                if (!found) continue;
                ext.ServerProperties = extProp;
                return;
            }
        }
        
        /// <summary>
        /// Yields the value of each node whose first value changed. For a node that is itself
        /// unchanged, it yields its direct children that changed; for example an unchanged group
        /// with one edited child yields that child. Deeper levels are not searched.
        /// </summary>
        private IEnumerable<DocumentProperty> GetChangedValues(IEnumerable<DocumentInfoNode> children)
        {
            foreach (DocumentInfoNode node in children)
            {
                if (node.Value.IsFirstValueChanged)
                {
                    yield return node.Value;
                    continue;
                }
                foreach (DocumentInfoNode railroad in node.Children)
                {
                    if (railroad.Value.IsFirstValueChanged)
                        yield return railroad.Value;
                }
            }
        }

        /// <summary>
        /// Empties all three record stores; ApplyChanges calls it before the setters run.
        /// </summary>
        private void ResetStoredValues()
        {
            m_originalDocInfoValues.Clear();
            m_originalDataFrameValues.Clear();
            m_originalLayerValues.Clear();
        }

        /// <summary>
        /// Pairs the map's top-level layers with layer nodes by position, applies each layer, and
        /// recurses into group layers with path ids. It returns whether any layer reported a
        /// change.
        /// </summary>
        private bool SetLayersOnDf(IMap map, DocumentNodesObservableCollection layerCollection)
        {
            bool changed = false;
            for (int i = 0, length = layerCollection.Count; i < length; i++)
            {
                ILayer layer = map.get_Layer(i);
                DocumentInfoNode infoNode = layerCollection[i];

                if (infoNode == null || layer == null)
                    continue;
                // The index string becomes the layer's record key and the prefix for its
                // sub-layers.
                changed |= SetLayerOnDf(layer, infoNode, i.ToString());

                if (!(layer is ICompositeLayer))
                    continue;
                changed |= SetLayersOnDf((ICompositeLayer)layer, infoNode, i.ToString());
            }
            return changed;
        }
        /// <summary>
        /// Writes each changed, recognised document property after recording its old value. The
        /// return value is true only in separate-file mode; in same-document mode the open document
        /// is marked dirty instead, and the result stays false.
        /// </summary>
        private bool SetDocInfoOnDoc(IDocumentInfo docInfo, DocumentInfoNode documentInfo)
        {
            bool ret = false;
            foreach (DocumentProperty property in GetChangedValues(documentInfo.Children))
            {
                bool known = true;
                if (property.PropertyName == Properties.Resources.ResourceText382)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText382] = docInfo.Author;
                    docInfo.Author = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText392)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText392] = docInfo.Category;
                    docInfo.Category = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText552)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText552] = docInfo.DocumentTitle;
                    docInfo.DocumentTitle = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText402)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText402] = docInfo.Comments;
                    docInfo.Comments = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText482)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText482] = docInfo.HyperlinkBase;
                    docInfo.HyperlinkBase = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText492)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText492] = docInfo.Keywords;
                    docInfo.Keywords = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText512)
                {
                    // Booleans are recorded as "TRUE" or null, the form
                    // SetArcMapTOCAttributesForDocInfo reads back.
                    m_originalDocInfoValues[Properties.Resources.ResourceText512] = docInfo.SavePreview ? "TRUE" : null;
                    docInfo.SavePreview = Convert.ToBoolean(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText532)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText532] = docInfo.Subject;
                    docInfo.Subject = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText412)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText412] = ((IDocumentInfo2)docInfo).Credits;
                    ((IDocumentInfo2)docInfo).Credits = Convert.ToString(property.PropertyValue);
                }
                else if (property.PropertyName == Properties.Resources.ResourceText502)
                {
                    m_originalDocInfoValues[Properties.Resources.ResourceText502] = ((IDocumentInfo2)docInfo).RelativePaths ? "TRUE" : null;
                    ((IDocumentInfo2)docInfo).RelativePaths = Convert.ToBoolean(property.PropertyValue);
                }
                else
                    known = false;

                // An unrecognised property name is neither recorded nor counted as a change.
                if (!known)
                    continue;
                if (m_isSameMxd)
                {
                    IDocumentDirty documentDirty = m_xtDocument?.OriginalObject as IDocumentDirty;
                    if (documentDirty != null)
                        documentDirty.SetDirty();
                }
                else
                    ret = true;
            }
            return ret;
        }
        /// <summary>
        /// Applies each changed data-frame property found by name one level below the frame node,
        /// recording the old values. Unlike the document and layer setters, it returns true for a
        /// change in both modes, and it also marks the open document dirty in same-document mode.
        /// </summary>
        private bool SetDfOnMap(IMap map, int index, DocumentInfoNode dataFrameInfo)
        {
            Dictionary<string, object> dFValues = new Dictionary<string, object>();
            bool ret = false;

            // Null when the document object does not support IDocumentDirty; marking dirty is then
            // skipped.
            IDocumentDirty documentDirty = m_xtDocument?.OriginalObject as IDocumentDirty;
            // Depth 1 limits the lookup to the frame node's direct children.
            DocumentInfoNode nameInfo = dataFrameInfo.FindChildByName(Properties.Resources.ResourceText57, 1);
            if (nameInfo != null)
            {
                if (nameInfo.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.ResourceText57] = map.Name;
                    map.Name = nameInfo.PropValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode description = dataFrameInfo.FindChildByName(Properties.Resources.LocalizedText1112, 1);
            if (description != null)
            {
                if (description.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.LocalizedText1112] = map.Description;
                    map.Description = description.PropValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode documentInfo = dataFrameInfo.FindChildByName(Properties.Resources.LocalizedText1012, 1);
            if (documentInfo != null)
            {
                if (documentInfo.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.LocalizedText1012] = ((IBasicMap2)map).CopyrightText;
                    ((IBasicMap2)map).CopyrightText = documentInfo.PropValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode distanceUnits = dataFrameInfo.FindChildByName(Properties.Resources.ResourceText61, 1);
            if (distanceUnits != null)
            {
                if (distanceUnits.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.ResourceText61] = map.DistanceUnits;
                    // The node's value is expected to already hold an esriUnits; a different type
                    // makes this cast throw.
                    map.DistanceUnits = (esriUnits)distanceUnits.Value.PropertyValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode mapUnits = dataFrameInfo.FindChildByName(Properties.Resources.LocalizedText1312, 1);
            if (mapUnits != null)
            {
                if (mapUnits.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.LocalizedText1312] = map.MapUnits;
                    map.MapUnits = (esriUnits)mapUnits.Value.PropertyValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode refScale = dataFrameInfo.FindChildByName(Properties.Resources.LocalizedText2212, 1);
            if (refScale != null)
            {
                if (refScale.Value.IsFirstValueChanged)
                {
                    dFValues[Properties.Resources.LocalizedText2212] = map.ReferenceScale;
                    map.ReferenceScale = Convert.ToDouble(refScale.Value.PropertyValue);
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }
            DocumentInfoNode rotation = dataFrameInfo.FindChildByName(Properties.Resources.LocalizedText2412, 1);
            if (rotation != null)
            {
                if (rotation.Value.IsFirstValueChanged)
                {
                    // Rotation is read and set through the frame's screen display, which is why
                    // ApplyChanges activates the maps of a separate file first.
                    dFValues[Properties.Resources.LocalizedText2412] = ((IActiveView)map).ScreenDisplay.DisplayTransformation.Rotation;
                    ((IActiveView)map).ScreenDisplay.DisplayTransformation.Rotation = (double)rotation.Value.PropertyValue;
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    ret = true;
                }
            }

            // A record is kept only when at least one property was written, so ClearAppliedChanges
            // finds records only for changed frames.
            if (ret)
            {
                if (index >= m_originalDataFrameValues.Count)
                    m_originalDataFrameValues.Add(dFValues);
                else
                    m_originalDataFrameValues[index] = dFValues;
            }
            return ret;
        }
        /// <summary>
        /// Applies each changed layer property found among the layer node's direct children and
        /// clears each node's dirty flag right after writing. It returns true, and keeps the record
        /// under the given id, only in separate-file mode.
        /// </summary>
        private bool SetLayerOnDf(ILayer layer, DocumentInfoNode layerInfo, string id)
        {
            bool ret = false;
            IDocumentDirty documentDirty = m_xtDocument?.OriginalObject as IDocumentDirty;
            Dictionary<string, object> layerValues = new Dictionary<string, object>();

            DocumentInfoNode nameProp = layerInfo.FindChildByName(Properties.Resources.LocalizedText0612, 1);
            if (nameProp != null)
            {
                if (nameProp.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0612] = layer.Name;
                    layer.Name = nameProp.PropValue;
                    nameProp.Value.ClearDirty();
                    // A rename also clears the flag on the layer node itself, not only on its name
                    // child.
                    layerInfo.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }
            DocumentInfoNode description = layerInfo.FindChildByName(Properties.Resources.LocalizedText0112, 1);
            if (description != null)
            {
                if (description.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0112] = ((ILayerGeneralProperties)layer).LayerDescription;
                    ((ILayerGeneralProperties)layer).LayerDescription = description.PropValue;
                    description.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }

            DocumentInfoNode linkProp = layerInfo.FindChildByName(Properties.Resources.ResourceText74, 1);
            if (linkProp != null)
            {
                if (linkProp.Value.IsFirstValueChanged)
                {
                    // This overload records the old link value into layerValues itself and then
                    // writes the new one.
                    LinkInformation(layer, linkProp.PropValue, layerValues);
                    linkProp.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }

            DocumentInfoNode minScaleProp = layerInfo.FindChildByName(Properties.Resources.LocalizedText0512, 1);
            if (minScaleProp != null)
            {
                if (minScaleProp.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0512] = layer.MinimumScale;
                    layer.MinimumScale = Convert.ToDouble(minScaleProp.Value.PropertyValue);
                    minScaleProp.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                        // A changed scale range in the open document triggers a refresh of the
                        // current contents view.
                        m_mxDocument?.CurrentContentsView.Refresh(null);
                    }
                    else
                        ret = true;
                }
            }
            DocumentInfoNode maxScaleProp = layerInfo.FindChildByName(Properties.Resources.LocalizedText0412, 1);
            if (maxScaleProp != null)
            {
                if (maxScaleProp.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0412] = layer.MaximumScale;
                    layer.MaximumScale = Convert.ToDouble(maxScaleProp.Value.PropertyValue);
                    maxScaleProp.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                        m_mxDocument?.CurrentContentsView.Refresh(null);
                    }
                    else
                        ret = true;
                }
            }
            DocumentInfoNode displayAnnotations = layerInfo.FindChildByName(Properties.Resources.LocalizedText0312, 1);
            if (displayAnnotations != null)
            {
                if (displayAnnotations.Value.IsFirstValueChanged)
                {
                    // The layer must implement IGeoFeatureLayer for this cast to succeed.
                    layerValues[Properties.Resources.LocalizedText0312] = ((IGeoFeatureLayer)layer).DisplayAnnotation;
                    ((IGeoFeatureLayer)layer).DisplayAnnotation = Convert.ToBoolean(displayAnnotations.Value.PropertyValue);
                    displayAnnotations.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }
            DocumentInfoNode visible = layerInfo.FindChildByName(Properties.Resources.LocalizedText0912, 1);
            if (visible != null)
            {
                if (visible.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0912] = layer.Visible;
                    layer.Visible = Convert.ToBoolean(visible.Value.PropertyValue);
                    visible.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }
            DocumentInfoNode transparency = layerInfo.FindChildByName(Properties.Resources.LocalizedText0812, 1);
            if (transparency != null)
            {
                if (transparency.Value.IsFirstValueChanged)
                {
                    layerValues[Properties.Resources.LocalizedText0812] = ((ILayerEffects)layer).Transparency;
                    ((ILayerEffects)layer).Transparency = Convert.ToInt16(transparency.Value.PropertyValue);
                    transparency.Value.ClearDirty();
                    if (m_isSameMxd)
                    {
                        if (documentDirty != null)
                            documentDirty.SetDirty();
                    }
                    else
                        ret = true;
                }
            }
            // The as-cast makes a node of another type behave like a missing node.
            var queryNode = layerInfo.FindChildByName(Properties.Resources.ResourceText75, 1) as DefinitionQueryNode;
            if (queryNode != null)
            {
                if (queryNode.Value.IsFirstValueChanged)
                {
                    // A value that is not a DefinitionQueryItem leaves the layer and the dirty
                    // flag untouched.
                    DefinitionQueryItem selectedItem = queryNode.Value.PropertyValue as DefinitionQueryItem;
                    var myLayer = layer as IFeatureLayer;
                    // The node is told which feature layer it belongs to before its queries are
                    // read and its values refilled.
                    queryNode.Layer = myLayer;
                    if (selectedItem != null)
                    {
                        layerValues[Properties.Resources.ResourceText75] = ((IFeatureLayerDefinition)layer).DefinitionExpression;
                        // Layers that support stored definition queries go through the holder;
                        // others receive the selected item's expression directly.
                        if (DefinitionQueryHelper.SupportsDefinitionQuery(myLayer))
                        {
                            DefinitionQueryExtensionsHolder holder = DefinitionQueryExtensionsHolder.GetFromLayer(myLayer, m_isSameMxd);
                            if (holder != null)
                            {
                                // New queries added in the node are appended to the holder before
                                // the selected item is looked up, so a newly created query can be
                                // selected.
                                foreach (var customExtension in queryNode.GetNewQueries()
                                    .Select(x => x.Value).OfType<DefinitionQueryItem>())
                                {
                                    holder.Add(customExtension.Name,
                                        customExtension.Expression, null);
                                }

                                // The Empty item maps to -1. Otherwise the fold returns the last
                                // holder position whose name matches case-insensitively; with
                                // names A, b, B and selection "b" the index is 2, and with no
                                // match it stays -1.
                                int index = ReferenceEquals(selectedItem, DefinitionQueryItem.Empty) ? -1 :
                                    Enumerable.Range(0, holder.Count).Aggregate(-1,
                                        (a, b) =>
                                        {
                                            if (string.Equals(selectedItem.Name,
                                                holder.get_Name(b),
                                                StringComparison.CurrentCultureIgnoreCase))
                                                return b;
                                            return a;
                                        });
                                // The expression is trimmed, and an empty result becomes null, so
                                // a blank query clears the layer's filter.
                                string def = (index < 0) ? null : holder.get_Expression(index)?.Trim();
                                if (string.IsNullOrEmpty(def))
                                    def = null;
                                // The finally block stores the chosen index and saves the holder
                                // to the layer even when setting the expression throws.
                                try
                                {
                                    ((IFeatureLayerDefinition)layer).DefinitionExpression = def;
                                }
                                finally
                                {
                                    holder.CurrentIndex = index;
                                    holder.SaveToLayer(myLayer, m_isSameMxd);
                                }
                            }
                        }
                        else
                            ((IFeatureLayerDefinition)layer).DefinitionExpression = selectedItem.Expression;
                        queryNode.Value.ClearDirty();
                        if (m_isSameMxd)
                        {
                            if (documentDirty != null)
                                documentDirty.SetDirty();
                        }
                        else
                            ret = true;
                        // The node's values are refilled and the same selected item is assigned
                        // again afterwards.
                        queryNode.FillDomainValues();
                        queryNode.Value.PropertyValue = selectedItem;
                    }
                }
            }
            // Records exist only for separate-file mode, because ret stays false when editing the
            // open document.
            if (ret)
                m_originalLayerValues[id] = layerValues;
            return ret;
        }
        /// <summary>
        /// For every server layer extension, records the current value of the named property when
        /// present, and then sets that property to the new link. It sets it even where it was
        /// absent, and writes the property set back. If several extensions have it, the last one's
        /// old value is kept.
        /// </summary>
        private static void LinkInformation(ILayer currentLayer, object newLink, Dictionary<string, object> props)
        {
            ILayerExtensions current = currentLayer as ILayerExtensions;
            if (current == null)
                return;
            for (int j = 0, count = current.ExtensionCount; j < count; j++)
            {
                if (!(current.get_Extension(j) is IServerLayerExtension ext))
                    continue;
                IPropertySet extProp = ext.ServerProperties;
                extProp.GetAllProperties(out var o2, out var o3);
                var tags = (string[])o2;
                for (var i = 0; i < tags.Length; i ++)
                {
                    if (string.Equals(tags[i], StringLookup.Decrypt("", 57517), StringComparison.InvariantCultureIgnoreCase))
                        props[Properties.Resources.ResourceText74] = extProp.GetProperty(StringLookup.Decrypt("", 57517));
                }
                extProp.SetProperty(StringLookup.Decrypt("", 57517), newLink);
                ext.ServerProperties = extProp;
            }
        }
        /// <summary>
        /// Applies each sub-layer of a group, pairing it with the i-th LayerInfoNode child and the
        /// path "id.i", and recurses into nested groups. It returns whether any sub-layer reported
        /// a change.
        /// </summary>
        private bool SetLayersOnDf(ICompositeLayer compLayer, DocumentInfoNode infoNode, string id)
        {
            bool ret = false;

            for (int i = 0, length = compLayer.Count; i < length; i++)
            {
                ILayer layer = compLayer.get_Layer(i);
                DocumentInfoNode node = infoNode.Children.Where(x => x is LayerInfoNode).ElementAt(i);
                if (node == null || layer == null)
                    continue;
                ret |= SetLayerOnDf(layer, node, $"{id}.{i}");
                if (!(layer is ICompositeLayer))
                    continue;
                ret |= SetLayersOnDf((ICompositeLayer)layer, node, $"{id}.{i}");
            }
            return ret;
        }

        #region Static Methods
        /// <summary>
        /// Opens the MXD file in ArcMap
        /// </summary>
        public static void OpenMxdFile(string mxdFilePath)
        {
            // A null or empty path does nothing.
            if (string.IsNullOrEmpty(mxdFilePath))
                return;
            // A file that is already the current document is not reopened.
            if (ArcGisExtensions.IsCurrentDocument(mxdFilePath))
                return;

            SoldeVik.Utils.AL.ArcGisUtils.Application.OpenDocument(mxdFilePath);
        }

        /// <summary>
        /// Defragments the map document file
        /// </summary>
        public static string Defragment(string mxdFilePath, Guid clsid)
        {
            // Only null is rejected here; an empty path falls through to the existence check.
            if (mxdFilePath == null)
                throw new ArgumentNullException(StringLookup.Decrypt("", 58198));
            // The FileNotFoundException carries a localized message and the missing path.
            if (!File.Exists(mxdFilePath))
                throw new FileNotFoundException(Properties.Resources.ResourceText322, mxdFilePath);
            string dir = Path.GetDirectoryName(mxdFilePath);
            string newFileBaseName = Path.GetFileNameWithoutExtension(mxdFilePath);
            string ext = Path.GetExtension(mxdFilePath);
            // The copy goes next to the source, named base name plus a fixed suffix plus the
            // original extension. If that name exists, a counter starting at 1 is appended: the
            // second try is the same name with 1 before the extension, then 2, and so on.
            string newPath = Path.Combine(dir, newFileBaseName + StringLookup.Decrypt("", 58847) + ext);
            int i = 1;
            while (File.Exists(newPath))
            {
                newPath = Path.Combine(dir, newFileBaseName + StringLookup.Decrypt("", 58847) + i.ToString() + ext);
                i++;
            }
            int result;
            ComFileHandle sourceStorage = null;
            ComFileHandle newStorage = null;
            try
            {
                // The new compound file is created exclusive and read-write; a nonzero HRESULT is
                // turned into the matching .NET exception and thrown.
                result = NativeStorageMethods.StgCreateDocfile(newPath, ViewFlags.Create | ViewFlags.ShareExclusive | ViewFlags.ReadWrite, 0u, out newStorage);
                if (result != 0)
                    throw Marshal.GetExceptionForHR(result);
                Guid classId = clsid;
                // The caller's class id is stamped on the new storage before any content is
                // copied.
                newStorage.SetClass(ref classId);
                sourceStorage = DocumentStorage.OpenStorage(mxdFilePath, BriteTra.ExtractMap.FileAccessMode.Read, out _);
                // The source is opened read-only and copied into the new storage with no
                // exclusions, so the copy is written as a new file.
                sourceStorage.CopyTo(0u, null, IntPtr.Zero, newStorage);
            }
            finally
            {
                // Both COM storages are released in the finally block, whether the copy succeeded
                // or threw, so their file handles are closed.
                if (sourceStorage != null)
                {
                    Marshal.FinalReleaseComObject(sourceStorage);
                    sourceStorage = null;
                }
                if (newStorage != null)
                {
                    Marshal.FinalReleaseComObject(newStorage);
                    newStorage = null;
                }
            }

            // Returns the path of the new file; the source file is only read.
            return newPath;
        }
        #endregion
    }
}
