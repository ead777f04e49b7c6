/*
 * Wraps a layer's data source for a property grid. It opens the dataset named by the layer's
 * IDataLayer and builds two helpers, one for the source and one for its coordinate system.
 * GetProperties merges this object's flagged members with the helpers' descriptors, and
 * GetPropertyOwner routes each descriptor back to its helper. Setting DataSourceName or calling
 * UpdateInternal reopens the dataset, rebuilds both helpers and raises Changed. HasInternalChanges
 * spots a new name by comparing it with a cached copy.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using Geometry = ESRI.ArcGIS.Geometry;
using IxdaVan;
using BriteTra.LayerProperties.Properties.CoordinateSystem;
using BriteTra.LayerProperties.TypeDescriptors;

namespace BriteTra.LayerProperties.Properties.DataSource
{
    /// <summary>
    /// This class aggregates computed data source and spatial data properties
    /// </summary>
    class DataSourceProperty : CacheTypeDescriptor, IDataSourceProvider
    {
        private BaseCoordinateSystemProperty _coordinate;
        private BaseDataSourceProperty _source;

        #region IDataLayer members

        [Browsable(false)]
        public readonly IDataLayer DataLayer;

        [PropertyFlag]
        [Browsable(false)]
        public IName DataSourceName
        {
            get { return DataLayer.DataSourceName; }
            set
            {
                DataLayer.DataSourceName = value;
                // The layer is updated first so that the getter read here already returns the new
                // name.
                Dataset = GeodatabaseExtensions.OpenDataset(DataSourceName);
                UpdatePropertySources();

                if (Changed != null)
                    Changed.Invoke(this, EventArgs.Empty);
            }
        }

        [Browsable(false)]
        public IDataset Dataset { get; private set; }

        #endregion

        private bool _showSourceProperties;
        private bool _showCoordinateSystemProperties;

        #region Constructors

        public DataSourceProperty(IDataLayer dataLayer, bool showSourceProperties = true, bool showCoordinateSystemProperties = true)
        {                        
            _showSourceProperties = showSourceProperties;
            DataLayer = dataLayer;
            // DataLayer must be assigned before this line, because DataSourceName reads through
            // it.
            Dataset = GeodatabaseExtensions.OpenDataset(DataSourceName);
            _showCoordinateSystemProperties = showCoordinateSystemProperties;            
            UpdatePropertySources();     
        }

        #endregion

        #region Private methods

        private void UpdatePropertySources()
        {
            // Falls back to an unknown coordinate system when no dataset could be opened or it has
            // no spatial reference; an opened dataset is cast to IGeoDataset.
            _coordinate = Dataset != null && ((IGeoDataset)Dataset).SpatialReference != null
                           ? SpatialReferenceExtensions.ToCoordinateSystemProperty(((IGeoDataset)Dataset).SpatialReference)
                           : new UnknownCoordinateSystemProperty(new Geometry.UnknownCoordinateSystemClass());

            // Without an opened dataset the source helper is built from the name alone, and gets
            // null when the name is not an IDatasetName.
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
            // Passing true as the last argument reads this class's declared members rather than
            // calling back into this custom descriptor, and the PropertyFlag filter selects
            // DataSourceName among them.
            var ret = PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(this, new Attribute[] { new PropertyFlagAttribute() }, true));

            if (_showSourceProperties)            
                ret = ret.Concat(PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(_source, attributes)));            

            if (_showCoordinateSystemProperties)
                ret = ret.Concat(PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(_coordinate.GetType(), attributes)));
            
            return new PropertyDescriptorCollection(ret.ToArray());            
        }

        /// <summary>
        /// The grid reads and writes each merged value on the helper the descriptor came from; any
        /// other descriptor is served by this object.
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

        #region Change tracking

        public override void UpdateInternal()
        {
            Dataset = GeodatabaseExtensions.OpenDataset(DataSourceName);
            UpdatePropertySources();

            if (Changed != null)
                Changed.Invoke(this, EventArgs.Empty);
        }

        protected override bool HasInternalChanges()
        {
            // The first call only stores the current name and reports no change. Later calls
            // report a change when the name no longer equals the stored one, and they store the
            // new name either way.
            var bChanges = false;

            var sDataSetNameKey = "Dataset Name";
            var cache = ((IChangeTrackable)this).Cache;
            var dataSourceName = DataSourceName;

            if (cache.HasValue(sDataSetNameKey))
                bChanges = !dataSourceName.Equals(cache[sDataSetNameKey]);

            cache[sDataSetNameKey] = dataSourceName;

            return bChanges;
        }


        #endregion

        /// <summary>
        /// Raised after the dataset has been reopened and both helpers rebuilt.
        /// </summary>
        public event EventHandler<EventArgs> Changed;

        #endregion      
    }
}
