/*
 * Copies the per-field number formats of feature layers and standalone tables from one layer to
 * others. WriteProperties reads the format of every numeric field of a source layer into the
 * numberFormats map and into a property set, and ReadProperties can instead rebuild that map from
 * such a set. SetOnline applies the map to a target layer, first saving each field's current
 * format per layer in savedNumberFormats, so that RestoreLayerState can put the originals back.
 * ResetState empties both maps. Fields are matched by upper-cased name, so formats carry over
 * between layers whose field names differ only in case.
 */
using System;
using System.Collections.Generic;

using log4net;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using SoldeVik.IxdaVan.Logging;

namespace IxdaVan
{
    class FieldNumberFormatPage : LayerPropertiesTool
    {
        /// <summary>
        /// Same text as the key passed to the base constructor and the first segment of every
        /// property name written here.
        /// </summary>
        public const string FieldsNumberFormatKey = "FIELDS_NUMBER_FORMAT";
        /// <summary>
        /// Second segment of the property names: a field AREA is stored under
        /// FIELDS_NUMBER_FORMAT\NUMBER_FORMAT_VALUE_AREA.
        /// </summary>
        protected const string NumberFormatValuePrefix = "NUMBER_FORMAT_VALUE_";

        public FieldNumberFormatPage()
            : base("FIELDS_NUMBER_FORMAT")
        {
        }

        public override string Caption
        {
            get
            {
                return BriteTra.Resources.Resource.CopyLayerProperties_FieldsNumberFormat;
            }
        }

        /// <summary>
        /// Each capability check adds the layer-type test to the base result, so layers other than
        /// feature layers and standalone tables are excluded.
        /// </summary>
        public override bool CanRead(object layer)
        {
            return base.CanRead(layer) && SupportsNumberFormat(layer);
        }
        public override bool IsLayerSupported(object layer)
        {
            return base.IsLayerSupported(layer) && SupportsNumberFormat(layer);
        }
        public override bool CanRestore(object layer)
        {
            return base.CanRestore(layer) && SupportsNumberFormat(layer);
        }
        /// <summary>
        /// Returns false for objects without ITableFields, and otherwise returns true even when no
        /// field matched a copied format.
        /// </summary>
        protected override bool SetOnline(object layer)
        {
            if (!(layer is ITableFields tableFields))
            {
                return false;
            }

            // A previous snapshot for this layer is cleared so that the saved originals reflect
            // only this call.
            if (savedNumberFormats.ContainsKey(layer))
            {
                savedNumberFormats[layer].Clear();
            }

            for (int i = 0; i < tableFields.FieldCount; i++)
            {
                IFieldInfo fieldInfo = tableFields.get_FieldInfo(i);
                IField field = tableFields.get_Field(i);
                if (!SupportsNumberFormat(field))
                {
                    continue;
                }

                string fieldName = field.Name.ToUpper();
                INumberFormat numberFormat = fieldInfo.NumberFormat;
                // The per-layer map is created lazily, so a layer with no numeric fields gets no
                // entry.
                if (!savedNumberFormats.ContainsKey(layer))
                {
                    savedNumberFormats[layer] = new Dictionary<string, INumberFormat>();
                }

                // The original is saved before it is overwritten so that RestoreLayerState can
                // undo the change, and fields absent from numberFormats keep their own format.
                savedNumberFormats[layer][fieldName] = numberFormat;
                if (numberFormats.ContainsKey(fieldName))
                {
                    fieldInfo.NumberFormat = numberFormats[fieldName];
                }

            }
            return true;
        }

        protected override void RestoreLayerState(object layer)
        {
            if (!(layer is ITableFields tableFields))
            {
                return;
            }

            for (int i = 0; i < tableFields.FieldCount; i++)
            {
                IFieldInfo fieldInfo = tableFields.get_FieldInfo(i);
                IField field = tableFields.get_Field(i);
                if (!SupportsNumberFormat(field))
                {
                    continue;
                }

                string fieldName = field.Name.ToUpper();
                // Fields that were not snapshotted by SetOnline are left unchanged.
                if (!savedNumberFormats[layer].ContainsKey(fieldName))
                {
                    continue;
                }

                fieldInfo.NumberFormat = savedNumberFormats[layer][fieldName];
            }
        }

