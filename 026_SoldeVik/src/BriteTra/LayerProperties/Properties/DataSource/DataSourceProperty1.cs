/*
 * Keeps its own data source name instead of reading one from a layer. It shows only the merged
 * properties of a source helper and a coordinate-system helper, built the same way
 * DataSourceProperty builds them. The editor attribute lets a grid offer DataSourceEditor for
 * values of this type.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using IxdaVan;
using BriteTra.LayerProperties.Properties.CoordinateSystem;
using BriteTra.LayerProperties.TypeDescriptors;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    /// <summary>
    /// This class aggregates computed data source and spatial data properties
    /// </summary>
    [Editor(typeof(DataSourceEditor), typeof(System.Drawing.Design.UITypeEditor))]
    class DataSourceProperty1 : CacheTypeDescriptor
    {
        private IName _dataSourceName;
        private BaseCoordinateSystemProperty _coordinate;
        private BaseDataSourceProperty _source;

        #region IDataLayer members

        [Browsable(false)]
        public IName DataSourceName
        {
            get { return _dataSourceName; }
            set
            {
                // Setting the name opens its dataset and rebuilds both helpers; no change event is
                // raised.
                _dataSourceName = value;
                Dataset = GeodatabaseExtensions.OpenDataset(_dataSourceName);
                UpdatePropertySources();
            }
        }

        [Browsable(false)]
        public IDataset Dataset { get; private set; }

        #endregion

        #region Constructors

        public DataSourceProperty1(IName dataSourceName, IDataset dataset)
        {
            // Assigning the name already opens a dataset and builds the helpers. The next two
            // lines then replace that dataset with the one passed in, even a null one, and rebuild
            // the helpers from it.
            DataSourceName = dataSourceName;
            Dataset = dataset;
            UpdatePropertySources();
        }

        #endregion

        #region Private methods

        private void UpdatePropertySources()
        {
            // An unknown coordinate system stands in when there is no dataset or it has no spatial
            // reference.
            _coordinate = Dataset != null && ((IGeoDataset)Dataset).SpatialReference != null
                           ? SpatialReferenceExtensions.ToCoordinateSystemProperty(((IGeoDataset)Dataset).SpatialReference)
                           : new UnknownCoordinateSystemProperty(new UnknownCoordinateSystemClass());

            _source = Dataset != null
                          ? DataSourcePropertyFactory.CreateDataSourceProperty(Dataset)
                          : DataSourcePropertyFactory.CreateDataSourceProperty(DataSourceName as IDatasetName);
        }

        #endregion

        #region Object overrides

        public override string ToString()
        {
            return String.Empty;
        }

        #endregion

        #region Accessors

        #region CacheTypeDescriptor overrides

        public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            // Descriptors are read from the helpers' types, not their instances. This object's own
            // members are not listed, so DataSourceName and Dataset do not appear.
            return new PropertyDescriptorCollection(PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(_source.GetType(), attributes))
                                                                  .Concat(PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(_coordinate.GetType(), attributes)))
                                                                  .ToArray());
            
        }

        /// <summary>
        /// Routes each descriptor to the helper whose type it came from.
        /// </summary>
        public override Object GetPropertyOwner(PropertyDescriptor pd)
        {
            if (pd.ComponentType.IsSubclassOf(typeof(BaseDataSourceProperty)))
                return _source;

            if (pd.ComponentType.IsSubclassOf(typeof(BaseCoordinateSystemProperty)))
                return _coordinate;

            return this;
        }
        #endregion

        #endregion
    }
}
