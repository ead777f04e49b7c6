/*
 * Works out the inputs and output settings for a map extraction tool. GetInputLayers builds a
 * LayersTree from the cached path-to-layer map, picking catalog entries, all map layers or only
 * visible ones by the InputLayers choice. SetBoundaryParameters fills the extraction model's area
 * type and boundary geometry, using the two union helpers for feature layers and selected
 * graphics. ValidateMxdPath checks a proposed output map document path, resolves a usable folder
 * and a free or writable file name, and writes the result back into the output document and
 * workspace parameters.
 */
using SoldeVik.IxdaVan.Tools.Properties;
using ESRI.ArcGIS;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.SystemUI;
using System;
using System.IO;
using System.Windows.Forms;
using IxdaVan;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Utilities;
using System.Linq;
using SoldeVik.Utils.Configurator.Configs;
using ESRI.ArcGIS.Geodatabase;
using BriteTra.ExtractMap;
using SoldeVik.Utils;
using Path = System.IO.Path;

namespace SoldeVik.IxdaVan.Tools {
    public sealed partial class XtExtractMapMainTool : XtBaseTool {
        /// <summary>
        /// Catalog mode returns only the chosen catalog sources; any other mode returns the full or
        /// visible map tree with empty groups pruned.
        /// </summary>
        private LayersTree GetInputLayers(IXtParameters parameters, IMap map = null)
        {
            var layersTree = new LayersTree();

            // When no paths are cached yet, every layer of the given map (or the parameters' map)
            // is walked through FillLayers with an empty starting prefix.
            if (_pathsToLayers.Count == 0)
            {
                var mapToUse = map ?? GetMap(parameters);
                var layers = mapToUse.GetLayers().ToList();

                var newLayersTree = new XtMultiLayerParameter("", "", XtParameterType.DynamicLayer);

                foreach (var layer in layers)
                {
                    FillLayers(layer, newLayersTree, string.Empty);
                }
            }

            var extractionData = (XtEnumValueParameter<ExtractionSourceType>)parameters[XtParameterNames.InputLayers];

            if (extractionData.Value == ExtractionSourceType.InputCatalogLayers)
            {
                // Catalog entries are matched against the cached layers by their text value, so a
                // source not in _pathsToLayers adds nothing.
                var dataSources = (XtMultiLayerParameter)parameters[XtParameterNames.InputCatalogLayers];

                if (dataSources.DataSourcesCount == 0)
                {
                    // No catalog sources gives an empty tree straight away, without the pruning
                    // step below.
                    return layersTree;
                }

                GpUtilities.RemoveInternalValues();

                for (var i = 0; i < dataSources.DataSourcesCount; i++)
                {
                    // Each entry is read in its own try so one unreadable source is skipped and
                    // the rest are still added.
                    try
                    {
                        var layerUri = dataSources.GetValue(i).GetAsText();
                        
                        if (_pathsToLayers.TryGetValue(layerUri, out var layer) && layer != null)
                        {
                            layersTree.AddLayer(layer);
                        }
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
            else
            {
                // Both trees are built in one pass: every cached layer goes into the full tree,
                // and only those whose node reports visible go into the visible tree.
                var fullTreeToUse = new LayersTree();
                var visibleTreeToUse = new LayersTree();

                foreach (var pathLayerPair in _pathsToLayers)
                {
                    var node = fullTreeToUse.AddLayer(pathLayerPair.Value);

                    if (node != null && node.IsNodeVisible)
                    {
                        visibleTreeToUse.AddLayer(pathLayerPair.Value);
                    }
                }

                // MapLayers takes the full tree; any other non-catalog choice takes the
                // visible-only tree.
                layersTree = extractionData.Value == ExtractionSourceType.MapLayers ? fullTreeToUse : visibleTreeToUse;
            }

            // Pruning empty group nodes is applied only to map-based trees; catalog picks are left
            // as added.
            if (extractionData.Value != ExtractionSourceType.InputCatalogLayers)
            {
                layersTree.RemoveEmptyChildren(layersTree.RootNode.NodeId);
            }

            return layersTree;
        }

        /// <summary>
        /// Only the listed boundary kinds change extractMapData; any other enum value leaves its
        /// area and geometry untouched.
        /// </summary>
        private static void SetBoundaryParameters(IXtParameters parameters, XtGpEnvManager gpEnvManager, IMap map,
            ExtractMapModel extractMapData)
        {
            var extractionData = ((XtEnumValueParameter<ExtractionBoundaries>)parameters[XtParameterNames.ExtractionBoundaries]).Value;
            bool utilizeSelection;

            switch (extractionData)
            {
                case ExtractionBoundaries.None:
                    extractMapData.ExtractionArea = ExtractionAreaType.All;

                    break;
                case ExtractionBoundaries.Layer:
                    extractMapData.ExtractionArea = ExtractionAreaType.Boundary;

                    var boundaryLayer = (XtFeatureLayerParameter)parameters[XtParameterNames.BoundaryLayer];
                    extractMapData.BoundaryLayer = boundaryLayer.Layer.OriginalObject as IFeatureLayer;

                    // The selection is used only when the environment allows it, the layer has a
                    // selection and the user asked for it; otherwise all features form the
                    // boundary.
                    utilizeSelection = boundaryLayer.CanUseSelectedObjects(gpEnvManager) &&
                                       boundaryLayer.HasSelectedObjects &&
                                       boundaryLayer.UseSelectedObjects;
                    
                    extractMapData.BoundaryGeometry = GetFeaturesBoundary(extractMapData.BoundaryLayer, utilizeSelection);

                    break;
                case ExtractionBoundaries.Extent:
                    var extent = (XtExtentParameter)parameters[XtParameterNames.Extent];
                    extractMapData.ExtractionArea = ExtractionAreaType.Extent;
                    // If the extent object is not an IGeometry, the boundary geometry becomes
                    // null.
                    extractMapData.BoundaryGeometry = extent.AoRef as IGeometry;

                    break;
                case ExtractionBoundaries.Graphics:
                    extractMapData.ExtractionArea = ExtractionAreaType.Boundary;
                    extractMapData.BoundaryGeometry = GetGraphicsBoundary(map);

                    break;
            }
        }

        /// <summary>
        /// Returns the union of the searched features' shapes, or null when the cursor yields no
        /// rows; the cursor is released even if the union throws.
        /// </summary>
        private static IGeometry GetFeaturesBoundary(IFeatureLayer featureLayer, bool useSelection)
        {
            IGeometry boundary = null;
            ICursor cursor = null;

            // A layer that supports selection but with useSelection false is searched in full, the
            // same as a layer without selection support.
            if (featureLayer is IFeatureSelection selection && useSelection)
            {
                selection.SelectionSet.Search(null, true, out cursor);
            }
            else
            {
                cursor = (ICursor)featureLayer.Search(null, true);
            }

            try
            {
                ITopologicalOperator union = null;
                IFeature feat;
                while ((feat = (IFeature)cursor.NextRow()) != null)
                {
                    // The cursor is recycling, so the row object is reused; the first shape is
                    // taken as a copy so later rows cannot overwrite it, and each later shape is
                    // merged into a new union geometry.
                    union = (union == null ? feat.ShapeCopy : union.Union(feat.Shape)) as ITopologicalOperator;
                }

                if (union != null)
                {
                    boundary = (IGeometry)union;
                }
            }
            finally
            {
                if (cursor != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(cursor);
                }
            }

            return boundary;
        }

        /// <summary>
        /// Unions the polygons among the map's selected graphic elements and returns a clone, or
        /// null when none are polygons; other element geometries are ignored.
        /// </summary>
        private static IGeometry GetGraphicsBoundary(IMap map)
        {
            IGeometry bnd = null;
            var elements = (map as IGraphicsContainerSelect).SelectedElements;
            elements.Reset();
            IElement elem;
            ITopologicalOperator topologicalOperator = null;
            while ((elem = elements.Next()) != null)
            {
                if (elem.Geometry is IPolygon p)
                {
                    // The first polygon is the element's own geometry, which is why the result is
                    // cloned before it is returned.
                    topologicalOperator = (topologicalOperator == null ? p : topologicalOperator.Union(p)) as ITopologicalOperator;
                }
            }

            if (topologicalOperator != null)
            {
                bnd = GeometryUtils.Clone((IGeometry)topologicalOperator);
            }

            return bnd;
        }

        /// <summary>
        /// Returns true when no error message was set; a warning alone still passes. It may rewrite
        /// the output document and workspace parameters as a side effect.
        /// </summary>
        public static bool ValidateMxdPath(XtFileParameter outMxdParameter, XtWorkspaceParameter outWorkspaceParameter,
            XtFileParameter inputMapDocumentParameter, string path, out string errorMsg, out string warningMsg,
            bool overwrite = true, bool invokedFromGpTool = false)
        {
            errorMsg = string.Empty;
            warningMsg = string.Empty;

            if (string.IsNullOrEmpty(path))
            {
                return true;
            }

            var currentPath = outMxdParameter.ValueAsText;

            var dir = Path.GetDirectoryName(path);

            // Rejects a path whose folder, or the current value's folder, itself carries the map
            // document extension, e.g. a file placed inside "C:\maps\A.mxd\".
            if (FileExtensions.Equals(Path.GetExtension(dir), MXDConstants.MxdFileExtension) ||
                (!string.IsNullOrEmpty(currentPath) &&
                 FileExtensions.Equals(Path.GetExtension(Path.GetDirectoryName(currentPath)), MXDConstants.MxdFileExtension)))
            {
                errorMsg = Resources.Xml_Invalid_MXD_Path;
                return false;
            }

            dir = GetParentDirectory(path);

            // Folder fallback order: the path's parent, then the input map document's folder, then
            // the ArcGIS install folder, and last the system temp folder.
            if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
            {
                var currentMxdPath = inputMapDocumentParameter == null || string.IsNullOrEmpty(inputMapDocumentParameter.ValueAsText)
                    ? string.Empty 
                    : Path.GetDirectoryName(inputMapDocumentParameter.ValueAsText);

                if (!string.IsNullOrEmpty(currentMxdPath))
                {
                    dir = ArcGisExtensions.ResolveUsableFolder(currentMxdPath);
                }

                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir))
                {
                    dir = ArcGisExtensions.ResolveUsableFolder(ArcGisExtensions.ArcGisInstallDirectoryByNumber);

                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.GetTempPath();
                    }
                }
            }

            var defaultPath = Path.GetFileNameWithoutExtension(path);

            // The postfix is added only when the output parameter has no value yet. Example: path
            // "C:\out\Map.mxd" with an empty parameter becomes "C:\out\Map" plus the postfix plus
            // ".mxd".
            if (string.IsNullOrEmpty(currentPath))
            {
                defaultPath += _mapDocumentDefaultPostfix;
            }

            var mxdPath = Path.Combine(dir, Path.ChangeExtension(defaultPath, MXDConstants.MxdFileExtension));

            if (File.Exists(mxdPath))
            {
                // Without overwrite, numbers from 1 upward are appended until a name is free, e.g.
                // "Map1.mxd", then "Map2.mxd".
                var n = 1;

                do
                {
                    // In overwrite mode only the existing name is checked: it is opened for
                    // writing to test access, and the loop ends after this one try.
                    if (overwrite)
                    {
                        ComFileHandle storage = null;
                        try
                        {
                            storage = DocumentStorage.OpenStorage(mxdPath, FileAccessMode.Write, out _);

                            if (storage == null)
                            {
                                throw new Exception();
                            }
                        }
                        catch (Exception)
                        {
                            errorMsg = Resources.LocalizedText308;
                        }
                        finally
                        {
                            if (storage != null)
                            {
                                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(storage);

                                // A writable existing file is reported only outside the
                                // geoprocessing tool: as a warning when the runner overwrites
                                // outputs, otherwise as an error.
                                if (!invokedFromGpTool)
                                {
                                    if (XtSingleton<GpToolRunner>.Instance.OverwriteOutput)
                                    {
                                        warningMsg = Resources.Text05;
                                    }
                                    else 
                                    {
                                        errorMsg = Resources.Text04;
                                    }
                                }
                            }
                        }

                        break;
                    }

                    mxdPath = Path.Combine(dir, Path.ChangeExtension(defaultPath + n, MXDConstants.MxdFileExtension));
                    n++;
                }
                while (File.Exists(mxdPath));
            }
            else
            {
                ComFileHandle storage = null;
                try
                {
                    // A new file is tested by creating an exclusive compound document; a non-zero
                    // result is turned into an exception so the catch sets the error.
                    var hResult = NativeStorageMethods.StgCreateDocfile(mxdPath, ViewFlags.Create | ViewFlags.ShareExclusive | ViewFlags.ReadWrite, 0, out storage);

                    if (hResult != 0)
                    {
                        throw System.Runtime.InteropServices.Marshal.GetExceptionForHR(hResult);
                    }
                }
                catch (Exception)
                {
                    errorMsg = Resources.LocalizedText298;
                }
                finally
                {
                    if (storage != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(storage);
                        // The probe file is deleted once it has been released, so validation
                        // leaves no file behind.
                        File.Delete(mxdPath);
                    }
                }
            }

            // assigning back the mxdPath value if our original value
            // is different, because we might have added a default postfix
            // or number to distinguish the original mxd
            if (!string.Equals(outMxdParameter?.GpParameter.GpValue.GetAsText(), mxdPath, StringComparison.OrdinalIgnoreCase))
            {
                if (outMxdParameter != null)
                {
                    outMxdParameter.GpParameter.GpValue.SetAsText(mxdPath);
                }

                outMxdParameter?.ForcePropertyChanged(MXDConstants.MxdProperty);
            }

            // The workspace is filled only when that parameter exists, still has no value and a
            // document path was resolved.
            if (outWorkspaceParameter == null || !string.IsNullOrEmpty(outWorkspaceParameter.ValueAsText) || string.IsNullOrEmpty(mxdPath))
            {
                return string.IsNullOrEmpty(errorMsg);
            }

            // The workspace takes the document's path with its extension swapped, e.g.
            // "C:\out\Map.mxd" gives the same name with the workspace extension.
            outWorkspaceParameter.ValueAsText = Path.ChangeExtension(mxdPath, MXDConstants.MxdWorkspaceExtension);

            outWorkspaceParameter.ForcePropertyChanged(MXDConstants.MxdWorkspaceProperty);

            // Clearing the validated flag makes the changed workspace value go through validation
            // again.
            outWorkspaceParameter.GpParameter.HasBeenValidated = false;

            return string.IsNullOrEmpty(errorMsg);
        }
    }
}
