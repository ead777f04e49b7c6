/*
 * Shows a raster held in a local database for a property grid. It lists the dataset category, the
 * DATABASE connection entry as text and the raster name.
 */
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    public class RasterLocalDatabaseDataSourceProperty : BaseDataSourceProperty
    {
        #region Constructors

        public RasterLocalDatabaseDataSourceProperty(IDataset dataset) : base(dataset) { }
        public RasterLocalDatabaseDataSourceProperty(IDatasetName datasetName) : base(datasetName) { }

        #endregion

        #region Properties

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_DataType_DisplayName")]
        public string DataType
        {
            get
            {
                return DatasetName.Category;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Database_DisplayName")]
        public string Database
        {
            get
            {
                // Reads the DATABASE entry from the inherited connection properties.
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "DATABASE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Raster_DisplayName")]
        public string Raster
        {
            get
            {
                // Uses the dataset name when the source is broken, since no dataset is open then;
                // otherwise uses the opened dataset's browse name.
                return IsBroken ? DatasetName.Name : Dataset.BrowseName;
            }
        }

        #endregion
    }
}
