/*
 * Shows a raster file source in a property grid: its category, database location and raster name.
 * The name is read from the dataset name when the source is broken and from the opened dataset
 * otherwise.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    public class RasterFileSourceProperty : BaseDataSourceProperty
    {
        #region Constructors

        public RasterFileSourceProperty(IDataset dataset) : base(dataset) { }
        public RasterFileSourceProperty(IDatasetName datasetName) : base(datasetName) { }

        #endregion

        #region Properties

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_DataType_DisplayName")]
        public string DataType
        {
            get
            {
                return this.DatasetName.Category;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Database_DisplayName")]
        public string Database
        {
            get
            {
                // When GetProperty yields null, the getter returns an empty string instead.
                var val = WorkspaceConnectionProperty.GetProperty(this.ConnectionProperties, "DATABASE");
                return val != null ? val.ToString() : String.Empty;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Raster_DisplayName")]
        public string Raster
        {
            get
            {
                // A broken source has no open dataset, so the stored dataset name stands in for
                // the browse name.
                return this.IsBroken ? this.DatasetName.Name : this.Dataset.BrowseName;
            }
        }

        #endregion
    }
}
