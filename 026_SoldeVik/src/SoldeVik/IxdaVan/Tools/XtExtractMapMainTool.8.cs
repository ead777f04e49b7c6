/*
 * Supports a map-extraction tool: it opens a map document from a path, lists its data frames and
 * layers into tool parameters, and groups the layers' enterprise geodatabase datasets by
 * workspace. GetMap caches the resolved map in _map and reuses it while its name matches the
 * current-map parameter; otherwise it resolves the map again from _mapDocument or from the
 * document path. UpdateReplicatableWorkspaces rebuilds _sdeWorkspaces from the current map's input
 * layers and aligns the selected-layers parameter with its keys. GenerateUniqReplicaName and
 * IsValidOutWorkspaceForCheckout support replica work by producing an unused timestamped name and
 * by accepting only output workspaces that hold no replicas.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;
using BriteTra.ExtractMap;
using Layer = BriteTra.ExtractMap.Layer;
using ProceduresVersions = SoldeVik.IxdaVan.Core.XtEnvironment.ProceduresVersions;
using ProductName = SoldeVik.IxdaVan.Security.ProductName;

namespace SoldeVik.IxdaVan.Tools
{
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        /// <summary>
        /// Returns null when the path is empty or no file exists there; otherwise opens a new map
        /// document on that file.
        /// </summary>
        private static IMapDocument GetMapDocument(string inputMapDocument)
        {
            IMapDocument outMapDocument = null;
            if (!string.IsNullOrEmpty(inputMapDocument))
            {
                if (File.Exists(inputMapDocument))
                {
                    outMapDocument = new MapDocumentClass();
                    outMapDocument.Open(inputMapDocument, "");
                }
            }
            return outMapDocument;
        }

        /// <summary>
        /// Recomputes _sdeWorkspaces, removes parameter values that are no longer workspace keys,
        /// then adds keys not yet listed. For example, values {A,B} and keys {B,C} become {B,C}.
        /// The current text is kept if it is still a value; otherwise the first value is used, or
        /// an empty string when there are none.
        /// </summary>
        private void UpdateReplicatableWorkspaces(IXtParameters parameters)
        {
            var outSelectedLayersParameter = (XtCollectionParameter)parameters[Strings.EmExtractMapSelectedLayers];
            _sdeWorkspaces = GetSdeWorkspaces(GetInputLayers(parameters, GetMap(parameters)));
            outSelectedLayersParameter.RemoveValues(outSelectedLayersParameter.Values.Except(_sdeWorkspaces.Keys));
            var replicatableWorkspacesParameter = outSelectedLayersParameter;
            var allWorkspaces = _sdeWorkspaces.Keys.Except(outSelectedLayersParameter.Values);
            replicatableWorkspacesParameter.AddValues(allWorkspaces);
            var defaultWorkspaceName = !string.IsNullOrEmpty(outSelectedLayersParameter.ValueAsText)
                                              &&
                                              outSelectedLayersParameter.Values.Contains(outSelectedLayersParameter.ValueAsText)
                                           ? outSelectedLayersParameter.ValueAsText
                                           : outSelectedLayersParameter.Values.FirstOrDefault() ?? string.Empty;
            // The parameter text is written only when the chosen name actually changes.
            if (outSelectedLayersParameter.ValueAsText != defaultWorkspaceName)
            {
                outSelectedLayersParameter.ValueAsText = defaultWorkspaceName;
            }
        }

        /// <summary>
        /// Builds "E" plus the local time in round-trip ("O") format. When a workspace is given, it
        /// appends _1, _2 and so on until no existing replica name matches. Each suffix is added to
        /// the same base, so if base and base_1 exist, the result is base_2, not base_1_2.
        /// </summary>
        public static string GenerateUniqReplicaName(IWorkspace workspace)
        {
            string replicaName;
            var timeStamp = DateTime.Now;
            string uniqReplicaName = replicaName = "E" + timeStamp.ToString("O", DateTimeFormatInfo.InvariantInfo);
            if (workspace != null)
            {
                var versionedWorkspace = workspace as IVersionedWorkspace;
                var serverName = GetServerName(versionedWorkspace as IWorkspace);
                var replicaNames = GetWorkspaceReplicaNames(versionedWorkspace);
                var i = 1;
                // The match ignores case, so a replica named in different case still counts as
                // taken.
                while (replicaNames.FirstOrDefault(name => 
                    string.Equals(name, uniqReplicaName, StringComparison.OrdinalIgnoreCase)) != null)
                {
                    uniqReplicaName = replicaName + '_' + i;
                    i++;
                }
            }
            return uniqReplicaName;
        }

        /// <summary>
        /// Rebuilds the frame list only when dataFrameParam differs from the parameter text or no
        /// ArcMap document is set; otherwise it returns _map unchanged. Any exception is swallowed
        /// and also yields _map.
        /// </summary>
        private IMap FillFrameList(IMapDocument mapDocument,
                                   XtCollectionParameter dataFrameParameter,
                                   string focusMapName = null)
        {
            try
            {
                if (dataFrameParam!=dataFrameParameter.ValueAsText||SoldeVik.Utils.AL.ArcGisUtils.ArcMapDocument == null)
                {
                    // Clearing first ensures frames from a previously loaded document do not stay
                    // in the name-to-map cache.
                    _frameToMap.Clear();
               

                    IMap outFocusedMap = null;

                    var dataFrameCount = mapDocument.MapCount;
                    for (var i = 0; i < dataFrameCount; i++)
                    {
                        var dataFrame = mapDocument.get_Map(i);
                        // Frames without a name are skipped. A later frame with the same name
                        // replaces the earlier one in the cache.
                        if (dataFrame != null && !string.IsNullOrEmpty(dataFrame.Name))
                        {
                            _frameToMap[dataFrame.Name] = dataFrame;
                        }
                    }

                    dataFrameParameter.Clear();
                    dataFrameParameter.AddValues(_frameToMap.Keys);

                    // A given focusMapName that differs from the current text becomes the choice;
                    // in every other case the first frame name is chosen.
                    if (!string.IsNullOrEmpty(focusMapName)
                        &&
                        !string.Equals(dataFrameParameter?.ValueAsText, focusMapName, StringComparison.Ordinal))
                    {
                        dataFrameParameter.ValueAsText = focusMapName;
                    }
                    else
                    {
                        dataFrameParameter.ValueAsText = dataFrameParameter.Values.FirstOrDefault();
                    }
                    // Records the chosen frame name in _currentDataFrame.
                    _currentDataFrame = dataFrameParameter.ValueAsText;


                    if (outFocusedMap == null)
                    {
                        // Resolves the map through GetMapByName, which finds it in the _frameToMap
                        // entries filled above.
                        outFocusedMap = GetMapByName(mapDocument, dataFrameParameter.ValueAsText);
                    }

                    return outFocusedMap;
                }
            }
            catch
            {
            }
            return _map;
        }

        /// <summary>
        /// Adds each top-level layer of the map, wrapped by XtAoFactory, to the parameter. An
        /// exception ends the loop silently and keeps the layers added so far.
        /// </summary>
        private void FillSelectedLayers(IMap map,
                                        XtFeatureLayersParameter selectedLayersParameter
            )
        {
            try
            {
                var layerCount = map.LayerCount;
                for (var i = 0; i < layerCount; i++)
                {
                    selectedLayersParameter.AddLayer(XtAoFactory.Instance.ConstructLayer(map.get_Layer(i)),-1);
                }
            }
            catch (Exception)
            {
            }
            return;
        }

        /// <summary>
        /// A cache hit needs _map to be set and its name to equal the current-map text by ordinal
        /// comparison.
        /// </summary>
        private IMap GetMap(IXtParameters parameters)
        {
            IMapDocument outMapDocument;
            var currentMapParameter = (XtCollectionParameter)parameters[Strings.EmExtractMapCurrentMap] ;

            if (_map != null && string.Equals(_map.Name, currentMapParameter?.ValueAsText, StringComparison.Ordinal))
            {
                return _map;
            }

            // _pathsToLayers is cleared only when a different map is about to be resolved.
            _pathsToLayers.Clear();
            if (_mapDocument == null)
            {
                var mapDocumentPath = (XtFileParameter)parameters[Strings.EmExtractMapMapDocument];
                // With no document loaded yet, the document path parameter is opened and
                // GetMapAndDocument assigns _map directly.
                GetMapAndDocument(mapDocumentPath.ValueAsText, currentMapParameter.ValueAsText, out outMapDocument, out _map);
            }
            else
            {
                _map = GetMapByName(_mapDocument, currentMapParameter.ValueAsText);
            }
            return _map;
        }

        /// <summary>
        /// Looks in the _frameToMap cache first, then scans the document's frames. An empty or null
        /// name selects the first frame. COM failures during the scan are swallowed and return
        /// null, as does a name that is not found.
        /// </summary>
        private IMap GetMapByName(IMapDocument mapDocument, string mapFrameName)
        {
            if (mapDocument == null) return null;
            if (_frameToMap.ContainsKey(mapFrameName)) return _frameToMap[mapFrameName];
            try
            {
                var mapCount = mapDocument.MapCount;
                for (var i = 0; i < mapCount; i++)
                {
                    var map = mapDocument.get_Map(i);
                    if (string.Equals(mapFrameName, map.Name, StringComparison.Ordinal)
                        ||
                        (string.IsNullOrEmpty(mapFrameName) && i == 0))
                    {
                        return map;
                    }
                }
            }
            catch (COMException ce)
            {
                var tmp = ce.Message;
            }
            return null;
        }

        /// <summary>
        /// Flattens group layers recursively, so only leaf layers are listed, each using its name
        /// as both arguments.
        /// </summary>
        private void AddLayer(XtCollectionParameter selectedLayersParameter, ILayer layer)
        {
            var compositeLayer = layer as ICompositeLayer;
            if (compositeLayer != null)
            {
                var count = compositeLayer.Count;
                for (var index = 0; index < count; index++)
                {
                    AddLayer(selectedLayersParameter, compositeLayer.get_Layer(index));
                }
                return;
            }
            selectedLayersParameter.AddValue(layer.Name, layer.Name);
        }

        /// <summary>
        /// Returns false only when the workspace opens and its replica enumeration yields at least
        /// one replica. It returns true if the workspace cannot be opened, the enumeration is null,
        /// or the enumeration is empty.
        /// </summary>
        private static bool IsValidOutWorkspaceForCheckout(IXtParameter outWorkspaceParameter)
        {
            bool result;
            var workspace = ArcGisExtensions.OpenWorkspaceFromPath(outWorkspaceParameter.ValueAsText, out result, 0);

            if (workspace != null)
            {
                var enumReplica = ((IWorkspaceReplicas)workspace).Replicas;
                if (enumReplica == null)
                {
                    return true;
                }
                // Reset positions the enumerator at its start so Next returns the first replica,
                // if any.
                enumReplica.Reset();
                if (enumReplica.Next() != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks every layer in the tree and skips those with no dataset or a non-SDE dataset. The
        /// remaining layers are grouped under their workspace key. The first layer for a key
        /// creates the entry with its workspace, and later layers are appended, so two layers from
        /// one database version give one entry with two layers.
        /// </summary>
        private static IDictionary<string, SdeWorkspaceInfo> GetSdeWorkspaces(BriteTra.ExtractMap.LayersTree inLayers)
        {
            var sdeWorkspaces = new Dictionary<string, SdeWorkspaceInfo>();

            using (var iterator = inLayers.AllLayers.GetEnumerator())
            {
                while (iterator.MoveNext())
                {
                    var currentLayer = iterator.Current;
                    var currentDataset = GetDataset(currentLayer);
                    if (currentDataset == null || !SoldeVik.Utils.AL.TableUtils.IsSDEDataset(currentDataset))
                    {
                        continue;
                    }

                    var currentWorkspace = currentDataset.Workspace;
                    var key = GetSdeWorkspaceName(currentWorkspace);
                    SdeWorkspaceInfo workspaceInfo;
                    if (!sdeWorkspaces.TryGetValue(key, out workspaceInfo))
                    {
                        sdeWorkspaces[key] = workspaceInfo = new SdeWorkspaceInfo(currentWorkspace);
                    }

                    workspaceInfo.Layers.Add(currentLayer);
                }
            }

            return sdeWorkspaces;
        }

        private static string GetSdeWorkspaceName(IWorkspace workspace)
        {
            var workspaceName = string.Empty;
            try
            {
                var connectionProperties = SoldeVik.Utils.AL.WorkspaceConnectionProperty.GetConnectionProperties(workspace);
                workspaceName = connectionProperties.GetProperty("INSTANCE") as string;
            }
            catch (Exception exception)
            {
            }
            var versionedWorkspace = workspace as IVersionedWorkspace;
            return versionedWorkspace == null || versionedWorkspace.DefaultVersion == null ? workspaceName : versionedWorkspace.DefaultVersion.VersionName + @"@" + workspaceName;
        }
        #region Helper methods
        /// <summary>
        /// Feature layers return their feature class as a dataset. Raster and annotation layers are
        /// cast themselves to IDataset, and TIN layers return their Dataset. Any other layer type
        /// gives null, which GetSdeWorkspaces skips.
        /// </summary>
        internal static IDataset GetDataset(ILayer layer)
        {
            var featureLayer = layer as IFeatureLayer;
            if (featureLayer != null)
            {
                return featureLayer.FeatureClass as IDataset;
            }
            var raster = layer as IRasterLayer;
            if (raster != null)
            {
                return layer as IDataset;
            }
            if (layer is IAnnotationLayer)
            {
                return layer as IDataset;
            }
            if (layer is ITinLayer)
            {
                return ((ITinLayer)layer).Dataset as IDataset;
            }
            return null;
        }
        #endregion
    }
}
