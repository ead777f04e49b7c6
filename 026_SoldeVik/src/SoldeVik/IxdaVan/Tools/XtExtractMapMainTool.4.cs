/*
 * Recomputes the tool's dependent parameters each time the dialog's values change, keeping the
 * last-seen text of three parameters in inMapDocParam, dataFrameParam and selectedLayersParam so
 * the costly work runs only when one of them differs. A new map document is taken either from the
 * running ArcMap session, with its document events hooked, or opened from the given file; the
 * data-frame list is then refilled and an output file name may be proposed. A new data frame
 * re-walks the map's layers into _pathsToLayers and rebuilds the layer domain only when the sorted
 * set of paths has changed. The final part enables or disables parameters from the source type,
 * the extent type and whether a replica can be created, and fills in a unique replica name when
 * none is set.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik;
using ArcGISUtils = SoldeVik.Utils.AL.ArcGisUtils;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;


namespace SoldeVik.IxdaVan.Tools
{
    using ESRI.ArcGIS.esriSystem;
    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using System.Data.OleDb;

    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        /// <summary>
        /// The base update runs first; the three cached strings act as change detectors, and the
        /// blocks below run in order, each able to force the next to rerun by resetting its cache
        /// to null.
        /// </summary>
        public override void UpdateParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager = null)
        {
            base.UpdateParameters(parameters, gpEnvManager);

            if (this.inMapDocParam != parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)].ValueAsText) // When map document parameter is changed - all parameters depend on this
            {
                var focusMapParam = parameters[global::IxdaVan.StringLookup.Decrypt("", 61831)] as XtCollectionParameter;
                // Clearing both caches makes the data-frame and layer blocks below run again in
                // this same call, unless those parameters' own values are null too.
                this.dataFrameParam = null;
                this.selectedLayersParam = null;
                var documentFilename = (parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)] as XtFileParameter)?.DataSourceFullPath;
                // A non-empty expanded value of the document parameter takes precedence over the
                // file parameter's raw DataSourceFullPath.
                var resolvedPath = XtBaseTool.ExpandParameter(parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)], gpEnvManager);
                if (!string.IsNullOrEmpty(resolvedPath))
                    documentFilename = resolvedPath;

                // With no path given, the document currently open in ArcMap is used instead of a
                // file.
                if (string.IsNullOrEmpty(documentFilename))
                {
                    this._mxDocument = ArcGisUtils.ArcMapDocument;
                    this._xtCurrentDocument = ArcGisUtils.Application?.Document != null ? XtAoFactory.Instance.ConstructXtDocument(ArcGisUtils.Application?.Document) : null;
                    this._map = this.FocusMap;

                    if (_mxDocument != null)
                    {
                        // The event bridge is created only once, so HandleNewDocument is never
                        // subscribed twice; both events route to the same handler.
                        if (_docEvents == null)
                        {
                            _docEvents = new global::IxdaVan.DocumentEventBridge(_mxDocument); // Event interceptor for document
                            _docEvents.SelectionChanged += HandleNewDocument;
                            _docEvents.ViewReplaced += HandleNewDocument;
                        }
                        // The live document's filename is written back into the parameter and
                        // remembered as _currentDocumentPath, so later calls see a matching path.
                        var mapDocFilename = GetMapDocumentFilename();
                        (parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)] as XtFileParameter).ValueAsText = mapDocFilename;
                        documentFilename = mapDocFilename;
                        _currentDocumentPath = mapDocFilename;
                        // The focus map's name is passed here, whereas the file-based branch
                        // passes null.
                        this._map = FillFrameList((IMapDocument) _mxDocument, focusMapParam, this.FocusMap?.Name);
                    }
                }
                else
                {
                    // The case-insensitive match against the live document's file reuses that
                    // document as _mapDocument instead of opening the file again.
                    if (!string.Equals(documentFilename, (this._mxDocument as IMapDocument)?.DocumentFilename ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                    {
                        // This second check is an ordinal, case-sensitive comparison with the last
                        // loaded path; only a different path reaches the reload below.
                        if (!string.Equals(documentFilename, _currentDocumentPath))
                        {
                            try
                            {
                                // Moving away from the live document unsubscribes and detaches the
                                // event bridge and clears every field tied to that document.
                                if (_mxDocument != null)
                                {
                                    _docEvents.SelectionChanged -= HandleNewDocument;
                                    _docEvents.ViewReplaced -= HandleNewDocument;
                                    this._docEvents.Detach();
                                    this._docEvents = null;
                                    this._map = null;
                                    this._mxDocument = null;
                                    this._xtCurrentDocument = null;
                                    this._currentDocumentPath = string.Empty;
                                }

                                // A previously opened file document has its map, layout and active
                                // views deactivated before the reference is dropped.
                                if (_mapDocument != null)
                                {
                                    (_map as IActiveView)?.Deactivate();
                                    (_mapDocument.PageLayout as IActiveView)?.Deactivate();
                                    _mapDocument.ActiveView?.Deactivate();
                                    _mapDocument = null;
                                }

                                this._mapDocument = GetMapDocument(documentFilename);
                                this._currentDocumentPath = documentFilename;
                                // Paths from the previous document are cleared so they cannot take
                                // part in the layer comparison of the data-frame block.
                                this._pathsToLayers.Clear();
                                this._map = FillFrameList(this._mapDocument, focusMapParam, null);
                                // Reset again after FillFrameList so the data-frame block below
                                // always runs for the newly opened document.
                                this.dataFrameParam = null;
                            }
                            catch
                            {
                            }
                        }
                        else
                        {
                            this._mapDocument = (IMapDocument) this._mxDocument;
                        }
                    }
                    else
                    {
                        this._mapDocument = (IMapDocument) this._mxDocument;
                    }
                }

                var resultFilename = (XtFileParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63301)];
                // A name is proposed only while the output file is empty, so a user-entered value
                // is kept; the document's base name is passed, for example "C:\maps\Roads.mxd"
                // gives "Roads".
                if (resultFilename != null && resultFilename.IsEmpty)
                {
                    var resultWorkspace = (XtWorkspaceParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 63565)];
                    string fullPath;
                    string format;
                    ValidateMxdPath(resultFilename, resultWorkspace, (XtFileParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)], Path.GetFileNameWithoutExtension(documentFilename), out fullPath, out format, XtSingleton<global::IxdaVan.GpToolRunner>.Instance.OverwriteOutput, false);
                }

                // Cached only after all the work above, so the next call skips this block until
                // the document value changes.
                this.inMapDocParam = (parameters[global::IxdaVan.StringLookup.Decrypt("", 58445)] as XtFileParameter).ValueAsText;
            }

            var tocParameter = parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)] as XtMultiLayerParameter;

            if (this.dataFrameParam != ((XtCollectionParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 61831)]).ValueAsText)
            {
                this.selectedLayersParam = null;
                // An empty data-frame value defaults to the name of the live document's focus map,
                // when there is one.
                if (string.IsNullOrEmpty(((XtCollectionParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 61831)]).ValueAsText) && !string.IsNullOrEmpty(_xtCurrentDocument?.FocusMap?.Name))
                {
                    ((XtCollectionParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 61831)]).ValueAsText = _xtCurrentDocument.FocusMap.Name;
                }

                // An empty layer selection drops the cached paths, so the comparison below differs
                // whenever the current map has any layers.
                if (((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).IsEmpty || ((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText.Count() == 0)
                {
                    _pathsToLayers.Clear();
                }

                // A snapshot of the paths taken before the map is walked, sorted
                // case-insensitively so that only membership matters, not order.
                var layersPaths = _pathsToLayers.Select(x => x.Key).ToArray();
                Array.Sort(layersPaths, StringComparer.OrdinalIgnoreCase);

                // Parse all layers and subLayers from current map.
                var ids = GetMap(parameters).GetLayers();
                var list = ids.ToList();
                // A throwaway output parameter given to FillLayers, with an empty path prefix for
                // each top-level layer.
                var groupLayer = new XtMultiLayerParameter("", "", XtParameterType.ARC_LAYERS, XtParameterDirection.OUTPUT);
                foreach (var layer in list)
                {
                    FillLayers(layer, groupLayer, string.Empty);
                }

                // After the walk the new paths are sorted the same way; for example {"b","A"} and
                // {"a","B"} sort to ["A","b"] and ["a","B"], which compare equal ignoring case and
                // leave the domain untouched.
                var mapLayersPaths = _pathsToLayers.Select(x => x.Key).ToArray();
                Array.Sort(mapLayersPaths, StringComparer.OrdinalIgnoreCase);

                if (!layersPaths.SequenceEqual(mapLayersPaths, StringComparer.OrdinalIgnoreCase))
                {
                    // The domain and its values are cleared only when an ArcMap document is open;
                    // otherwise the entries are added to the existing domain.
                    if (ArcGisUtils.ArcMapDocument != null)
                    {
                        tocParameter.Clear();
                        tocParameter.ValueClear();
                    }
                    foreach (var item in _pathsToLayers)
                    {
                        tocParameter.AddLayerToDomain(item.Value, item.Key);
                    }
                }
                this.dataFrameParam = ((XtCollectionParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 61831)]).ValueAsText;
            }
            // The stored selection is replayed only when its text has changed since the last call.
            if (this.selectedLayersParam != ((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText)
            {
                // Only without a live ArcMap document is the semicolon-separated text split and
                // reapplied; for example "A;B" results in two SelectLayer calls.
                if (this._mxDocument == null &&
                    !string.IsNullOrEmpty(((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText) &&
                    (((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText.Count() > 0 || tocParameter.HasSelected))
                {
                    var selected = ((XtMultiLayerParameter) parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText.Split(';');
                    if (selected.Count() > 0)
                    {
                        foreach (string item in selected)
                            tocParameter.SelectLayer(item);
                    }
                }
                this.selectedLayersParam = ((XtMultiLayerParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)]).ValueAsText;
            }

            var sourceTypeParameter = (XtEnumValueParameter<ExtractionSourceType>)parameters[global::IxdaVan.StringLookup.Decrypt("", 58925)];

            // The layer list is editable only when the extraction source is the table of contents.
            parameters[global::IxdaVan.StringLookup.Decrypt("", 62544)].Enabled = sourceTypeParameter.Value == ExtractionSourceType.Toc;

            var outputGdbsParameter = (XtCollectionParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 58022)];

            var extentTypeParameter = (XtEnumValueParameter<ExtractionBoundaries>)parameters[global::IxdaVan.StringLookup.Decrypt("", 62371)];
            parameters[global::IxdaVan.StringLookup.Decrypt("", 59178)].Enabled = extentTypeParameter.Value == ExtractionBoundaries.SelectedFeatures;

            parameters[global::IxdaVan.StringLookup.Decrypt("", 61766)].Enabled = extentTypeParameter.Value == ExtractionBoundaries.BoundingBox;

            // Any extent type other than the enum's zero value enables this parameter.
            parameters[global::IxdaVan.StringLookup.Decrypt("", 59538)].Enabled = extentTypeParameter.Value != default(ExtractionBoundaries);

            var createReplicaParameter = (XtBooleanValueParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 59865)];
            bool ableToCreateReplica = false;
            // One call both sets the checkbox's Enabled state and keeps the result for the replica
            // settings below.
            createReplicaParameter.Enabled = ableToCreateReplica = IsAbleToCreateReplica(parameters);

            var unregisterReplicaParameter = (XtStringValueParameter)parameters[global::IxdaVan.StringLookup.Decrypt("", 59641)];

            if (ableToCreateReplica)
            {
                UpdateReplicatableWorkspaces(parameters);

                // A replica name is generated only when the field is empty; the chosen output
                // workspace is used if it is found in _sdeWorkspaces, otherwise the first known
                // workspace, which is null when the dictionary is empty.
                if (string.IsNullOrEmpty(unregisterReplicaParameter.Value))
                {
                    if (string.IsNullOrEmpty(outputGdbsParameter.ValueAsText) || !_sdeWorkspaces.TryGetValue(outputGdbsParameter.ValueAsText, out var sdeWorkspaceInfo))
                    {
                        var sdeWorkspace = _sdeWorkspaces.Values.FirstOrDefault()?.Workspace;
                        unregisterReplicaParameter.Value = GenerateUniqReplicaName(sdeWorkspace);
                    }
                    else
                        unregisterReplicaParameter.Value = GenerateUniqReplicaName(sdeWorkspaceInfo.Workspace);
                }
            }
            
            // Both replica-related parameters follow the replica capability, and the last
            // parameter is enabled only when no replica can be created.
            unregisterReplicaParameter.Enabled = ableToCreateReplica;
            outputGdbsParameter.Enabled = ableToCreateReplica;
            parameters[global::IxdaVan.StringLookup.Decrypt("", 61263)].Enabled = !ableToCreateReplica;
        }
    }
}
