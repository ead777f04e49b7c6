/*
 * Wraps a geodatabase dataset as an object a property grid can show, listing its data source
 * details for file geodatabase, personal geodatabase, SDE and shapefile sources. When the dataset
 * could not be opened, it wraps only the dataset's name object instead. BaseDataSourceProperty's
 * constructors capture the dataset, its name objects, the workspace name and the workspace
 * connection property set into shared fields. The derived classes expose read-only getters built
 * on those fields, and most of them branch on IsBroken: they read the IFeatureClassName name
 * object when no dataset is open and the live IFeatureClass otherwise. GetPropertiesInternal then
 * decides which getters are listed by checking each one's DataSourceTypeAttribute against the
 * dataset or its name.
 */
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;
using System.Diagnostics;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.AL;
using SoldeVik.Utils;
using System.Windows.Forms;
using SoldeVik.Utils.Runtime;
using System;
using BriteTra.LayerProperties.TypeDescriptors;
using BriteTra.LayerProperties.TypeConverters;

// ReSharper disable ConvertToAutoProperty

namespace BriteTra.LayerProperties.Properties.DataSource
{
    /// <summary>
    /// Shows the data type, the database from the connection properties, and feature class details
    /// for a file geodatabase source.
    /// </summary>
    public class FileGdbSourceProperty : BaseDataSourceProperty
    {
        public FileGdbSourceProperty(IDataset dataset) : base(dataset) { }
        public FileGdbSourceProperty(IDatasetName datasetName) : base(datasetName) { }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_DataType_DisplayName")]
        public string DataType { get { return DatasetName.Category; } }

