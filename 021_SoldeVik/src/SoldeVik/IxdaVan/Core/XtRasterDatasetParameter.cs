/*
 * Wraps a raster dataset geoprocessing parameter as a data source that views can browse, describe
 * and check. Behaviour splits on Direction. Input parameters report the real dataset, its details
 * and its type. Output parameters report only the dataset name, accept any data source, and get a
 * raster schema at construction. Members about selected objects return fixed values, because the
 * shown code never offers raster selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    public class XtRasterDatasetParameter : XtBaseParameter<SoldeVikGPRasterDatasetParameter>, IXtDataSourceParameter
    {
        private bool _useSelectedObjects;

        public XtRasterDatasetParameter(
            string toolName,
            string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            // Only output parameters get a schema. Input parameters keep the schema they were
            // created with.
            if (paramDirection == XtParameterDirection.Output)
            {
                ((IGPParameterEdit3) GpParameter.GpParameter).Schema = new GPRasterSchemaClass()
                {
                    CloneDependency = true
                };
            }
        }

        #region IXtDataSourceParameter Members

        public string DataSourcePath
        {
            // The path is simply the parameter's text value. The setter also raises the
            // DataSourcePath notification so bound path fields refresh.
            get { return ValueAsText; }
            set
            {
                ValueAsText = value;
                OnPropertyChanged(ParameterPropertyNames.DataSource.DataSourcePath);
            }
        }

        public bool HasSelectedObjects
        {
            get { return false; }
        }

        public bool UseSelectedObjects
        {
            get { return _useSelectedObjects; }
            // The flag is only stored here; the selection members in this class do not read it.
            set { _useSelectedObjects = value; }
        }

        public int SelectedObjectsCount
        {
            get { return 0; }
        }

        public int TotalObjectsCount
        {
            get { return 0; }
        }

        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                // A direction that is neither Input nor Output yields an empty dictionary.
                var gpDatasetInfo = new Dictionary<string, string>();
                switch (Direction)
                {
                    case XtParameterDirection.Input:
                        IRasterDataset rasterDataset = GpParameter.RasterDataset;
                        if (rasterDataset != null)
                        {
                            foreach (Tuple<string, string> item in new DatasetInfoHelper((IDataset) rasterDataset).Info)
                            {
                                // Add throws if the helper returns the same property name twice.
                                gpDatasetInfo.Add(item.Item1, item.Item2);
                            }
                        }
                        break;
                    case XtParameterDirection.Output:
                        // An output dataset may not exist yet, so only its name is reported.
                        gpDatasetInfo.Add(DatasetInfoHelper.NamePropertyName, GpParameter.DatasetName);
                        break;
                }

                return gpDatasetInfo;
            }
        }

        public string DatasetName
        {
            get { return GpParameter.DatasetName; }
        }

        public IEnumerable Filters
        {
            get { return this.GetGxObjectFilters(Direction); }
        }

        public Object AoRef
        {
            // Output gives null because there is no existing object to hand back.
            get { return Direction == XtParameterDirection.Output ? null : RasterDataset; }
        }

        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                var result = new XtDataSourceDescriptor();

                switch (Direction)
                {
                    case XtParameterDirection.Output:
                        result.Type = XtDatasetType.RasterDataset;
                        break;

                    case XtParameterDirection.Input:
                        // Input type comes from the actual dataset, which may be a raster band
                        // rather than a whole dataset.
                        result.Type = DatasetInfoHelper.GetDatasetType(GpParameter.RasterDataset);
                        break;
                }

                return result;
            }
        }

        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter == null) return false;
            // Any source suits an output, since it only names a dataset to create.
            if (Direction == XtParameterDirection.Output) return true;

            var rasterDatasetTypes = new[] { XtDatasetType.RasterDataset, XtDatasetType.RasterBand };
            // The types are tested as bit flags. The check passes if the descriptor shares any bit
            // with RasterDataset or RasterBand, so a combined flag value also matches.
            return rasterDatasetTypes.Any(x => (x & dataSourceDescriptor.Type) != 0);
        }

        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return false;
        }

        public bool DataSourceExists
        {
            get
            {
                var gpParam = GpParameter.GpParameter;
                // Existence is checked on the underlying parameter's current value, not on the
                // path text.
                return XtGpUtilities.DatasetExist(((IGPParameter3)gpParam).Value);
            }
        }
        
        #endregion

        #region static accessors
        
        public static string GetBandName(IGPValue gpValue)
        {
            // Takes the last path segment of the value text; for example, "C:\data\dem.tif\Band_1"
            // gives "Band_1".
            return Path.GetFileName(gpValue.GetAsText());
        }

        #endregion

        #region public properties
        
        public IRasterDataset RasterDataset
        {
            get { return GpParameter.RasterDataset; }
        }

        public IRasterLayer RasterLayer
        {
            get { return GpParameter.RasterLayer; }
        }

        public IXtWorkspace Workspace
        {
            get
            {
                IWorkspace workspace = GpParameter.Workspace;
                // A missing workspace stays null rather than being wrapped.
                return workspace == null ? null : XtAoFactory.Instance.ConstructXtWorkspace(workspace);
            }
        }

        #endregion
    }
}
