/*
 * Exposes the relates of a feature layer to a property grid, one expandable row per relate. Rows
 * come from relationship classes added to the layer and from the feature class's relationship
 * classes in the origin and destination roles. Only the layer's own relates are marked removable.
 * Each nested Relate describes one relationship class and appends the rows of a data source
 * property built from its destination class, sending reads of those rows to that object. Change
 * tracking compares the total relate count with the count cached at the previous check, and the
 * add and remove methods log failures instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.LayerProperties.TypeConverters;
using BriteTra.LayerProperties.TypeDescriptors;

namespace BriteTra.LayerProperties.Properties
{
    public class RelatesProperty : CacheTypeDescriptor, IChangeTrackable
    {
        public readonly IFeatureLayer FeatureLayer;
        public readonly IRelationshipClassCollection RelationshipClassCollection;

        public RelatesProperty(IFeatureLayer featureLayer)
        {
            FeatureLayer = featureLayer;
            // Stays null when the layer does not implement the interface; the edit methods below
            // cast FeatureLayer directly rather than using this field.
            RelationshipClassCollection = featureLayer as IRelationshipClassCollection;
        }
        private IEnumerable<Relate> GetRelates()
        {
            // A layer without a feature class gets empty arrays for both role lists, so it shows
            // only its layer relates.
            var sourceRelates = FeatureLayer.FeatureClass == null
                ? new IRelationshipClass[0]
                : FeatureLayer.FeatureClass.RelationshipClasses[esriRelRole.esriRelRoleOrigin].AsEnumerable();

            var destinationRelates = FeatureLayer.FeatureClass == null
                ? new IRelationshipClass[0]
                : FeatureLayer.FeatureClass.RelationshipClasses[esriRelRole.esriRelRoleDestination].AsEnumerable();

            // Layer relates keep the constructor defaults: labelled by the destination name and
            // removable. Where the feature class is the origin, the entry is labelled by the
            // destination, and where it is the destination, by the origin. Each entry therefore
            // names the table at the other end. Neither kind can be removed.
            var result = FeatureLayer.GetRelates()
                                     .Select(x => new Relate(x))
                                     .Concat(sourceRelates.Select(x => new Relate(x, true, false)))
                                     .Concat(destinationRelates.Select(x => new Relate(x, false, false)))
                                     .ToArray();
            return result;
        }

        [Browsable(false)]
        public int RelatesCount
        {
            get
            {
                // Adds the layer relates to the feature class's relationship classes queried once
                // in any role, rather than summing the two role lists that GetRelates builds.
                return FeatureLayer.GetRelates().Count() + (FeatureLayer.FeatureClass == null
                    ? 0
                    : FeatureLayer.FeatureClass.RelationshipClasses[esriRelRole.esriRelRoleAny].AsEnumerable().Count());
            }
        }

        [Browsable(false)]
        public Boolean HasLayerRelates
        {
            // Looks only at relates added to the layer; relationship classes of the feature class
            // are not counted here.
            get { return FeatureLayer.GetRelates().Any(); }
        }


        protected override IEnumerable<PropertyDescriptor> GetPropertiesInternal(Attribute[] attributes)
        {
            var relates = GetRelates();
            // Each relate becomes a row named by its dataset browse name, with the Relate itself
            // as the value, expanded through PowerFilterTypeConverter.
            return relates.Select(x => new CustomPropertyDescriptor<Relate>(x.Name, x,
                                                                            BrowsableAttribute.Yes,
                                                                            new MemberOptionAttribute(),
                                                                            new TypeConverterAttribute(
                                                                                typeof (PowerFilterTypeConverter)),
                                                                            new DisplayNameAttribute(x.Name)))
                          .OfType<PropertyDescriptor>();
        }

        public override object GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every top-level row reads its value from this object.
            return this;
        }

        protected override bool HasInternalChanges()
        {
            var isChanged = false;


            // One fixed key holds the relate count seen at the previous check.
            var cache = ((IChangeTrackable)this).Cache;
            const string key = "";

            // The first call finds no cached value, returns false and seeds the cache. With 3
            // cached and 4 now, it returns true and stores 4, so the next call returns false.
            // Swapping one relate for another leaves the count, and so the result, unchanged.
            var relatesCount = RelatesCount;
            if (cache.HasValue(key))
            {
                isChanged = !relatesCount.Equals(cache[key]);
            }
            cache[key] = relatesCount;
            return isChanged;
        }
        internal void Remove(Relate relate)
        {
            try
            {
                // Only relates built with isRemovable true, which GetRelates gives only to layer
                // relates, reach the edit call; others are skipped without a log entry.
                if (relate.IsRemovable) Remove(relate.RelationshipClass);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while removing the '"+relate.Name+"' table");
            }
        }
        internal void Remove(IRelationshipClass relationshipClass)
        {
            // If the layer does not implement IRelationshipClassCollectionEdit, the cast throws
            // inside the try, so the failure is logged rather than raised to the caller.
            try
            {
                ((IRelationshipClassCollectionEdit)FeatureLayer).RemoveRelationshipClass(relationshipClass);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while removing the table");
            }
        }
        /// <summary>
        /// Clears every relationship class held by the layer, with errors logged and swallowed like
        /// the other edits.
        /// </summary>
        internal void RemoveAll()
        {
            try
            {
                ((IRelationshipClassCollectionEdit)FeatureLayer).RemoveAllRelationshipClasses();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while removing tables");
            }
        }
        /// <summary>
        /// Failures, including a failed cast of the layer, are logged and not rethrown, so callers
        /// cannot tell whether the add succeeded.
        /// </summary>
        internal void Add(IRelationshipClass relationshipClass)
        {
            try
            {
                ((IRelationshipClassCollectionEdit)FeatureLayer).AddRelationshipClass(relationshipClass);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error while adding a table");
            }
        }
        public override string ToString()
        {
            // Returns an empty label when any relate exists and shows the resource text only when
            // the count is zero.
            return RelatesCount > 0 ? string.Empty : LayerPropertiesResources.ResourceText185;
        }


        [TypeConverter(typeof(PowerFilterTypeConverter))]
        public class Relate : CacheTypeDescriptor
        {
            public readonly IRelationshipClass RelationshipClass;
            private IDataset esriRelateDataset;
            private bool relateIsDestination;
            private bool isRemovable;
            private DataSource.BaseDataSourceProperty dataSourceProperty;

            /// <summary>
            /// The direct cast to IDataset throws for a relationship class that is not a dataset.
            /// The data source property is always built from the destination class, whatever
            /// relateIsDestination says.
            /// </summary>
            public Relate(IRelationshipClass relationshipClass, bool relateIsDestination = true, bool isRemovable = true)
            {
                RelationshipClass = relationshipClass;
                esriRelateDataset = (IDataset) relationshipClass;
                this.relateIsDestination = relateIsDestination;
                IsRemovable = isRemovable;
                dataSourceProperty = DataSourcePropertyFactory.CreateDataSourceProperty(DestinationClass);
            }

            [Browsable(false)]
            public Boolean IsRemovable
            {
                get { return isRemovable; }
                private set { isRemovable = value; }
            }
            [Browsable(false)]
            public String Name
            {
                // Falls back to an empty name only when the dataset reference is null.
                get { return esriRelateDataset==null?String.Empty:esriRelateDataset.BrowseName; }
            }
            [Browsable(false)]
            public Boolean IsComposite { get { return RelationshipClass.IsComposite; } }
            [Browsable(false)]
            public Boolean IsAttributed { get { return RelationshipClass.IsAttributed; } }
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Relate_Type_DisplayName")]
            [NonRemovable]
            public String RelatioshipClassType
            {
                // Picks one resource text for composite relationship classes and another for the
                // rest.
                get { return (IsComposite)? LayerPropertiesResources.ResourceText182:LayerPropertiesResources.ResourceText184; }
            }

            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Relate_TargetTable_DisplayName")]
            public String TargetTable
            {
                // TargetTable always names the origin class and RelateTable the destination class,
                // regardless of relateIsDestination.
                get { return GeodatabaseExtensions.GetObjectClassName(RelationshipClass.OriginClass);}
            }
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Relate_TargetField_DisplayName")]
            public String OriginPrimaryKey
            {
                get { return RelationshipClass.OriginPrimaryKey; }
            }
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Relate_RelateTable_DisplayName")]
            public String RelateTable
            {
                get { return GeodatabaseExtensions.GetObjectClassName(RelationshipClass.DestinationClass); }
            }
            [DisplayNameLocalizable(typeof(LayerPropertiesResources), "Relate_RelateField_DisplayName")]
            public String OriginForeignKey
            {
                get
                {
                    return RelationshipClass.OriginForeignKey; 
                }
            }


            [Browsable(false)]
            public IDataset DestinationClass
            {
                get { return (IDataset) RelationshipClass.DestinationClass; }
            }
            [Browsable(false)]
            public IDataset OriginClass
            {
                get { return (IDataset) RelationshipClass.OriginClass; }
            }
            public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
            {
                // Rows marked NonRemovable are dropped for removable relates, so the relationship
                // class type shows only for feature class relationship classes. The data source
                // property's rows are appended after the relate's own rows.
                return new PropertyDescriptorCollection(
                    PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(this, attributes, true))
                                  .Where(a => !IsRemovable || !a.Attributes.OfType<NonRemovableAttribute>().Any())
                                  .Concat(PropertyGridExtensions.EnumerateDescriptors(TypeDescriptor.GetProperties(dataSourceProperty, attributes)))
                                  .ToArray());
            }
            public override object GetPropertyOwner(PropertyDescriptor pd)
            {
                // IsSubclassOf is false for BaseDataSourceProperty itself, so only descriptors
                // from derived types are sent to the data source property; all others read from
                // this relate.
                if (pd.ComponentType.IsSubclassOf(typeof (DataSource.BaseDataSourceProperty)))
                {
                    return dataSourceProperty;    
                }
                else
                {
                    return this;
                }
                
            }

            public override string ToString()
            {
                // Selects the destination name for layer relates and origin-role entries, and the
                // origin name for destination-role entries.
                return relateIsDestination
                    ? GeodatabaseExtensions.GetObjectClassName(RelationshipClass.DestinationClass)
                    : GeodatabaseExtensions.GetObjectClassName(RelationshipClass.OriginClass);
            }

            /// <summary>
            /// Marker read only by GetProperties, to hide a row on removable relates.
            /// </summary>
            internal class NonRemovableAttribute : Attribute { }
        }
    }
}