        /// <summary>
        /// Reads the DATABASE key from the connection property set that the base constructor
        /// captured from the workspace name.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_Database_DisplayName")]
        public string Database { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"DATABASE").ToString(); } }
        
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureDataset_DisplayName")]
        public string FeatureDatasetName
        {
            get
            {
                // A broken source has a null Dataset, so the feature dataset is taken from the
                // name object; a feature class that sits in no feature dataset gives an empty
                // string in either branch.
                if (IsBroken)
                {
                    return FullName.As<IFeatureClassName>().FeatureDatasetName == null ? string.Empty : FullName.As<IFeatureClassName>().FeatureDatasetName.Name;
                }
                return Dataset.As<IFeatureClass>().FeatureDataset != null ? Dataset.As<IFeatureClass>().FeatureDataset.BrowseName : string.Empty;
            }
        }

        /// <summary>
        /// A broken source shows the stored dataset name, while an opened one shows the class
        /// alias, so the text for the same class can differ between the two states.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureClass_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public string FeatureClassName { get { return IsBroken ? DatasetName.Name : Dataset.As<IFeatureClass>().AliasName; } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureType_DisplayName")]
        public FeatureType FeatureType { get { return IsBroken ? (FeatureType)FullName.As<IFeatureClassName>().FeatureType : (FeatureType)Dataset.As<IFeatureClass>().FeatureType; } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_GeometryType_DisplayName")]
        public string ShapeType { get { return IsBroken ? FullName.As<IFeatureClassName>().ShapeType.Tostring() : Dataset.As<IFeatureClass>().ShapeType.Tostring(); } }
        
        /// <summary>
        /// IsBroken is tested first, so a broken source returns false without dereferencing the
        /// null Dataset; HasM below uses the same guard.
        /// </summary>
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasZ_DisplayName")]
        public bool HasZ { get { return !IsBroken && Dataset.As<IFeatureClass>().GetHasZ(); } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasM_DisplayName")]
        public bool HasM { get { return !IsBroken && Dataset.As<IFeatureClass>().GetHasM(); } }
    }

    /// <summary>
    /// Has no modifier, so it is internal; it adds no properties, and every public property it
    /// inherits carries Browsable(false).
    /// </summary>
    class PersonalGdbSourceProperty : BaseDataSourceProperty
    {
        public PersonalGdbSourceProperty(IDataset dataset) : base(dataset) { }
        public PersonalGdbSourceProperty(IDatasetName datasetName) : base(datasetName) { }
    }

    public class SdeDataSourceProperty : BaseDataSourceProperty
    {
        public SdeDataSourceProperty(IDataset dataset) : base(dataset) { }
        public SdeDataSourceProperty(IDatasetName datasetName) : base(datasetName) { }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_DataType_DisplayName")]
        public string DataType
        {
            get { return DatasetName.Category; }
        }

        /// <summary>
        /// Hidden from the grid but still read by DatabasePlatform and DatabaseInstance, which
        /// split this INSTANCE value at its last colon.
        /// </summary>
        [Browsable(false)]
        public string Instance { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"INSTANCE").ToString(); } }

        /// <summary>
        /// Keeps everything before the last colon: for an Instance of "sde:oracle:orcl" the result
        /// is "sde:oracle".
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_DatabasePlatform_DisplayName")]
        public string DatabasePlatform { get { return Instance.Substring(0, Instance.LastIndexOf(':')); } }

        /// <summary>
        /// The substring starts at the last colon and so still includes it, which TrimStart
        /// removes: "sde:oracle:orcl" becomes ":orcl" and then "orcl".
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_DatabaseInstance_DisplayName")]
        public string DatabaseInstance { get { return Instance.Substring(Instance.LastIndexOf(':')).TrimStart(':'); } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_AuthenticationType_DisplayName")]
        public string AuthenticationType { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"AUTHENTICATION_MODE").ToString(); } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_UserName_DisplayName")]
        public string User { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"USER").ToString(); } }

        /// <summary>
        /// DebuggerHidden makes the debugger step over this getter and the ProjectInstance getter
        /// below.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_Database_DisplayName")]
        public string Database { [DebuggerHidden] get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"DATABASE").ToString(); } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_ProjectInstance_DisplayName")]
        public string ProjectInstance { [DebuggerHidden] get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"PROJECT").ToString(); } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_Version_DisplayName")]
        public string Version { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"VERSION").ToString(); } }

        /// <summary>
        /// Needs the opened workspace, so it is tagged NotBroken; it finds the version named by the
        /// VERSION connection value and returns that version's description.
        /// </summary>
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBroken)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"SdeDataSource_Description_DisplayName")]
        public string Description { get { return ((IVersionedWorkspace)Dataset.Workspace).FindVersion(Version).Description; } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureDataset_DisplayName")]
        public string FeatureDatasetName
        {
            get
            {
                if (IsBroken)
                {
                    return FullName.As<IFeatureClassName>().FeatureDatasetName == null ? string.Empty : FullName.As<IFeatureClassName>().FeatureDatasetName.Name;
                }
                return Dataset.As<IFeatureClass>().FeatureDataset != null ? Dataset.As<IFeatureClass>().FeatureDataset.BrowseName : string.Empty;
            }
        }

        /// <summary>
        /// Unlike the file geodatabase class, the alias is read through IObjectClass here, so no
        /// IFeatureClass cast is needed for this value.
        /// </summary>
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureClass_DisplayName")]
        public string FeatureClassName { get { return IsBroken ? DatasetName.Name : Dataset.As<IObjectClass>().AliasName; } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureType_DisplayName")]
        public FeatureType FeatureType { get { return IsBroken ? (FeatureType)FullName.As<IFeatureClassName>().FeatureType : (FeatureType)Dataset.As<IFeatureClass>().FeatureType; } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_GeometryType_DisplayName")]
        public string ShapeType { get { return IsBroken ? FullName.As<IFeatureClassName>().ShapeType.Tostring() : Dataset.As<IFeatureClass>().ShapeType.Tostring(); } }

        [TypeConverter(typeof(BooleanTypeConverter))]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasZ_DisplayName")]
        public bool HasZ { get { return Dataset.As<IFeatureClass>().GetHasZ(); } }

        [TypeConverter(typeof(BooleanTypeConverter))]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasM_DisplayName")]
        public bool HasM { get { return Dataset.As<IFeatureClass>().GetHasM(); } }
    }

    public class ShapefileDataSourceProperty : BaseDataSourceProperty
    {
        public ShapefileDataSourceProperty(IDataset dataset) : base(dataset) { }
        public ShapefileDataSourceProperty(IDatasetName datasetName) : base(datasetName) { }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_DataType_DisplayName")]
        public string DataType { get { return DatasetName.Category; } }

        /// <summary>
        /// Hidden from the grid; FileName uses it as the folder part of the path.
        /// </summary>
        [Browsable(false)]
        public string Database { get { return WorkspaceConnectionProperty.GetProperty(ConnectionProperties, @"DATABASE").ToString(); } }

        [Browsable(false)]
        public string FeatureClassName { get { return IsBroken ? DatasetName.Name : Dataset.As<IFeatureClass>().AliasName; } }

        /// <summary>
        /// Joins the Database folder and FeatureClassName with Path.Combine, then appends the
        /// string returned by StringLookup.Decrypt. For a folder "data" and a class "roads",
        /// Path.Combine gives "data\roads" before the suffix is added. On an opened source the name
        /// part is the alias, not the stored name.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"ShapefileDataSource_FileName_DisplayName")]
        public string FileName { get { return Path.Combine(Database, FeatureClassName) + StringLookup.Decrypt("", 60434); } }

        /// <summary>
        /// Among the FeatureType getters in this document, only this one carries
        /// DisplayNameEnumConverter, which governs how the enum value is shown as text.
        /// </summary>
        [TypeConverter(typeof(DisplayNameEnumConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_FeatureType_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public FeatureType FeatureType { get { return IsBroken ? (FeatureType)FullName.As<IFeatureClassName>().FeatureType : (FeatureType)Dataset.As<IFeatureClass>().FeatureType; } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_GeometryType_DisplayName")]
        [DataSourceType(DataSourceTypeAttribute.SourceType.FeatureClass)]
        public string ShapeType { get { return IsBroken ? FullName.As<IFeatureClassName>().ShapeType.Tostring() : Dataset.As<IFeatureClass>().ShapeType.Tostring(); } }

        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasZ_DisplayName")]
        public bool HasZ { get { return !IsBroken && Dataset.As<IFeatureClass>().GetHasZ(); } }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), @"DataSource_HasM_DisplayName")]
        [TypeConverter(typeof(BooleanTypeConverter))]
        [DataSourceType(DataSourceTypeAttribute.SourceType.NotBrokenFeatureClass)]
        public bool HasM { get { return !IsBroken && Dataset.As<IFeatureClass>().GetHasM(); } }
    }

    /// <summary>
    /// Holds the dataset and connection state shared by all source kinds. As a CacheTypeDescriptor,
    /// it supplies the grid's property list through GetPropertiesInternal.
    /// </summary>
    [TypeConverter(typeof(PowerFilterTypeConverter))]
    public class BaseDataSourceProperty : CacheTypeDescriptor, IDataSourceProvider
    {
        [Browsable(false)]
        public IDataset Dataset { get; protected set; }

        [Browsable(false)]
        public IName FullName { get; protected set; }

        [Browsable(false)]
        public IDatasetName DatasetName { get; protected set; }

        [Browsable(false)]
        public IWorkspaceName WorkspaceName { get; protected set; }

        [Browsable(false)]
        public IPropertySet ConnectionProperties { get; protected set; }

        /// <summary>
        /// Another name for FullName: setting it replaces FullName only, and DatasetName,
        /// WorkspaceName and ConnectionProperties keep the values taken in the constructor.
        /// </summary>
        [Browsable(false)]
        public IName DataSourceName
        {
            get { return FullName; }
            set { FullName = value; }
        }

        /// <summary>
        /// Used for an opened dataset; the name object and workspace details are all derived from
        /// Dataset.FullName.
        /// </summary>
        public BaseDataSourceProperty(IDataset dataset)
        {
            Dataset = dataset;
            FullName = Dataset.FullName;
            DatasetName = FullName.As<IDatasetName>();
            // If the name has no workspace name, WorkspaceName and ConnectionProperties stay null,
            // and getters that read connection keys then pass a null property set.
            if (DatasetName != null && DatasetName.WorkspaceName != null)
            {
                WorkspaceName = DatasetName.WorkspaceName;
                ConnectionProperties = WorkspaceConnectionProperty.GetConnectionProperties(WorkspaceName);
            }
            // IsVirtual is set only here; instances built from a name alone leave it false.
            IsVirtual = Dataset.As<IVirtualTable>() != null;
        }

        /// <summary>
        /// Used when only the name is available; Dataset is left null, so the object reports
        /// IsBroken and the getters take their name-object branches.
        /// </summary>
        public BaseDataSourceProperty(IDatasetName datasetName)
        {
            Dataset = null;
            DatasetName = datasetName;
            WorkspaceName = datasetName.WorkspaceName;
            FullName = datasetName.As<IName>();
            ConnectionProperties = WorkspaceConnectionProperty.GetConnectionProperties(WorkspaceName);
        }

        /// <summary>
        /// Derived from Dataset alone, so it changes whenever a subclass assigns Dataset through
        /// its protected setter.
        /// </summary>
        [Browsable(false)]
        public bool IsBroken { get { return Dataset == null; } }

        [Browsable(false)]
        public bool IsVirtual { get; private set; }

        /// <summary>
        /// Starts from the reflected properties that pass the given attribute filter and drops
        /// those whose DataSourceTypeAttribute check fails. Properties without that attribute are
        /// always kept.
        /// </summary>
        protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            return TypeDescriptor.GetProperties(this, attributes, true).OfType<PropertyDescriptor>().Where(x =>
                       {
                           var t = x.Attributes.OfType<DataSourceTypeAttribute>().FirstOrDefault();
                           // Only the first DataSourceTypeAttribute on a property is used. If its
                           // flags include the NotBroken bit, Dataset is checked even when it is
                           // null. Otherwise the opened Dataset is checked when present, and
                           // DatasetName when it is not.
                           return t == null || ((t.Type & DataSourceTypeAttribute.SourceType.NotBroken) != 0 ? t.CheckSource(Dataset) : (Dataset != null ? t.CheckSource(Dataset) : t.CheckSource(DatasetName)));
                       });
        }

        /// <summary>
        /// Returns an empty string, so anything that shows this object through ToString, such as a
        /// collapsed grid row, shows no text.
        /// </summary>
        public override string ToString()
        {
            return string.Empty;
        }
    }
}
// ReSharper restore ConvertToAutoProperty
