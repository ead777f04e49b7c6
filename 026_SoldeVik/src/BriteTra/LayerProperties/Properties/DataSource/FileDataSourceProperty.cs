/*
 * Describes a feature class from a file-based source for a property grid. Every getter picks one
 * of two paths by the inherited IsBroken flag. When the source could not be opened, it reads the
 * name objects (DatasetName, and FullName cast to IFeatureClassName). Otherwise it reads the
 * opened Dataset cast to IFeatureClass. The DataSourceType attributes tag members that concern
 * feature classes, or only unbroken ones.
 */
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    public class FileDataSourceProperty : BaseDataSourceProperty
    {
        #region Constructors

        public FileDataSourceProperty(IDataset dataset) : base(dataset) { }
        public FileDataSourceProperty(IDatasetName datasetName) : base(datasetName) { }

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

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_Location_DisplayName")]
        public string Database
        {
            get
            {
                // Reads the DATABASE entry of the inherited workspace connection properties and
                // converts it to text.
                return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, "DATABASE").ToString();
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_FeatureDataset_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public string FeatureDatasetName
        {
            get
            {
                // Returns an empty string when there is no feature dataset: either the name
                // carries no feature dataset name or the opened class has none.
                return IsBroken ? (((IFeatureClassName)FullName).FeatureDatasetName == null ? string.Empty : ((IFeatureClassName)FullName).FeatureDatasetName.Name) :
                    ((IFeatureClass)Dataset).FeatureDataset != null ? ((IFeatureClass)Dataset).FeatureDataset.BrowseName : string.Empty;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_FeatureClass_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public string FeatureClassName
        {
            get
            {
                // An opened class shows its alias, while a broken one can only show its stored
                // name.
                return IsBroken ? DatasetName.Name : ((IFeatureClass)Dataset).AliasName;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_FeatureType_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass), TypeConverter(typeof(DisplayNameEnumConverter))]
        public FeatureType FeatureType
        {
            get
            {
                // The geodatabase feature type is cast to the FeatureType enum so
                // DisplayNameEnumConverter can show it.
                return IsBroken ? (FeatureType)((IFeatureClassName)FullName).FeatureType : (FeatureType)((IFeatureClass)Dataset).FeatureType;
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_GeometryType_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public string ShapeType
        {
            get
            {
                // Both branches format the geometry type with TypeUtils.Tostring, so broken and
                // opened sources show it alike.
                return IsBroken ? TypeUtils.Tostring(((IFeatureClassName)FullName).ShapeType) : TypeUtils.Tostring(((IFeatureClass)Dataset).ShapeType);
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_HasZ_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass), TypeConverter(typeof(BooleanTypeConverter))]
        public bool HasZ
        {
            get
            {
                // A broken source shows false, and the short circuit keeps the dataset from being
                // cast when it was never opened.
                return !IsBroken && FeatureClassUtils.GetHasZ((IFeatureClass)Dataset);
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "DataSource_HasM_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass), TypeConverter(typeof(BooleanTypeConverter))]
        public bool HasM
        {
            get
            {
                // Same rule as HasZ, for the M-value flag.
                return !IsBroken && FeatureClassUtils.GetHasM((IFeatureClass)Dataset);
            }
        }

        #endregion
    }
}