        protected override bool WriteProperties(object layer, IPropertySet properties)
        {
            if (!(layer is ITableFields tableFields))
            {
                return false;
            }

            // Cleared first so that formats from an earlier source layer don't carry into this
            // copy.
            numberFormats.Clear();

            for (int i = 0; i < tableFields.FieldCount; i++)
            {
                IFieldInfo fieldInfo = tableFields.get_FieldInfo(i);
                IField field = tableFields.get_Field(i);
                if (!SupportsNumberFormat(field))
                {
                    continue;
                }

                string fieldName = field.Name.ToUpper();
                INumberFormat numberFormat = fieldInfo.NumberFormat;
                numberFormats[fieldName] = numberFormat;
                // The format object itself is stored, keyed by the prefixed upper-case field name.
                properties.SetProperty("FIELDS_NUMBER_FORMAT\\NUMBER_FORMAT_VALUE_" + fieldName, numberFormat);
            }

            return true;
        }
        protected override bool ReadProperties(IPropertySet properties)
        {
            try
            {
                numberFormats.Clear();

                string[] propertyNames;
                int propertiesCount = properties.Count;

                // Only the names are used; each value is fetched individually below once its name
                // passes the prefix test.
                properties.GetAllProperties(out object names, out _);
                propertyNames = names as string[];

                // Entries written by other pages sharing the same property set fail the prefix
                // test and are skipped.
                for (int i = 0; i < propertiesCount; i++)
                {
                    string propertyName = propertyNames[i];
                    if (!propertyName.StartsWith("FIELDS_NUMBER_FORMAT\\NUMBER_FORMAT_VALUE_"))
                    {
                        continue;
                    }

                    // Strips the prefix, so ..._AREA yields AREA, which is already upper case
                    // because WriteProperties wrote it that way.
                    int numberOfCharacters = "FIELDS_NUMBER_FORMAT\\NUMBER_FORMAT_VALUE_".Length;
                    string fieldName = propertyName.Substring(numberOfCharacters);
                    numberFormats[fieldName] = (INumberFormat)properties.GetProperty(propertyName);
                }

                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a value that is not an INumberFormat, is logged and
                // reported as false, and numberFormats keeps whatever entries were read before the
                // failure.
                Logger.Error(ex, "UNABLE TO COPY THE NUMBER FORMATS OF THE LAYERS");
            }
            return false;
        }
        protected override void ResetState()
        {
            numberFormats.Clear();
            savedNumberFormats.Clear();

            base.ResetState();
        }
        private bool SupportsNumberFormat(object layer)
        {
            return layer is IFeatureLayer || layer is IStandaloneTable;
        }
        /// <summary>
        /// Only integer, small integer, object ID, double and single fields count as numeric here,
        /// and every loop skips text, date and other types.
        /// </summary>
        private bool SupportsNumberFormat(IField field)
        {
            esriFieldType fieldType = field.Type;

            return fieldType == esriFieldType.esriFieldTypeInteger
                || fieldType == esriFieldType.esriFieldTypeSmallInteger
                || fieldType == esriFieldType.esriFieldTypeOID
                || fieldType == esriFieldType.esriFieldTypeDouble
                || fieldType == esriFieldType.esriFieldTypeSingle;
        }
        /// <summary>
        /// Original formats per target layer, keyed by the layer object and then by upper-case
        /// field name.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<object, System.Collections.Generic.Dictionary<string, INumberFormat>> savedNumberFormats = new System.Collections.Generic.Dictionary<object, System.Collections.Generic.Dictionary<string, INumberFormat>>();
        /// <summary>
        /// Formats to apply, keyed by upper-case field name and filled from the source layer or
        /// from a property set.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<string, INumberFormat> numberFormats = new System.Collections.Generic.Dictionary<string, INumberFormat>();
    }




}
