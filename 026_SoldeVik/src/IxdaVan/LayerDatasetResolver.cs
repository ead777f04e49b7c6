/*
 * Turns an ArcGIS geoprocessing value, catalog object, name or layer into a flat collection of
 * RenamingDataset entries. Each entry point follows the same path: it unwraps its input to layers,
 * workspaces or datasets, and the GetDataset overloads then find the dataset behind each data
 * layer. Group layers are opened only one level deep. Datasets that are themselves workspaces are
 * dropped on every path except the single-data-layer branch of DatasetsFromLayer. No state is
 * shared, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.Utils.AL;
using static SoldeVik.IxdaVan.Core.Utilities.XtGpUtilities;
using BriteTra.Executors;

namespace IxdaVan
{
    internal class LayerDatasetResolver
    {
        /// <summary>
        /// A value that is not an IDataElement reaches GetGxObject as null; when no catalog object
        /// comes back, the result is empty.
        /// </summary>
        public static IEnumerable<RenamingDataset> DatasetsFromGpValue(IGPValue value)
        {
            IGxObject gxObject = GpUtilities.GetGxObject(value as IDataElement) as IGxObject;
            if (gxObject != null)
            {
                return DatasetsFromGxObject(gxObject);
            }

            return Enumerable.Empty<RenamingDataset>();
        }

        internal static IEnumerable<RenamingDataset> DatasetsFromGxObject(IGxObject gxObject)
        {
            if (gxObject == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 58218));
            }

            // A data layer that does not resolve to a dataset, or resolves to a workspace, does
            // not return here; it falls through to the group-layer check and then to the
            // IGxDataset check.
            if (gxObject is IGxLayer igxLayer)
            {
                if (igxLayer.Layer is IDataLayer dataLayer)
                {
                    IDataset ds = GetDataset(dataLayer);
                    if (ds != null && !(ds is IWorkspace))
                    {
                        return Enumerable.Repeat(
                            new RenamingDataset(ds, dataLayer,
                                true), 1);
                    }
                }

                // Only direct children are inspected. A child that is not a data layer reaches
                // GetDataset as null, gets null back, and is skipped. The list is returned even
                // when empty, so the IGxDataset check below is never reached for a group layer.
                if (igxLayer.Layer is ICompositeLayer compositeLayer)
                {
                    IDataset ds = null;
                    var rds = new List<RenamingDataset>();
                    for (int i = 0; i < compositeLayer.Count; i++)
                    {
                        IDataLayer dl = compositeLayer.Layer[i] as IDataLayer;
                        ds = GetDataset(dl);
                        if (ds != null && !(ds is IWorkspace))
                        {
                            rds.Add(new RenamingDataset(ds, dl, true));
                        }
                    }

                    return rds;
                }
            }

            if (gxObject is IGxDataset gxDataSet && gxDataSet.Dataset != null
                && !(gxDataSet.Dataset is IWorkspace))
            {
                // Editable catalog objects are wrapped in a DatasetRenamer, which is stored as a
                // RenamingDataset; other catalog datasets get a plain entry.
                if (gxObject is IGxObjectEdit igxedit)
                    return Enumerable.Repeat<RenamingDataset>(new DatasetRenamer(igxedit, gxDataSet.Dataset), 1);

                return Enumerable.Repeat(new RenamingDataset(gxDataSet.Dataset), 1);
            }

            return Enumerable.Empty<RenamingDataset>();
        }

        internal static IEnumerable<RenamingDataset> DatasetsFromName(IName name)
        {
            // A name whose path is an existing file is read as a layer file, and every layer in it
            // is flattened through DatasetsFromLayer. Any other name, including a file name whose
            // path does not exist, is opened below instead.
            if (name is IFileName fileName)
            {
                if (System.IO.File.Exists(fileName.Path))
                {
                    //  Open layer file...
                    IEnumLayer enumLayer = new LayerFactoryHelperClass().CreateLayersFromName(name);
                    var rds = new List<RenamingDataset>();
                    if (enumLayer != null)
                    {
                        foreach (ILayer layer in enumLayer.AsEnumerable())
                        {
                            rds.AddRange(DatasetsFromLayer(layer));
                        }
                    }
                    return rds;
                }
            }

            // Opening the name may yield a workspace, a layer or a dataset, and DatasetsFromObject
            // picks the matching handler.
            object o = name.Open();
            if (o != null)
            {
                return DatasetsFromObject(o);
            }

            return new List<RenamingDataset>();
        }

        internal static IEnumerable<RenamingDataset> DatasetsFromLayer(ILayer layer)
        {
            // Applies the same one-level child filter as the layer-file branch of
            // DatasetsFromGxObject.
            if (layer is ICompositeLayer compositeLayer)
            {
                IDataset ds = null;
                var rds = new List<RenamingDataset>();
                for (int i = 0; i < compositeLayer.Count; i++)
                {
                    if (compositeLayer.Layer[i] is IDataLayer dl)
                    {
                        ds = GetDataset(dl);
                        if (ds != null && !(ds is IWorkspace))
                        {
                            rds.Add(new RenamingDataset(ds, dl, true));
                        }
                    }
                }

                return rds;
            }

            // A single data layer is wrapped with whatever GetDataset returns, without the null
            // and workspace test used on the other paths.
            if (layer is IDataLayer dataLayer)
            {
                return Enumerable.Repeat(
                    new RenamingDataset(GetDataset(dataLayer),
                        dataLayer, true), 1);
            }

            return Enumerable.Empty<RenamingDataset>();
        }

        /// <summary>
        /// Returns null for both a null dataset and a workspace, so callers get no entry object in
        /// either case.
        /// </summary>
        private static RenamingDataset ToRenamingDataset(IDataset dataset)
        {
            if (dataset != null)
            {
                if (dataset is IWorkspace)
                {
                    return null;
                }

                return new RenamingDataset(dataset);
            }

            return null;
        }

        private static IEnumerable<RenamingDataset> DatasetsFromObject(object source)
        {
            // Workspaces are tested before plain datasets, because the other paths treat an
            // IDataset that is also an IWorkspace as something to exclude.
            if (source is IWorkspace workspace)
            {
                return DatasetsFromWorkspace(workspace);
            }

            if (source is ILayer layer)
            {
                return DatasetsFromLayer(layer);
            }

            if (source is IDataset dataset)
            {
                return new List<RenamingDataset>() { ToRenamingDataset(dataset) };
            }

            return new List<RenamingDataset>();
        }

        private static IEnumerable<RenamingDataset> DatasetsFromWorkspace(IWorkspace workspace)
        {
            if (workspace == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 60298));
            }

            // Takes datasets of every type in the workspace and builds the list at once, so the
            // workspace enumeration is finished before the method returns.
            return new List<RenamingDataset>(workspace.Datasets[esriDatasetType.esriDTAny].AsEnumerable().Select(ds => new RenamingDataset(ds)));
        }


        /// <summary>
        /// The feature class is preferred; the layer itself is used only when its feature class is
        /// not an IDataset.
        /// </summary>
        private static IDataset GetDataset(IFeatureLayer featureLayer)
        {
            if (featureLayer.FeatureClass is IDataset ds)
            {
                return ds;
            }

            return featureLayer as IDataset;
        }

        /// <summary>
        /// The raster dataset is reached by opening the layer's data source name rather than
        /// through a property of the layer.
        /// </summary>
        private static IDataset GetDataset(IRasterLayer rasterLayer)
        {
            return
                ((IDataLayer)rasterLayer).DataSourceName.Open() as IDataset;
        }

        /// <summary>
        /// Feature layers are checked first, then raster layers, then standalone tables, and the
        /// layer itself is the last resort; a null input comes back as null.
        /// </summary>
        private static IDataset GetDataset(IDataLayer dataLayer)
        {
            if (dataLayer is IFeatureLayer featureLayer)
            {
                return GetDataset(featureLayer);
            }

            if (dataLayer is IRasterLayer rasterLayer)
            {
                return GetDataset(rasterLayer);
            }

            if (dataLayer is IStandaloneTable table)
            {
                return table.Table as IDataset;
            }

            return dataLayer as IDataset;
        }
    }
}
