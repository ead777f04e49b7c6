namespace SoldeVik.IxdaVan.Core
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
 
    using ESRI.ArcGIS.CatalogUI;
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.DataSourcesFile;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geoprocessing;

    using SoldeVik.IxdaVan.Core.Geoprocessing;
    using SoldeVik.IxdaVan.Core.Enums;
    using SoldeVik.IxdaVan.Core.Utilities;

    /// <summary>
    /// A dataset geoprocessing parameter.
    /// </summary>
    public sealed class XtDatasetParameter : XtBaseParameter<SoldeVikGPDatasetParameter>, IXtDataSourceParameter
    {
        /// <summary>
        /// A value indicating whether this parameter uses selected objects.
        /// </summary>
        private bool useSelectedObjects;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="XtDatasetParameter"/> class.
        /// </summary>
        /// <param name="toolName">The name of the tool.</param>
        /// <param name="paramName">The name of the parameter.</param>
        /// <param name="paramType">The type of the parameter.</param>
        /// <param name="paramDirection">The direction of the parameter (input/output).</param>
        public XtDatasetParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required, XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            UseSelectedObjects = true;
        }

        /// <summary>
        /// Gets the underlying IGPParameter3 object.
        /// </summary>
        public IGPParameter3 GpParameter3
        {
            get
            {
                var param3 = GpParameter.GpParameter as IGPParameter3;
                return param3;
            }
        }

        /// <summary>
        /// Gets a reference to the underlying COM object.
        /// </summary>
        public object AoRef
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets this parameter's data source path.
        /// </summary>
        public string DataSourcePath
        {
            get
            {
                return ValueAsText;
            }

            set
            {
                ValueAsText = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this parameter has selected object(s).
        /// </summary>
        public bool HasSelectedObjects
        {
            get { return SelectedObjectsCount > 0; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this parameter uses selected objects.
        /// </summary>
        public bool UseSelectedObjects
        {
            get
            {
                return this.useSelectedObjects;
            }

            set
            {
                this.useSelectedObjects = value;
            }
        }

        /// <summary>
        /// Gets the number of selected objects assigned to this parameter.
        /// </summary>
        public int SelectedObjectsCount
        {
            get
            {
                var displayTable = GpParameter.Table as IDisplayTable;
                if (displayTable == null)
                {
                    return 0;
                }

                return displayTable.DisplaySelectionSet.Count;
            }
        }

        /// <summary>
        /// Gets the total number of objects assigned to this parameter.
        /// </summary>
        public int TotalObjectsCount
        {
            get
            {
                var table = GpParameter.Table;
                var displayTable = GpParameter.Table as IDisplayTable;

                if (displayTable != null)
                {
                    table = displayTable.DisplayTable;
                }

                if (table == null)
                {
                    return 0;
                }

                return table.RowCount(new QueryFilterClass());
            }
        }

        /// <summary>
        /// Gets the data source information dictionary.
        /// </summary>
        public IDictionary<string, string> DatasetInfo
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the name of the dataset referenced by this parameter.
        /// </summary>
        public string DatasetName
        {
            get
            {
                if (GpParameter.DatasetName != null)
                {
                    return GpParameter.DatasetName.Name;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the current list of dataset filters applied to the dataset parameter.
        /// </summary>
        public IEnumerable Filters
        {
            get
            {
                return global::IxdaVan.ParameterFilterExtensions.GetGxObjectFilters((IXtParameter)this, Direction);
            }
        }

        /// <summary>
        /// Gets the dataset type supported by this parameter.
        /// </summary>
        public XtDataSourceDescriptor DataSourceType
        {
            get
            {
                if (GpParameter == null)
                {
                    return null;
                }

                var descr = new XtDataSourceDescriptor();

                if (Direction == XtParameterDirection.Input)
                {
                    var obj = GpParameter.Table;
                    descr.Type = DatasetInfoHelper.GetDatasetType(obj);

                    var featClass = obj as IFeatureClass;
                    if (featClass != null)
                    {
                        descr.Subtypes.Add(DataSourceSubtype.FeatureType, (int)featClass.FeatureType);
                        descr.Subtypes.Add(DataSourceSubtype.GeometryType, (int)featClass.ShapeType);
                    }

                    return descr;
                }
                else
                {
                    var gpSchema = GpParameter3.Schema;

                    var tableSchema = gpSchema as IGPTableSchema;
                    var featSchema = gpSchema as IGPFeatureSchema;
                    var rasterSchema = gpSchema as IGPRasterSchema;

                    if (tableSchema != null)
                    {
                        descr.Type = XtDatasetType.Table;
                    }
                    else if (featSchema != null)
                    {
                        descr.Type = XtDatasetType.FeatureClass;
                        descr.Subtypes.Add(DataSourceSubtype.FeatureType, (int)featSchema.FeatureType);
                        descr.Subtypes.Add(DataSourceSubtype.GeometryType, (int)featSchema.GeometryType);
                    }
                    else if (rasterSchema != null)
                    {
                        descr.Type = XtDatasetType.RasterDataset;
                    }

                    return descr;
                }
            }
        }

        /// <summary>
        /// Gets the output workspace.
        /// </summary>
        /// <value>
        /// The workspace.
        /// </value>
        public IXtWorkspace Workspace
        {
            get
            {
                var workspace = GpParameter.Workspace;
                return workspace != null
                    ? XtAoFactory.Instance.ConstructXtWorkspace(workspace)
                    : null;
            }
        }

        /// <summary>
        /// Determines whether the specified data source is appropriate for this data source parameter.
        /// </summary>
        /// <param name="dataSourceDescriptor">A data source descriptor.</param>
        /// <returns>true if the specified data source is appropriate; otherwise false.</returns>
        public bool IsDataSourceAppropriate(XtDataSourceDescriptor dataSourceDescriptor)
        {
            if (GpParameter == null)
            {
                return false;
            }

            if (Direction == XtParameterDirection.Output)
            {
                return true;
            }

            if (dataSourceDescriptor.Type == XtDatasetType.Any)
            {
                return true;
            }

            var datasetDomain = GpParameter.Domain as IGPDatasetDomain;
            if (datasetDomain == null || datasetDomain.Count == 0)
            {
                return true;
            }

            return Enumerable.Range(0, datasetDomain.Count).Any(i => (datasetDomain.get_Type(i).ToXtDatasetType() & dataSourceDescriptor.Type) != 0);
        }

        /// <summary>
        /// Adds a dataset type filter.
        /// </summary>
        /// <param name="datasetType">Type of the filter.</param>
        public void AddFilter(XtDatasetType datasetType)
        {
            GpParameter.AddDatasetTypeFilter(datasetType.ToEsriDatasetType());
        }

        /// <summary>
        /// Removes a dataset type filter.
        /// </summary>
        /// <param name="datasetType">Type of the filter.</param>
        public void RemoveFilter(XtDatasetType datasetType)
        {
            GpParameter.RemoveDatasetTypeFilter(datasetType.ToEsriDatasetType());
        }

        /// <summary>
        /// Determines whether this parameter uses selected objects using the default gp env manager.
        /// </summary>
        /// <returns>true if this use selected objects using the default gp env manager; otherwise false.</returns>
        public bool CanUseSelectedObjects(XtGpEnvManager gpEnvManager)
        {
            return !XtGpUtilities.GetEnvironmentSkipStatus(gpEnvManager, "UseSelectedObjects", this.Name);                
        }

        /// <summary>
        /// Gets a value indicating whether the data source exists.
        /// </summary>
        public bool DataSourceExists
        {
            get
            {
                return XtGpUtilities.GpUtilities.Exists(GpParameter3.Value);
            }
        }
    }
}
