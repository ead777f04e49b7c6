/*
 * Two pages copy per-field settings, aliases in one and visibility in the other, between feature
 * layers and standalone tables. Each page fills a saved dictionary keyed by uppercase field name,
 * either from a source layer in WriteProperties, which also writes every value to a property set
 * under a prefix, or from such a property set in ReadProperties. applyToFields then records each
 * target field's current value per layer object before overwriting fields whose name is saved.
 * RestoreLayerState writes those records back, and clearLocalData empties both dictionaries.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.IxdaVan.Logging;

using BriteTra.Resources;

namespace IxdaVan
{
    internal class FieldAliasesPage : LayerPropertiesTool
    {
        #region constants

        public const string FieldsAliasesKey = "FIELDS_ALIASES";

        /// <summary>
        /// Prepended to the uppercase field name to form a property key, so field "Name" is stored
        /// as "ALIAS_VALUE_NAME".
        /// </summary>
        protected const string AliasValuePrefix = "ALIAS_VALUE_";

        #endregion

        #region members

        /// <summary>
        /// Aliases from the most recent WriteProperties or ReadProperties call, keyed by uppercase
        /// field name; applyToFields copies values only from here.
        /// </summary>
        readonly Dictionary<String, String> _savedFieldsAliases = new Dictionary<String, String>();

        /// <summary>
        /// Aliases each target layer had before applyToFields changed them, keyed by the layer
        /// object itself and then by uppercase field name; RestoreLayerState reads them back.
        /// </summary>
        readonly Dictionary<Object, Dictionary<String, String>> _previousFieldsAliases = new Dictionary<Object, Dictionary<string, string>>();

        #endregion

        #region constructors

        public FieldAliasesPage()
            : base(string.Empty)
        {
        }

        #endregion

        #region properties

        public override string Caption
        {
            get
            {
                return Resource.CopyLayerProperties_FieldsAlias;
            }
        }

        #endregion

        #region overridden methods

        /// <summary>
        /// This override and the next two keep the base check and also require a feature layer or
        /// standalone table.
        /// </summary>
        public override Boolean CanRead(object layer)
        {
            return base.CanRead(layer) && this.isLayerValid(layer);
        }

        public override Boolean IsLayerSupported(object table)
        {
            return base.IsLayerSupported(table) && this.isLayerValid(table);
        }

        public override Boolean CanRestore(object layerFile)
        {
            return base.CanRestore(layerFile) && this.isLayerValid(layerFile);
        }

        /// <summary>
        /// Returns false without changing anything if the layer has no ITableFields. Example: with
        /// saved {"ROAD_ID": "Road"} and a target field road_id aliased "RID", "RID" is recorded
        /// first and the alias becomes "Road".
        /// </summary>
        protected override Boolean applyToFields(object layer)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return false;
            }

            // Dropping the old record means fields removed since the last apply cannot be restored
            // from stale values.
            if (this._previousFieldsAliases.ContainsKey(layer))
            {
                this._previousFieldsAliases[layer].Clear();
            }

            for (int i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();
                var fieldAlias = fieldInfo.Alias;

                // The per-layer record is created only inside the loop, so a layer with zero
                // fields gets no entry.
                if (!this._previousFieldsAliases.ContainsKey(layer))
                {
                    this._previousFieldsAliases[layer] = new Dictionary<String, String>();
                }

                // Recorded before the overwrite below, so the record holds the value from before
                // this apply.
                this._previousFieldsAliases[layer][fieldName] = fieldAlias;

                // Fields whose name was not saved keep their current alias.
                if (this._savedFieldsAliases.ContainsKey(fieldName))
                {
                    fieldInfo.Alias = this._savedFieldsAliases[fieldName];
                }
            }

            return true;
        }

        /// <summary>
        /// Only fields with a recorded value change; a layer never passed to applyToFields is left
        /// as it is. The record is kept afterwards, so a second restore writes the same values
        /// again.
        /// </summary>
        protected override void RestoreLayerState(object layer)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return;
            }

            for (int i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();

                if (this._previousFieldsAliases.ContainsKey(layer) && this._previousFieldsAliases[layer].ContainsKey(fieldName))
                {
                    fieldInfo.Alias = this._previousFieldsAliases[layer][fieldName];
                }
            }
        }

        /// <summary>
        /// Returns false for layers without ITableFields, and in that case the saved aliases from
        /// earlier calls stay as they were.
        /// </summary>
        protected override Boolean WriteProperties(object layer, IPropertySet newProperties)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return false;
            }

            this._savedFieldsAliases.Clear();

            for (int i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();
                var fieldAlias = fieldInfo.Alias;
                // If two field names match after uppercasing, the later field's alias replaces the
                // earlier one here.
                this._savedFieldsAliases[fieldName] = fieldAlias;
                newProperties.SetProperty(AliasValuePrefix + fieldName, fieldAlias);
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the saved aliases from a property set; any exception is logged and returns
        /// false, leaving whatever entries were read before the failure.
        /// </summary>
        protected override Boolean ReadProperties(IPropertySet propertySet)
        {
            try
            {
                // Cleared first so aliases from an earlier source do not mix with the new ones.
                this._savedFieldsAliases.Clear();

                var propertyCount = propertySet.Count;

                object names, values;

                propertySet.GetAllProperties(out names, out values);

                // If the names are not a string array, this returns false with the saved aliases
                // already emptied.
                var allPropertyNames = names as String[];

                if (allPropertyNames == null)
                {
                    return false;
                }

                var prefixLength = AliasValuePrefix.Length;

                var index = 0;

                // The loop is bounded by propertySet.Count, and an index past the end of the names
                // array throws and is caught below.
                while (index < propertyCount)
                {
                    var propertyName = allPropertyNames[index];

                    // Keys without this prefix, such as visibility entries, are skipped, so both
                    // pages can read one property set.
                    if (propertyName.StartsWith(AliasValuePrefix))
                    {
                        // The prefix is 12 characters long, so "ALIAS_VALUE_NAME" yields "NAME".
                        var fieldName = propertyName.Substring(prefixLength);
                        // A non-string value fails this cast and is handled by the catch below.
                        this._savedFieldsAliases[fieldName] = (String)propertySet.GetProperty(propertyName);
                    }

                    index++;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, LogCategories.DEFAULT);

                return false;
            }

            return true;
        }

        protected override void clearLocalData()
        {
            this._savedFieldsAliases.Clear();
            this._previousFieldsAliases.Clear();

            base.clearLocalData();
        }

        #endregion

        #region methods

        /// <summary>
        /// Only these two layer kinds are accepted; anything else, including null, gives false.
        /// </summary>
        private Boolean isLayerValid(object layer)
        {
            return layer is IFeatureLayer || layer is IStandaloneTable;
        }

        #endregion
    }

    /// <summary>
    /// Works like FieldAliasesPage, but copies each field's Boolean Visible flag instead of its
    /// alias.
    /// </summary>
    internal class FieldVisibilityPage : LayerPropertiesTool
    {
        #region constants

        public const string FieldsVisibilityKey = "FIELDS_VISIBILITY";

        /// <summary>
        /// The prefix is 17 characters long, so field "Name" is stored as "VISIBILITY_VALUE_NAME".
        /// </summary>
        protected const string VisibilityValuePrefix = "VISIBILITY_VALUE_";

        #endregion

        #region members

        /// <summary>
        /// Visibility from the most recent WriteProperties or ReadProperties call, keyed by
        /// uppercase field name.
        /// </summary>
        readonly Dictionary<String, Boolean> _savedFieldsVisibility = new Dictionary<String, Boolean>();

        /// <summary>
        /// Visibility each target layer had before applyToFields changed it, per layer object and
        /// field name.
        /// </summary>
        readonly Dictionary<Object, Dictionary<String, Boolean>> _previousFieldsVisibility = new Dictionary<Object, Dictionary<string, bool>>();

        #endregion

        #region constructors

        public FieldVisibilityPage()
            : base(string.Empty)
        {
        }

        #endregion

        #region properties

        public override string Caption
        {
            get
            {
                return Resource.CopyLayerProperties_FieldsVisibility;
            }
        }

        #endregion

        #region overridden methods

        public override Boolean CanRead(object layer)
        {
            return base.CanRead(layer) && this.isLayerValid(layer);
        }

        public override Boolean IsLayerSupported(object table)
        {
            return base.IsLayerSupported(table) && this.isLayerValid(table);
        }

        public override Boolean CanRestore(object layerFile)
        {
            return base.CanRestore(layerFile) && this.isLayerValid(layerFile);
        }

        protected override Boolean applyToFields(object layer)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return false;
            }

            // Clearing the old record keeps fields removed since the last apply from being
            // restored from stale values.
            if (this._previousFieldsVisibility.ContainsKey(layer))
            {
                this._previousFieldsVisibility[layer].Clear();
            }

            for (var i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();
                var visible = fieldInfo.Visible;
                if (!this._previousFieldsVisibility.ContainsKey(layer))
                {
                    this._previousFieldsVisibility[layer] = new Dictionary<String, Boolean>();
                }

                // Recorded before the overwrite, so RestoreLayerState can put back the value from
                // before this apply.
                this._previousFieldsVisibility[layer][fieldName] = visible;

                if (this._savedFieldsVisibility.ContainsKey(fieldName))
                {
                    // This can show or hide a field, depending on the source layer; fields not
                    // saved stay as they are.
                    fieldInfo.Visible = this._savedFieldsVisibility[fieldName];
                }
            }

            return true;
        }

        protected override void RestoreLayerState(object layer)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return;
            }

            for (var i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();

                // Fields without a recorded value are left unchanged.
                if (this._previousFieldsVisibility.ContainsKey(layer) && this._previousFieldsVisibility[layer].ContainsKey(fieldName))
                {
                    fieldInfo.Visible = this._previousFieldsVisibility[layer][fieldName];
                }
            }
        }

        protected override Boolean WriteProperties(object layer, IPropertySet newProperties)
        {
            var fields = layer as ITableFields;

            if (fields == null)
            {
                return false;
            }

            // Emptied only after the ITableFields check, so an unsupported layer keeps the earlier
            // saved visibility.
            this._savedFieldsVisibility.Clear();

            for (var i = 0; i < fields.FieldCount; i++)
            {
                var fieldInfo = fields.get_FieldInfo(i);
                var fieldName = fields.get_Field(i).Name.ToUpper();
                var visible = fieldInfo.Visible;
                this._savedFieldsVisibility[fieldName] = visible;
                // The flag is stored as a Boolean value, which ReadProperties unboxes again.
                newProperties.SetProperty(VisibilityValuePrefix + fieldName, visible);
            }

            return true;
        }

        protected override Boolean ReadProperties(IPropertySet propertySet)
        {
            try
            {
                // Cleared first so values from an earlier source do not carry over.
                this._savedFieldsVisibility.Clear();

                var propertyCount = propertySet.Count;

                object names, values;

                propertySet.GetAllProperties(out names, out values);
                var allPropertyNames = names as String[];
                if (allPropertyNames == null)
                {
                    return false;
                }

                var prefixLength = VisibilityValuePrefix.Length;

                var index = 0;

                while (index < propertyCount)
                {
                    var propertyName = allPropertyNames[index];

                    // Keys without this prefix, such as alias entries, are ignored.
                    if (propertyName.StartsWith(VisibilityValuePrefix))
                    {
                        var fieldName = propertyName.Substring(prefixLength);
                        // Unboxing throws if the stored value is not a Boolean, for example the
                        // string "True"; the catch logs it and returns false.
                        this._savedFieldsVisibility[fieldName] = (Boolean)propertySet.GetProperty(propertyName);
                    }

                    index++;
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, LogCategories.DEFAULT);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Empties both the saved values and the per-layer records, then lets the base clear its
        /// own data.
        /// </summary>
        protected override void clearLocalData()
        {
            this._savedFieldsVisibility.Clear();
            this._previousFieldsVisibility.Clear();

            base.clearLocalData();
        }

        #endregion

        #region methods

        private Boolean isLayerValid(object layer)
        {
            return layer is IFeatureLayer || layer is IStandaloneTable;
        }

        #endregion
    }
}
