/*
 * Copies a layer's raster catalog into the target geodatabase or SDE workspace and returns a
 * feature layer that points at the copy. ResolveOutputTarget builds a new name from the source
 * name and the source workspace name, and removes any existing catalog with that name. It converts
 * the source dataset into the new catalog, then may clip it to the boundary and reproject it. The
 * returned layer is a serialized and deserialized copy of the source layer whose feature class is
 * swapped for the new catalog. It returns null when the target is neither a geodatabase nor an SDE
 * workspace, or when the source data cannot be opened.
 */
using System;
using System.Text;
using System.IO;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.Utils.AL;
using BriteTra.ExtractMap;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;

namespace IxdaVan
{
    internal class LayerExtractor : LayerExtractBase
    {

        public LayerExtractor(ILayer layer, ExtractMapModel settings, IApplication app, IWorkspace workspace, ITrackCancel cancel)
            : base(layer, settings, app, workspace, cancel) { }


        public override ILayer ResolveOutputTarget(out string oldName, out IWorkspace workspace)
        {
            IClassSchemaEdit classSchemaEdit;

            IDataset dataset = sourceLayer as IDataset;
            string origname = dataset.BrowseName;
            IDatasetName inputDatasetName = ArcGisExtensions.FindDatasetName(dataset.Workspace, origname, esriDatasetType.esriDTAny);

            string newName = origname;
            // oldName gets the source browse name and keeps it, even though the copy is written
            // under a changed name.
            oldName = newName;
            workspace = Workspace;

            if (!workspace.IsGdbWorkspace() && !workspace.IsSdeWorkspace()) return null;

            IName sourceName = ((IDataLayer2)sourceLayer).DataSourceName;

            IDataset originalDataset = (sourceName == null ? null : sourceName.Open()) as IDataset;
            if (originalDataset == null) return null;

            // Example: browse name "Tiles" in workspace "Roads.gdb" gives "Tiles_In_Roads", which
            // the next line then corrects against the target workspace.
            string inputGdbName = System.IO.Path.GetFileNameWithoutExtension(((IDataset)originalDataset.Workspace).Name);
            newName = string.Format(@"{0}_In_{1}", newName, inputGdbName);
            newName = DatasetUtils.CorrectDatasetName(Workspace, newName, true);
            // Removes any earlier catalog with this name before conversion, using the raster
            // workspace call where the target supports it and the helper otherwise.
            if (Workspace is IRasterWorkspaceEx)
            {
                ((IRasterWorkspaceEx)Workspace).DeleteRasterCatalog(newName);
            }
            else
            {
                RasterCatalogHelpers.DeleteDataset(newName, workspace, esriDatasetType.esriDTRasterCatalog);
            }

            GPUtilitiesClass gpUtilities = new GPUtilitiesClass();
            string gdbrasterName = Workspace.PathName + System.IO.Path.DirectorySeparatorChar + newName;

            IName outputname = gpUtilities.CreateRasterCatalogName(gdbrasterName);

            SimpleDataConverterClass converter = new SimpleDataConverterClass();
            converter.InputDatasetName = inputDatasetName;
            converter.OutputDatasetName = outputname as IDatasetName;
            converter.Convert();

            IRasterCatalog outputCatalog;
            outputCatalog = outputname.Open() as IRasterCatalog;
            IFeatureClass outputClass;
            outputClass = outputCatalog as IFeatureClass;

            classSchemaEdit = outputClass as IClassSchemaEdit;
            // Copies the source feature class alias, and is skipped when the output does not
            // support schema edits.
            if (classSchemaEdit != null) classSchemaEdit.AlterAliasName((sourceLayer as IFeatureLayer).FeatureClass.AliasName);

            if (Model.ExtractionArea != ExtractionAreaType.City)
            {
                // The boundary is projected into the source layer's spatial reference before
                // clipping; City extraction skips clipping.
                IGeometry boundary = GeometryUtils.CloneAndProject<IGeometry>(Model.BoundaryGeometry, ((IGeoDataset)sourceLayer).SpatialReference);
                RasterCatalogHelpers.ClipRasterCatalogFeatures(outputCatalog, boundary);
            }

            if (Model.IsProjectOutputData)
            {
                RasterCatalogHelpers.ReprojectRasterCatalog(outputCatalog, Model.OutputSpatialReference);
            }


            IFeatureLayer newLayer2;
            // The round trip yields a separate layer with the source's settings, so its feature
            // class is replaced without reassigning the source layer's own.
            newLayer2 = SqlOperatorLookup.DeserializeFeatureLayer(SqlOperatorLookup.SerializeFeatureLayer(sourceLayer as IFeatureLayer));
            newLayer2.FeatureClass = outputClass;
            newLayer2.Name = sourceLayer.Name;
            return newLayer2;
        }

    }
}
