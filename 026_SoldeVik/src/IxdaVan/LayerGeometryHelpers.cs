/*
 * Collects, filters and combines geometries from feature and graphics layers, and derives the
 * envelopes and raster grid sizes that go with them. Layer geometries are read through
 * GetLayerGeometries, simplified and put into the target spatial reference, then tested against a
 * feature layer's features or extent, or merged into one shape. Extents are built by growing one
 * envelope with the others and may be clipped to the envelope of a geometry set. The rest maps
 * raster file types to format names, checks and builds output names and paths, opens workspaces
 * through a fixed list of factories, and collects raster layers to remove.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using static SoldeVik.IxdaVan.Utilities.FileExtensions;

namespace IxdaVan
{
    internal static partial class LayerGeometryHelpers
    {
        /// <summary>
        /// Maps a file extension to its raster type using the shared extension comparer; both
        /// ".img" and ".grid" map to the Grid type.
        /// </summary>
        private static readonly Dictionary<string, XtRasterType> RasterExtensions = new Dictionary<string, XtRasterType>(new FileExtensionEqualityComparer())
        {
            [".tif"] = XtRasterType.Tiff,
            [".img"] = XtRasterType.Grid,
            [".grid"] = XtRasterType.Grid
        };

        /// <summary>
        /// Format names per raster type; the None entry holds an empty name so the lookup below
        /// also yields an empty name for it.
        /// </summary>
        private static readonly Dictionary<XtRasterType, string> RasterFormats = new Dictionary<XtRasterType, string>
        {
            [XtRasterType.None] = "",
            [XtRasterType.Tiff] = "TIFF",
            [XtRasterType.Grid] = "GRID"
        };

        /// <summary>
        /// Extension appended per raster type; the Grid type uses ".grid", so an ".img" input does
        /// not round-trip to the same extension.
        /// </summary>
        private static readonly Dictionary<XtRasterType, string> RasterWorkspaceExtensions = new Dictionary<XtRasterType, string>
        {
            [XtRasterType.None] = string.Empty,
            [XtRasterType.Tiff] = ".tif",
            [XtRasterType.Grid] = ".grid"
        };

        public static XtRasterType GetRasterTypeByExtension(string fileExtension)
        {
            // Any extension missing from the table falls back to None rather than throwing.
            return RasterExtensions.TryGetValue(fileExtension, out XtRasterType rasterType) ? rasterType : XtRasterType.None;
        }

        public static string GetRasterTypeName(XtRasterType rasterType)
        {
            return RasterFormats.TryGetValue(rasterType, out string rasterFormat) ? rasterFormat : "";
        }

        public static string GetRasterTypeExtension(XtRasterType rasterType)
        {
            return RasterWorkspaceExtensions.TryGetValue(rasterType, out string extension) ? extension : string.Empty;
        }

        /// <summary>
        /// The first envelope of the sequence becomes the running total and each later one is
        /// unioned into that same object, so the first element is grown and returned. An empty
        /// sequence returns null, which callers must handle.
        /// </summary>
        private static IEnvelope Union(this IEnumerable<IEnvelope> envelopes)
        {
            IEnvelope total = null;
            foreach (IEnvelope envelope in envelopes)
            {
                if (total == null)
                {
                    total = envelope;
                }
                else
                {
                    total.Union(envelope);
                }
            }
            return total;
        }

        /// <summary>
        /// Returns the geometries of the layer that intersect features of the featureLayer
        /// </summary>
        public static List<IGeometry> FilterGeometriesWithoutFeatures(IFeatureLayer featureLayer, bool selectedFeatures, ILayer layer, bool selectedOnly)
        {
            if (layer == null)
            {
                return new List<IGeometry>();
            }
            // Candidate shapes come from the other layer, already projected into the feature
            // layer's spatial reference so the spatial filter compares like with like.
            List<IGeometry> featureGeometries = GetLayerGeometries(layer, selectedOnly, ((IGeoDataset)featureLayer).SpatialReference);
            // A relation filter with the "INTERSECT" description is used. Each candidate is kept
            // only when the feature layer has at least one matching feature, in the selection if
            // selectedFeatures is set.
            var filter = new SpatialFilterClass
            {
                SpatialRel = esriSpatialRelEnum.esriSpatialRelRelation,
                SpatialRelDescription = "INTERSECT"
            };
            // Works on a copy so that removing items does not disturb the list being enumerated.
            List<IGeometry> unique = featureGeometries.ToList();
            foreach (IGeometry geometry in featureGeometries)
            {
                filter.Geometry = geometry;
                if (!featureLayer.GetFeatures(filter, selectedFeatures, true).Any())
                {
                    unique.Remove(geometry);
                }
            }
            return unique;
        }

        /// <summary>
        /// Returns the geometries that intersect features of the featurelayer
        /// </summary>
        public static IEnumerable<IGeometry> YieldUnmatchedGeometries(IFeatureLayer featureLayer, bool selectedFeatures, IReadOnlyList<IGeometry> featureGeometries)
        {
            // As an iterator, this null check and every query run only when the caller enumerates
            // the result, and again on each new enumeration.
            if (featureGeometries == null)
            {
                yield break;
            }
            // One filter object is reused, with its geometry swapped for each candidate before the
            // query.
            var filter = new SpatialFilterClass
            {
                SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects
            };
            foreach (IGeometry geometry in featureGeometries)
            {
                filter.Geometry = geometry;
                if (featureLayer.GetFeatures(filter, selectedFeatures, true).Any())
                {
                    yield return geometry;
                }
            }
        }

        /// <summary>
        /// Excludes from the provided layers the geometry that does not intersect the extent of the featurelayer
        /// </summary>
        public static List<IGeometry> GetIntersectingGeometries(IFeatureLayer featureLayer, bool selectedFeatures, ILayer layer, bool selectedOnly)
        {
            if (layer == null)
            {
                return new List<IGeometry>();
            }
            // The test area is the union of the extents of all (or the selected) features, so a
            // candidate inside a gap between features still counts as intersecting.
            IEnvelope layerEnvelope = featureLayer.GetFeatures(null, selectedFeatures, true).Select(geometry => geometry.Extent).Union();
            List<IGeometry> featureGeometries = GetLayerGeometries(layer, selectedOnly, ((IGeoDataset)featureLayer).SpatialReference);
            List<IGeometry> finalList = featureGeometries.ToList();
            // A candidate is dropped when its two-dimensional intersection with that envelope is
            // empty; geometries that only touch the envelope's boundary produce no area and are
            // removed.
            foreach (IGeometry geometry in featureGeometries.Where(geometry => ((ITopologicalOperator)geometry).Intersect(layerEnvelope, esriGeometryDimension.esriGeometry2Dimension).IsEmpty))
            {
                finalList.Remove(geometry);
            }
            return finalList;
        }

        /// <summary>
        /// Returns the geometries that intersect the envelope
        /// </summary>
        public static IEnumerable<IGeometry> YieldIntersectingGeometries(IEnvelope envelope, IReadOnlyList<IGeometry> geometries, bool selectedOnly)
        {
            if (geometries == null)
            {
                yield break;
            }
            foreach (IGeometry geometry in geometries)
            {
                // The intersection is computed in two dimensions, so only overlaps with area keep
                // a geometry.
                if (!((ITopologicalOperator)geometry).Intersect(envelope, esriGeometryDimension.esriGeometry2Dimension).IsEmpty)
                {
                    yield return geometry;
                }
            }
        }

        public static XtEnvelope GetXtLayerExtent(IXtLayer xtLayer, bool useSelectedFeatures)
        {
            // Layers that are not feature layers reach GetLayerExtent as null, which returns null
            // for them.
            IEnvelope envelope = GetLayerExtent(xtLayer.OriginalObject as IFeatureLayer, useSelectedFeatures);
            return XtAoFactory.Instance.ConstructXtExtent(envelope);
        }

        public static IEnvelope GetLayerExtent(IFeatureLayer featureLayer, bool useSelectedFeatures)
        {
            if (featureLayer == null)
            {
                return null;
            }
            // Without a selection the stored extent of the whole feature class is used and no
            // features are read.
            if (!useSelectedFeatures)
            {
                //Do not use selected features
                return (featureLayer.FeatureClass as IGeoDataset).Extent;
            }
            // With a selection the extent is rebuilt from the selected features whose shapes are
            // neither null nor empty, with no clipping geometries.
            return GetFeaturesExtent(
                featureLayer.GetFeatures(null, useSelectedFeatures, true).Where(x => !x.Shape.IsNullOrEmpty()),
                null);
        }

        /// <summary>
        /// Returns the extent of the provided features. If the features are missing, an empty envelope is returned.
        /// If geometries are provided, the extent is intersected with their envelope.
        /// </summary>
        public static IEnvelope GetFeaturesExtent(IEnumerable<IFeature> features, IEnumerable<IGeometry> geometries)
        {
            if (features == null)
            {
                // A null sequence and an empty one (next check) both give an empty envelope
                // instead of null, so callers always receive an envelope.
                return GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryEnvelope) as IEnvelope;
            }
            // The union helper grows the first feature's extent in place and returns it as the
            // result.
            IEnvelope retval = features.Select(geometry => geometry.Extent).Union();
            if (retval == null)
            {
                return GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryEnvelope) as IEnvelope;
            }
            // The clipping envelope is built the same way: the first geometry's envelope grows
            // with each later one.
            IEnvelope geometriesEnvelope = null;
            if (geometries != null)
            {
                foreach (IGeometry geometry in geometries)
                {
                    if (geometriesEnvelope == null)
                    {
                        geometriesEnvelope = geometry.Envelope;
                    }
                    else
                    {
                        geometriesEnvelope.Union(geometry.Envelope);
                    }
                }
            }
            if (geometriesEnvelope != null)
            {
                // The clipping envelope is projected into the result's spatial reference before
                // the in-place intersect, so both are in the same coordinates. If no clipping
                // geometries are supplied, the unclipped union is returned.
                geometriesEnvelope.Project(retval.SpatialReference);
                retval.Intersect(geometriesEnvelope);
            }
            return retval;
        }

        /// <summary>
        /// Returns a copy of the provided envelope intersected with the envelope of all the provided geometries.
        /// </summary>
        public static IEnvelope IntersectEnvelopeWithGeometries(IEnvelope envelope, IEnumerable<IGeometry> geometries)
        {
            if (envelope == null)
            {
                return GeometryUtils.CreateEmptyGeometry(esriGeometryType.esriGeometryEnvelope) as IEnvelope;
            }
            // The result is a clone, so intersecting it below leaves the caller's envelope
            // unchanged.
            IEnvelope retval = envelope.Clone();
            IEnvelope geometriesEnvelope = null;
            if (geometries != null)
            {
                foreach (IGeometry geometry in geometries)
                {
                    if (geometriesEnvelope == null)
                    {
                        geometriesEnvelope = geometry.Envelope;
                    }
                    else
                    {
                        geometriesEnvelope.Union(geometry.Envelope);
                    }
                }
            }
            if (geometriesEnvelope != null)
            {
                // Projection into the input envelope's spatial reference comes before
                // intersecting, as in GetFeaturesExtent.
                geometriesEnvelope.Project(retval.SpatialReference);
                retval.Intersect(geometriesEnvelope);
            }
            return retval;
        }

        /// <summary>
        /// Rounds half up by adding 0.5 and taking the floor. For example, 10 / 4 = 2.5 becomes 3,
        /// and 9 / 4 = 2.25 becomes 2. A zero or negative divisor gives 0 instead of dividing.
        /// </summary>
        public static int RoundDivide(double value, double divisor)
        {
            if (divisor <= 0d)
            {
                return 0;
            }
            return (int)Math.Floor(value / divisor + 0.5);
        }

        /// <summary>
        /// Computes the number of columns and rows of a raster for the given size and cell size,
        /// scaled down proportionally so that neither exceeds the maximum dimension
        /// </summary>
        public static bool FitDimensions(double width, double height, double cellSize, int maxDimension, out int columns, out int rows)
        {
            // Counts are first rounded from size / cell size; a zero or negative cell size makes
            // both 0 here.
            columns = RoundDivide(width, cellSize);
            rows = RoundDivide(height, cellSize);

            // When either count is over the limit, the larger side is set to the limit and the
            // other is scaled from the width/height ratio. For example, width 5000, height 2000,
            // cell 1, limit 1000 gives 5000 x 2000, then columns = 1000 and rows = (int)(1000 *
            // 2000 / 5000 + 0.5) = 400.
            if (rows > maxDimension || columns > maxDimension)
            {
                // Ties go to the else branch, which pins rows to the limit.
                if (rows < columns)
                {
                    columns = maxDimension;
                    rows = (int)(columns * height / width + 0.5);
                }
                else
                {
                    rows = maxDimension;
                    columns = (int)(rows * width / height + 0.5);
                }
            }
            // Counts are clamped to at least one so a degenerate size still yields a 1 x 1 grid;
            // the method returns true on every path.
            if (columns < 1) columns = 1;
            if (rows < 1) rows = 1;
            return true;
        }

        /// <summary>
        /// Returns the simplified geometries of the features or graphic elements of the layer in the output spatial reference
        /// </summary>
        /// <returns>Returns the geometries of the layer as a list</returns>
        public static List<IGeometry> GetLayerGeometries(ILayer layer, bool selectedOnly, ISpatialReference outputSpatialReference)
        {
            if (layer == null)
            {
                return null;
            }
            // Invalid layers give null rather than an empty list, so callers see null for both a
            // missing and an invalid layer.
            if (!LayerChecker.IsLayerValid(layer, true))
            {
                return null;
            }
            var retval = new List<IGeometry>();
            if (layer is IFeatureLayer featureLayer && featureLayer.FeatureClass != null)
            {
                // Feature shapes are copied before simplifying so the stored features are not
                // altered, and null or empty results are dropped.
                retval = featureLayer.GetFeatures(null, selectedOnly, true)
                    .Select(x => x.ShapeCopy.Simplify())
                    .Where(x => !x.IsNullOrEmpty())
                    .ToList();
            }
            // A layer that is also a graphics container has its result replaced by the supported,
            // non-empty element geometries, cloned and simplified. Grouped elements are enumerated
            // through EnumerateGroups.
            if (layer is IGraphicsContainer graphicsLayer)
            {
                retval = (selectedOnly
                        ? graphicsLayer.GetSelectedElements().EnumerateGroups()
                        : graphicsLayer.GetElements().EnumerateGroups())
                    .Where(element => IsSupportedElement(element) && !element.Geometry.IsNullOrEmpty())
                    .Select(element => element.Geometry.Clone().Simplify()).ToList();
            }
            if (retval.Count <= 0)
            {
                return retval;
            }
            // Only the first geometry's spatial reference is checked, and the same treatment is
            // applied to every geometry in the list.
            ISpatialReference geomSpatialReference = retval[0].SpatialReference;
            if (!outputSpatialReference.IsEqual(geomSpatialReference))
            {
                // Geometries with a known spatial reference are projected and then snapped to the
                // output reference's grid. Geometries with a null or unknown one are simply
                // stamped with the output reference, with no coordinate change.
                if (!geomSpatialReference.IsNullOrUnknown())
                {
                    retval.ForEach(shape => shape.Project(outputSpatialReference));
                    retval.ForEach(shape => shape.SnapToSpatialReference());
                }
                else
                {
                    retval.ForEach(shape => (shape.SpatialReference = outputSpatialReference));
                }
            }
            return retval;
        }

        /// <summary>
        /// Aggregates all the provided geometries into one individual geometry
        /// </summary>
        /// <param name="geometries">The geometries to be combined into one</param>
        /// <returns>The combined geometry</returns>
        public static IGeometry Combine(this IEnumerable<IGeometry> geometries)
        {
            if (geometries == null)
            {
                return null;
            }
            IGeometry retval = null;
            foreach (IGeometry geometry in geometries)
            {
                if (retval == null)
                {
                    // The first geometry is cloned so the caller's object is not changed. Each
                    // later one is unioned into a new result, and an empty sequence yields null.
                    retval = geometry.Clone();
                }
                else
                {
                    retval = ((ITopologicalOperator)retval).Union(geometry);
                }
            }
            return retval;
        }

        /// <summary>
        /// Returns the combined geometry of the layer in the provided spatial reference
        /// </summary>
        public static IGeometry GetLayerGeometry(ILayer layer, bool selectedOnly, ISpatialReference outputSpatialReference)
        {
            // Returns null when the layer is null, invalid or has no usable geometries, because
            // Combine turns both null and empty input into null.
            return GetLayerGeometries(layer, selectedOnly, outputSpatialReference).Combine();
        }

        /// <summary>
        /// Returns a valid dataset name for the workspace
        /// </summary>
        public static string GetValidTableName(IWorkspace workspace, string saveContainerName)
        {
            var layerName = string.Empty;
            var workspaceName = string.Empty;
            // For raster workspaces a name accepted by the file-name check is returned as is.
            // Otherwise the method falls through to the table-name validation below.
            if (workspace.IsRasterWorkspace())
            {
                if (FileSystemNameChecker.ValidateFileName(workspace.PathName, saveContainerName, out string fileName))
                {
                    return fileName;
                }
            }
            if (workspace.IsSdeWorkspace())
            {
                if (workspace is IDatabaseConnectionInfo info)
                {
                    // For enterprise geodatabases, leading database and user qualifiers are
                    // stripped one after the other; the +1 also drops the separator that follows
                    // each. For example, "gisdb.editor.parcels" with database "gisdb" and user
                    // "editor" becomes "editor.parcels", then "parcels".
                    if (saveContainerName.StartsWith(info.ConnectedDatabase, StringComparison.InvariantCultureIgnoreCase))
                    {
                        workspaceName = info.ConnectedDatabase;
                        // An empty connected database matches StartsWith trivially, so this guard
                        // prevents stripping a single character in that case.
                        if (!string.IsNullOrEmpty(workspaceName))
                        {
                            saveContainerName = saveContainerName.Substring(workspaceName.Length + 1);
                        }
                    }
                    if (saveContainerName.StartsWith(info.ConnectedUser, StringComparison.InvariantCultureIgnoreCase))
                    {
                        layerName = info.ConnectedUser;
                        if (!string.IsNullOrEmpty(layerName))
                        {
                            saveContainerName = saveContainerName.Substring(layerName.Length + 1);
                        }
                    }
                    // Removes any trailing extension-like suffix left after the qualifiers are
                    // stripped.
                    saveContainerName = Path.GetFileNameWithoutExtension(saveContainerName);
                }
            }

            // The workspace's field checker produces the final name, adjusted to that workspace's
            // naming rules.
            IFieldChecker fieldChecker = new FieldCheckerClass
            {
                ValidateWorkspace = workspace
            };
            fieldChecker.ValidateTableName(saveContainerName, out string dataSetName);
            return dataSetName;
        }

        /// <summary>
        /// Returns an operation that removes the raster layers of all maps showing the dataset, or null if there are none
        /// </summary>
        public static IRemoveLayersOperation BuildRemoveLayersOperation(IMxDocument mxDoc, IDataset dataset)
        {
            // Scans every map of the document, both raster layers found directly and raster layers
            // that are immediate children of group layers. Each match is recorded with its map and
            // its parent group, or null when it has no group.
            UID rasterUid = UIDs.RasterLayer;
            UID groupUid = UIDs.GroupLayer;
            IMaps maps = mxDoc.Maps;
            var mapCount = maps.Count;
            // Created only on the first match, so null is returned when no layer shows the
            // dataset.
            IRemoveLayersOperation operation = null;
            for (var m = 0; m < mapCount; m++)
            {
                IMap map = maps[m];

                foreach (IRasterLayer rasterLayer in
                    map.GetLayers(rasterUid).Cast<IRasterLayer>())
                {
                    if (!IsSameRasterDataset(rasterLayer, dataset))
                    {
                        continue;
                    }
                    if (operation == null)
                    {
                        operation = new RemoveLayersOperationClass();
                    }
                    operation.AddLayerInfo(rasterLayer, map, null);
                }

                foreach (IGroupLayer groupLayer in
                    map.GetLayers(groupUid, true).Cast<IGroupLayer>())
                {
                    // Only direct children of each group are checked here; nested groups are
                    // reached because GetLayers is asked for group layers recursively.
                    var rasterCollection = groupLayer as ICompositeLayer;
                    var rasterCount = rasterCollection.Count;
                    for (var j = 0; j < rasterCount; j++)
                    {
                        var rasterLayer = rasterCollection.get_Layer(j) as IRasterLayer;
                        if (rasterLayer == null)
                        {
                            continue;
                        }
                        if (!IsSameRasterDataset(rasterLayer, dataset))
                        {
                            continue;
                        }
                        if (operation == null)
                        {
                            operation = new RemoveLayersOperationClass();
                        }
                        operation.AddLayerInfo(rasterLayer, map, groupLayer);
                    }
                }
            }
            return operation;
        }

        /// <summary>
        /// Helper function to determine whether a raster layer is valid file layer and has the same workspace and name as dataset
        /// </summary>
        public static bool IsSameRasterDataset(IRasterLayer layer, IDataset dataset)
        {
            if (layer == null)
            {
                return false;
            }
            // Invalid layers are rejected before their data source is opened.
            if (!LayerChecker.IsLayerValid(layer, true))
            {
                return false;
            }
            // Opening the layer's data source name gives its dataset. Layers whose source is not a
            // raster dataset do not match.
            if (!(((IDataLayer)layer).DataSourceName.Open() is IRasterDataset dset))
            {
                return false;
            }
            var photolayerDataset = dset as IDataset;
            // A match needs the same workspace, the same dataset type and the same name; the name
            // comparison ignores case.
            if (!WorkspaceExtensions.Equals(dataset.Workspace, photolayerDataset.Workspace))
            {
                return false;
            }
            if (photolayerDataset.Type != dataset.Type)
            {
                return false;
            }
            if (!string.Equals(photolayerDataset.Name, dataset.Name, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            return true;
        }

        public static IList<IWorkspaceFactory> WorkspaceFactories 
        {
            get
            {
                // A new read-only list is built on every access. In a 64-bit process the personal
                // geodatabase factory is left out. The order matters to OpenWorkspace, which takes
                // the first factory that succeeds.
                if (Environment.Is64BitProcess)
                {
                    return Array.AsReadOnly(
                        new[]
                        {
                            WorkspaceExtensions.GetRasterWorkspaceFactory(),
                            WorkspaceExtensions.GetInMemoryWorkspaceFactory(),
                            WorkspaceExtensions.GetFileGdbWorkspaceFactory(),
                            WorkspaceExtensions.GetSdeWorkspaceFactory(),
                        });
                }
                return Array.AsReadOnly(
                    new[]
                    {
                        WorkspaceExtensions.GetRasterWorkspaceFactory(),
                        WorkspaceExtensions.GetInMemoryWorkspaceFactory(),
                        WorkspaceExtensions.GetFileGdbWorkspaceFactory(),
                        WorkspaceExtensions.GetPersonalGdbWorkspaceFactory(),
                        WorkspaceExtensions.GetSdeWorkspaceFactory(),
                    });
            }
        }

        public static bool IsValidOutputPath(string workspacePath, string name)
        {
            // The name must start with a letter, digit or dot, and may continue with those plus
            // the listed punctuation and whitespace. For example, "out.tif" passes and "_out"
            // fails on its first character.
            var nameIsValid =
                System.Text.RegularExpressions.Regex.IsMatch(name, @"^[a-zA-Z0-9\.][a-zA-Z0-9\.\\_\-:!§$%&()=\+,;@'\[\]\{\}\#\^\°\~\*\s]*$");
            // The combined workspace path and name may be at most 128 characters.
            var lengthIsOk = !(Path.Combine(workspacePath, name).Length > 128);
            return (nameIsValid && lengthIsOk);
        }

        /// <summary>
        /// Try open the specified workspace.
        /// </summary>
        /// <param name="location">Workspace to open.</param>
        /// <returns>Opened workspace, <see langword="null"/> if the workspace could not be opened.</returns>
        public static IWorkspace OpenWorkspace(string location)
        {
            try
            {
                // The location is first resolved to a name object. A feature dataset name is
                // replaced by the name of the workspace that holds it.
                IName name = GpUtilities.GetNameObjectFromLocation(location);

                IWorkspaceName wsName = name as IWorkspaceName;
                if (wsName == null && name is IFeatureDatasetName)
                {
                    wsName = ((IDatasetName)name).WorkspaceName;
                }
                if (wsName != null)
                {
                    // The workspace is opened through its name only when its factory class matches
                    // one of the listed factories.
                    UID wsFactoryID = wsName.WorkspaceFactory.GetClassID();
                    foreach (IWorkspaceFactory wsFactory in WorkspaceFactories)
                    {
                        if (wsFactoryID.Compare(wsFactory.GetClassID()))
                        {
                            return ((IName)wsName).Open() as IWorkspace;
                        }
                    }
                }
                // For a plain file name, each listed factory tries to open the location in order;
                // a failure moves on to the next factory, and the first success is returned.
                if (name is IFileName)
                {
                    foreach (IWorkspaceFactory wsFactory in WorkspaceFactories)
                    {
                        try
                        {
                            return wsFactory.OpenFromFile(location, 0);
                        }
                        catch (Exception)
                        {
                            // Try the next one.
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Return null.
            }
            // Reached when nothing matched or any step threw, so callers get null instead of an
            // exception.
            return null;
        }
    }
}
