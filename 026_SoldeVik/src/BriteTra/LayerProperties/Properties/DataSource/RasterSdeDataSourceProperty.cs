/*
 * Shows a raster stored in an SDE geodatabase for a property grid. Most getters read one entry of
 * the inherited workspace connection properties by key and convert it to text. The INSTANCE entry
 * is hidden itself but split at its last colon into platform and instance parts. The version
 * description and the browse name need the opened dataset, so Description is tagged for unbroken
 * sources and Raster falls back to the dataset name when broken.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    public class RasterSdeDataSourceProperty : BaseDataSourceProperty
    {
        #region Constructors

        public RasterSdeDataSourceProperty(IDataset dataset) : base(dataset) { }
        public RasterSdeDataSourceProperty(IDatasetName datasetName) : base(datasetName) { }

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

        /// <summary>
        /// Hidden from the grid; it feeds DatabasePlatform and DatabaseInstance.
        /// </summary>
        [Browsable(false)]
        public string Instance
        {
            get
            {
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "INSTANCE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_DatabasePlatform_DisplayName")]
        public string DatabasePlatform
        {
            get
            {
                // Keeps everything before the last colon, so an instance a:b:c gives the platform
                // a:b.
                return Instance.Substring(0, Instance.LastIndexOf(':'));
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_DatabaseInstance_DisplayName")]
        public string DatabaseInstance
        {
            get
            {
                // Substring keeps the last colon and TrimStart removes it, so a:b:c gives c.
                return Instance.Substring(Instance.LastIndexOf(':')).TrimStart(':');
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_AuthenticationType_DisplayName")]
        public string AuthenticationType
        {
            get
            {
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "AUTHENTICATION_MODE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_UserName_DisplayName")]
        public string User
        {
            get
            {
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "USER").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Database_DisplayName")]
        public string Database
        {
            get
            {
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "DATABASE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_ProjectInstance_DisplayName")]
        public string ProjectInstance
        {
            get
            {
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "PROJECT_INSTANCE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_Version_DisplayName")]
        public string Version
        {
            get
            {
                // This value is also the name Description looks up.
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "VERSION").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "SdeDataSource_Description_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBroken)]
        public string Description
        {
            get
            {
                // Finds the connection's version by name in the opened dataset's workspace, which
                // is cast to a versioned workspace, and returns that version's description.
                return ((IVersionedWorkspace)Dataset.Workspace).FindVersion(Version).Description;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Raster_DisplayName")]
        public string Raster
        {
            get
            {
                // Falls back to the stored dataset name when the source is broken.
                return IsBroken ? DatasetName.Name : Dataset.BrowseName;
            }
        }

        #endregion
    }
}
