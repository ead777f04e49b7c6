/*
 * Builds and keeps up the layer list that the map export tool offers, and checks the conditions it
 * depends on: 3D Analyst availability, selected polygon graphics and whether a replica can be
 * created. UpdateSelectedLayers and AreMapLayersValid both walk the map's layers through
 * FillLayers, which fills the shared _pathsToLayers dictionary keyed by backslash-joined layer
 * paths. Validation then checks each selected layer name against that dictionary.
 * GetMapAndDocument reuses the open ArcMap document when the requested path matches it, and
 * otherwise opens the document and activates its views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
using String = System.String;
using SoldeVik;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.Utils;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Tools
{
    /// <summary>
    /// Defines main class to export map
    /// </summary>
    public sealed partial class XtExtractMapMainTool : XtBaseTool
    {
        /// <summary>
        /// Computed once and cached in _is3dAnalystInstalled; later reads return the cached value
        /// without checking the license or extension again.
        /// </summary>
        private bool Is3dAnalystInstalled
        {
            get
            {
                if (_is3dAnalystInstalled == null)
                {
                    try
                    {
                        var licenseInitializer = new AoInitializeClass();
                        var licenseProduct = licenseInitializer.InitializedProduct();

                        esriLicenseStatus licenseStatus;
                        licenseStatus = licenseInitializer.IsExtensionCodeAvailable(licenseProduct, esriLicenseExtensionCode.esriLicenseExtensionCode3DAnalyst);
                        // Any license status other than these four means the extension code is
                        // unusable, so false is cached straight away.
                        switch (licenseStatus)
                        {
                            case esriLicenseStatus.esriLicenseAvailable:
                            case esriLicenseStatus.esriLicenseAlreadyInitialized:
                            case esriLicenseStatus.esriLicenseCheckedOut:
                            case esriLicenseStatus.esriLicenseCheckedIn:
                                break;
                            default:
                                _is3dAnalystInstalled = false;
                                return false;
                        }

                        // Defaults to false so that a missing ArcGisUtils.Application caches false
                        // instead of leaving the value unset.
                        _is3dAnalystInstalled = false;
                        if (ArcGisUtils.Application != null)
                        {
                            // Check if the extension is enabled
                            var crtinspExtension =
                                ArcGisUtils.Application.FindExtensionByCLSID(new UIDClass { Value = "{26557108-385C-482D-A5AF-775E62D7E36A}" }) as
                                    IExtensionConfig;
                            _is3dAnalystInstalled = crtinspExtension != null
                                                    && crtinspExtension.State == esriExtensionState.esriESEnabled;
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while querying licensing or extensions is cached as false,
                        // so it is not retried on later reads.
                        _is3dAnalystInstalled = false;
                        return false;
                    }
                }

                return _is3dAnalystInstalled.Value;
            }
        }

        /// <summary>
        /// True as soon as one selected element in the focus map's graphics container has polygon
        /// geometry; otherwise false, including when there is no document or the focus map cannot
        /// give a selection. Not cached.
        /// </summary>
        private bool IsGraphicsAvailable
        {
            get
            {
                var document = ArcGisUtils.ArcMapDocument;
                var graphicsContainerSelect = (document != null ? document.FocusMap : null) as IGraphicsContainerSelect;

                var graphicsContainer = graphicsContainerSelect;
                if (graphicsContainer == null)
                {
                    return false;
                }

                var enumeratorElement = graphicsContainer.SelectedElements;
                enumeratorElement.Reset();

                IElement element = enumeratorElement.Next();
                while (element != null)
                {
                    if (element.Geometry is IPolygon)
                    {
                        return true;
                    }

                    element = enumeratorElement.Next();
                }
                return false;
            }
        }

        /// <summary>
        /// All three conditions are needed: the output must end in .pmf or .pmx, at least one input
        /// layer must come from an SDE workspace, and the ArcMap license must allow replication.
        /// </summary>
        private bool IsAbleToCreateReplica(IXtParameters parameters)
        {
            string extension = System.IO.Path.GetExtension(((XtWorkspaceParameter)parameters[Parameters.OUTPUT]).ValueAsText);
            bool isOutputPmf = FileExtensions.Equals(extension, ".pmf");

            bool isOutputPmx = isOutputPmf || FileExtensions.Equals(extension, ".pmx");

            var workspaces = GetSdeWorkspaces(GetInputLayers(parameters, GetMap(parameters))).Select(w => w.Value.Workspace).ToList();
            return isOutputPmx
                   && workspaces.Count > 0
                   && IsArcMapLicenseReplicatable;
        }

        private void UpdateSelectedLayers(IXtParameters xtParameters, bool isCurrentMap)
        {
            var parameter = xtParameters[Parameters.SELECTED_LAYERS] as XtMultiLayerParameter;
            var layers = parameter.GpParameter.Layers;
            var selectedLayersList = new List<string>();
            var selected = ((XtBaseParameter<SoldeVikGPMultiLayerParameter>)parameter).GpParameter.GpValue as IGPMultiValue;
            // The previous selection is saved as text only when the parameter holds no layer
            // objects, because Clear and ValueClear below wipe the values.
            if (layers == null || !layers.Any())
            {
                if (selected != null && selected.Count > 0)
                {
                    for (var i = 0; i < selected.Count; i++)
                    {
                        selectedLayersList.Add(selected.get_Value(i).GetAsText());
                    }
                }
            }

            parameter.Clear();
            parameter.ValueClear();
            var dataFrameParameter = (XtCollectionParameter)xtParameters[Parameters.DATA_FRAME_NAME];
            // In the current map, an empty data frame defaults to the focused map's name, so
            // GetMap below can resolve a map.
            if (isCurrentMap
                && string.IsNullOrEmpty(dataFrameParameter.ValueAsText)
                && !string.IsNullOrEmpty(_xtCurrentDocument?.FocusMap?.Name))
            {
                dataFrameParameter.ValueAsText = _xtCurrentDocument.FocusMap.Name;
            }

            // Rebuilds the layer domain and _pathsToLayers from the top-level layers; FillLayers
            // descends into groups.
            foreach (ILayer layer in GetMap(xtParameters).GetLayers().ToList())
            {
                FillLayers(layer, parameter, string.Empty);
            }

            // Layer objects captured earlier take priority over the text names; only one of the
            // two is used to restore the selection.
            if (layers?.Length > 0)
            {
                foreach (var iLayer in layers)
                {
                    parameter.GpParameter.SelectLayer(iLayer);
                }
            }
            else if (selectedLayersList.Any())
            {
                foreach (var selectedLayer in selectedLayersList)
                {
                    ((XtBaseParameter<SoldeVikGPMultiLayerParameter>)parameter).GpParameter.SelectLayer(selectedLayer);
                }
            }

            // When nothing could be restored, the layers selected in the current ArcMap document
            // become the selection.
            if (isCurrentMap)
            {
                if (parameter.HasSelected)
                {
                    return;
                }

                var currentSelectedLayers = _xtCurrentDocument?.SelectedLayers ?? Enumerable.Empty<IXtLayer>();

                foreach (var selectedLayer in currentSelectedLayers)
                {
                    parameter.SelectLayer(selectedLayer);
                }
            }
        }

        /// <summary>
        /// Adds a layer to the domain under its path and records it in _pathsToLayers. For a group
        /// "Roads" holding "Highways", the keys are "Roads" and "Roads\Highways". A later layer
        /// with the same path overwrites the earlier dictionary entry.
        /// </summary>
        private void FillLayers(ILayer layer, XtMultiLayerParameter selectedLayersParameter, string prefix)
        {
            var composite = layer as ICompositeLayer;

            // Annotation and mosaic layers are composite but are treated as single layers rather
            // than walked into.
            if (composite != null && !(layer is IAnnotationLayer) && !(layer is IMosaicLayer))
            {
                // Basemap layers are skipped together with all of their sublayers.
                if (layer is IBasemapLayer)
                {
                    return;
                }

                selectedLayersParameter.AddLayerToDomain(layer, prefix + layer.Name);
                _pathsToLayers[prefix + layer.Name] = layer;
                prefix = prefix + layer.Name + "\\";

                for (var i = 0; i < composite.Count; i++)
                {
                    FillLayers(composite.Layer[i], selectedLayersParameter, prefix);
                }

                return;
            }
            // Invalid layers, such as those with broken data sources, are left out of both the
            // domain and the dictionary; group layers are added without this check.
            if (!layer.Valid)
            {
                return;
            }

            selectedLayersParameter.AddLayerToDomain(layer, prefix + layer.Name);
            _pathsToLayers[prefix + layer.Name] = layer;
        }

        /// <summary>
        /// Uses the ArcMap document's filename first, then _mapDocument's, and returns an empty
        /// string when neither is available.
        /// </summary>
        private string GetMapDocumentFilename()
        {
            var mxDocument = _mxDocument as IMapDocument;
            var filename = mxDocument?.DocumentFilename ?? _mapDocument?.DocumentFilename ?? string.Empty;
            return filename;
        }

        private void GetMapAndDocument(string inputMapDocument, string dataFrameName, out IMapDocument mapDocument, out IMap map)
        {
            // The match ignores case; the already open document is reused without activating any
            // views.
            if (_mxDocument != null && string.Equals(inputMapDocument, GetMapDocumentFilename(), StringComparison.OrdinalIgnoreCase))
            {
                mapDocument = (IMapDocument)_mxDocument;
            }
            else
            {
                // A document opened from disk needs its page layout and map views activated before
                // they are used.
                mapDocument = GetMapDocument(inputMapDocument);
                map = GetMapByName(mapDocument, dataFrameName);
                ActivateDocument(mapDocument?.PageLayout as IActiveView);
                ActivateDocument(map as IActiveView);
                return;
            }

            map = GetMapByName(mapDocument, dataFrameName);
        }

        /// <summary>
        /// Returns false if any selected layer name is not a key in _pathsToLayers. When result is
        /// a collection validation result, each missing name gets its own error.
        /// </summary>
        private bool AreMapLayersValid(IXtParameters parameters, IXtValidationResult result = null)
        {
            bool isValid = true;
            // Fills the dictionary on demand; the temporary parameter only receives FillLayers'
            // domain entries and is then discarded.
            if (_pathsToLayers.Count() == 0)
            {
                var mapLayers = GetMap(parameters).GetLayers().ToList();

                var selectedLayers = new XtMultiLayerParameter(string.Empty, string.Empty, XtParameterType.Optional, XtParameterDirection.Input);

                foreach (var layer in mapLayers)
                {
                    FillLayers(layer, selectedLayers, string.Empty);
                }
            }

            var selectedParameter = (XtMultiLayerParameter)parameters[Parameters.SELECTED_LAYERS];

            var valiedationResult = result as IXtCollectionValidationResult<string>;

            for (var i = 0; i < selectedParameter.DataSourcesCount; i++)
            {
                try
                {
                    string layername = selectedParameter.GetValue(i).GetAsText();
                    // A name matches only if its full path, including group prefixes, was recorded
                    // by FillLayers.
                    if (_pathsToLayers.ContainsKey(layername)) continue;
                    isValid = false;
                    if (valiedationResult != null)
                    {
                        valiedationResult[layername].AddError(Resources.LocalizedText458, XtErrorType.Error);
                    }
                }
                catch
                {
                }
            }

            // Runs after every selected layer has been checked, whether or not validation
            // succeeded.
            GpUtilities.RemoveInternalValues();
            return isValid;
        }

        /// <summary>
        /// Does nothing for a null view; otherwise activates it with the desktop window's handle.
        /// </summary>
        private static void ActivateDocument(IActiveView item)
        {
            var windowHandle = NativeMethods.GetDesktopWindow().ToInt32();
            item?.Activate(windowHandle);
        }
    }
}
