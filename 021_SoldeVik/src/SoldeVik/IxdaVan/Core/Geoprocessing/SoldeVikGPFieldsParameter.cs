/*
 * A geoprocessing parameter whose value is a two-column string table that pairs each key with a
 * field name. Its Domain is a composite of two coded-value domains: the first lists the allowed
 * keys and the second lists the field names offered for choice. The constructor builds that domain
 * and, for an enum KeyType, fills the keys from the enum values and installs the table data type
 * and an empty value table. Members that read or change rows fetch the table from GpValue, work on
 * it in place, then assign it back to GpValue. Keys are stored as ToString text and turned back
 * into keys by parseKey, while MakeValueValid drops rows with bad or repeated keys and fills empty
 * names from DefaultFieldNames.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// Enumeration field name settings collection parameter.
    /// </summary>
    /// <typeparam name="KeyType">Type of enumeration key to use for indexing settings.</typeparam>
    public sealed class SoldeVikGPFieldsParameter<KeyType> : SoldeVikGPParameterBase where KeyType : struct
    {
        /// <summary>
        /// Names used by MakeValueValid for rows whose field name is empty; setting the property
        /// also writes them into matching rows.
        /// </summary>
        private IDictionary<KeyType, string> defaultFieldNames;
        private IDictionary<KeyType, esriFieldType> fieldTypes;
        private IEnumerable<string> reservedFieldNames;

        #region Constructors

        public SoldeVikGPFieldsParameter()
            : this(string.Empty, string.Empty)
        {
        }

        public SoldeVikGPFieldsParameter(string name, string displayName)
        {
            this.ParameterType = esriGPParameterType.esriGPParameterTypeRequired;
            // Domain must be set before SetAvailableKeys runs, because codedValueKeyDomain casts
            // Domain to a composite domain and reads its first slot.
            this.Domain = this.domainSetup();
            // For a non-enum KeyType, no keys, data type or value table are set here.
            if (typeof(KeyType).IsEnum)
            {
                this.SetAvailableKeys(typeof(KeyType).GetEnumValues().Cast<KeyType>());
                this.WriteDataTypeDefinition(Resources.SoldeVikGPFieldsParameter_KeyCaptionColumnDefaultCaption, Resources.SoldeVikGPFieldsParameter_FieldNameColumnDefaultCaption);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets available field keys to use.
        /// </summary>
        public IEnumerable<KeyType> AvailableKeys
        {
            get 
            {
                // Keys are read back from the first coded-value domain rather than from a stored
                // list, so this yields nothing when Domain is not composite, has no domains, or
                // its first slot is not a coded-value domain.
                IGPCompositeDomain compositeDomain = this.Domain as IGPCompositeDomain;
                if (compositeDomain == null || compositeDomain.Count <= 0)
                    yield break;

                IGPCodedValueDomain codedValueDomain = compositeDomain.get_Domain(0) as IGPCodedValueDomain;
                if (codedValueDomain == null)
                    yield break;

                for (int codeIndex = 0; codeIndex < codedValueDomain.CodeCount; codeIndex++)
                {
                    KeyType key;
                    // Codes that do not parse into a key are skipped without error.
                    if (parseKey(codedValueDomain.get_Value(codeIndex).GetAsText(), out key))
                        yield return key;
                }
            }
            set
            {
                IGPValue gpValue = this.GpValue;
                IGPValueTable currentTable = (IGPValueTable)gpValue;
                // Keys are compared as ToString text, the same form addKey writes into column 0.
                var keys = new HashSet<string>(value.Select(key => key.ToString()));

                bool itemRemoved = false;
                for (var recordIndex = 0; recordIndex < currentTable.RecordCount; recordIndex++)
                {
                    var keyValue = getKey(currentTable, recordIndex);
                    if (!keys.Contains(keyValue))
                    {
                        itemRemoved = true;
                        // The post-decrement makes the loop revisit the same position, which now
                        // holds the next record; removing at index 2 sets it to 1, and the
                        // increment brings it back to 2.
                        currentTable.RemoveRecord(recordIndex--);
                    }
                }

                // GpValue is reassigned only when at least one row was dropped.
                if (itemRemoved)
                    this.GpValue = gpValue;

                // The supplied sequence is enumerated twice, here and when building the set above,
                // so it should yield the same keys both times.
                this.SetAvailableKeys(value);
            }
        }

        public IDictionary<KeyType, string> DefaultFieldNames
        {
            get
            {
                return this.defaultFieldNames;
            }
            set
            {
                this.defaultFieldNames = value;
                // Only rows already in the table get their names changed; keys with no row are not
                // added, and a null value throws in the foreach.
                this.UpdateFieldNames(this.defaultFieldNames);
            }
        }

        public IDictionary<KeyType, esriFieldType> FieldTypes
        {
            get
            {
                return this.fieldTypes;
            }
            set
            {
                this.fieldTypes = value;
            }
        }

        public IEnumerable<string> ReservedFieldNames
        {
            get
            {
                return this.reservedFieldNames;
            }
            set
            {
                this.reservedFieldNames = value;
            }
        }

        /// <summary>
        /// Gets or sets field names collection.
        /// </summary>
        public IDictionary<KeyType, string> FieldNames
        {
            get
            {
                IGPValue gpValue = this.GpValue;
                IGPValueTable keysValueTable = (IGPValueTable)gpValue;
                int recordCount = keysValueTable.RecordCount;
                IDictionary<KeyType, string> usedFieldNames = new Dictionary<KeyType, string>(recordCount);
                for (int recordIndex = 0; recordIndex < recordCount; recordIndex++)
                {
                    string fieldName = getFieldName(keysValueTable, recordIndex);
                    // Rows with an empty name are left out, so the result holds only keys that
                    // have a field name.
                    if (string.IsNullOrEmpty(fieldName))
                        continue;

                    KeyType resolvedKey;
                    if (!parseKey(getKey(keysValueTable, recordIndex), out resolvedKey))
                        continue;

                    // Add throws if two rows parse to the same key; MakeValueValid removes such
                    // repeats.
                    usedFieldNames.Add(resolvedKey, fieldName);
                }

                return usedFieldNames;
            }
            set
            {
                IGPValue gpValue = this.GpValue;
                // Each pair below is appended as a new record through addKey, key text in column 0
                // and name in column 1.
                this.EmptyGpValue(ref gpValue);

                IGPValueTable keysValueTable = (IGPValueTable)gpValue;
                foreach (var field in value)
                    addKey(keysValueTable, field.Key, field.Value);
                this.GpValue = gpValue;
            }
        }

        public void UpdateFieldNames(IDictionary<KeyType, string> fieldNames)
        {
            IGPValue gpValue = this.GpValue;
            IGPValueTable keysValueTable = (IGPValueTable)gpValue;

            // setFieldName updates only the first row whose key text matches.
            foreach (var field in fieldNames)
                setFieldName(keysValueTable, field.Key, field.Value);

            this.GpValue = gpValue;
        }

        public void MakeValueValid()
        {
            // The allowed keys come from the key domain, as read by AvailableKeys.
            HashSet<KeyType> availableKeys = new HashSet<KeyType>(this.AvailableKeys);
            HashSet<KeyType> usedKeys = new HashSet<KeyType>();

            IGPValue gpValue = this.GpValue;
            IGPValueTable keysValueTable = (IGPValueTable)gpValue;

            KeyType key;
            for (var index = 0; index < keysValueTable.RecordCount; index++)
            {
                // A row is removed if its key does not parse, is not allowed, or was already seen,
                // so the first occurrence wins; with rows A, B, A the third is dropped.
                if (!parseKey(getKey(keysValueTable, index), out key) || !availableKeys.Contains(key) || usedKeys.Contains(key))
                    keysValueTable.RemoveRecord(index--);

                else
                {
                    string fieldName = getFieldName(keysValueTable, index);
                    if (string.IsNullOrEmpty(fieldName))
                        fieldName = this.DefaultFieldNames[key];

                    // Writing the name back stores the trimmed or defaulted text in column 1.
                    keysValueTable.SetValue(index, 1,
                        new GPStringClass() { Value = fieldName });
                    usedKeys.Add(key);
                }
            }

            this.GpValue = gpValue;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The data type declares two string columns with the given captions, and the value table
        /// gets two matching string columns so that two-value records fit it.
        /// </summary>
        private void WriteDataTypeDefinition(string keyTypeName, string fieldTypeName)
        {
            var stringType = new GPStringTypeClass();

            var tableType = new GPValueTableTypeClass();
            tableType.AddDataType(stringType, keyTypeName, 100, null);
            tableType.AddDataType(stringType, fieldTypeName, 100, null);

            this.DataType = tableType;

            var valueTable = new GPValueTableClass();
            valueTable.AddDataType(stringType);
            valueTable.AddDataType(stringType);

            this.GpValue = valueTable;
        }

        /// <summary>
        /// The order matters: slot 0 holds the keys and slot 1 the field names, as read by
        /// codedValueKeyDomain and codedValueFieldDomain.
        /// </summary>
        private IGPDomain domainSetup()
        {
            IGPCompositeDomain compositeDomain = new GPCompositeDomainClass();
            compositeDomain.AddDomain(new GPCodedValueDomainClass());
            compositeDomain.AddDomain(new GPCodedValueDomainClass());

            return compositeDomain;
        }

        private IGPCodedValueDomain codedValueKeyDomain
        {
            get
            {
                return ((IGPCompositeDomain)this.Domain).get_Domain(0) as IGPCodedValueDomain;
            }
        }


        private IGPCodedValueDomain codedValueFieldDomain
        {
            get
            {
                return ((IGPCompositeDomain)this.Domain).get_Domain(1) as IGPCodedValueDomain;
            }
        }

        /// <summary>
        /// Sets available enumerated type key values.
        /// </summary>
        /// <param name="fieldKeys">Enumerated type values collection. Each value on this collection should be unique.</param>
        public void SetAvailableKeys(IEnumerable<KeyType> fieldKeys)
        {
            IGPCodedValueDomain codedValueDomain = this.codedValueKeyDomain;
            // Emptying first makes each call replace the key list, and a null argument leaves it
            // empty.
            codedValueDomain.Empty();
            if (fieldKeys == null)
                return;

            foreach (var key in fieldKeys)
                codedValueDomain.AddStringCode(key.ToString(), key.ToString() + Resources.SoldeVikGPFieldsParameter_Description);
        }

        /// <summary>
        /// Sets predefined feature layer field names list (fields to choose form).
        /// </summary>
        /// <param name="fieldNames">Field names.</param>
        public void SetAvailableFields(IEnumerable<string> fieldNames)
        {
            IGPCodedValueDomain codedValueDomain = this.codedValueFieldDomain;
            // As with keys, the list is replaced, and each field name serves as both code and
            // description.
            codedValueDomain.Empty();
            if (fieldNames == null)
                return;
            
            foreach (var field in fieldNames)
                codedValueDomain.AddStringCode(field, field);
        }

        private static string getKey(IGPValueTable keysValueTable, int index)
        {
            // Both getters trim the cell text, so surrounding spaces do not affect matching or the
            // empty-name checks.
            return keysValueTable.GetValue(index, 0).GetAsText().Trim();
        }

        private static string getFieldName(IGPValueTable keysValueTable, int index)
        {
            return keysValueTable.GetValue(index, 1).GetAsText().Trim();
        }

        private static void addKey(IGPValueTable keysValueTable, KeyType key, string fieldName)
        {
            var record = new ESRI.ArcGIS.esriSystem.ArrayClass();
            // Values must be added in column order, key first and field name second.
            record.Add(new GPStringClass() { Value = key.ToString() });
            record.Add(new GPStringClass() { Value = fieldName });

            keysValueTable.AddRecord(record);
        }

        private static void setFieldName(IGPValueTable keysValueTable, KeyType key, string fieldName)
        {
            for (var index = 0; index < keysValueTable.RecordCount; index++)
            {
                // Unlike getKey, this comparison does not trim, so a key cell with surrounding
                // spaces is not matched.
                if (((IGPValue)keysValueTable.GetRecord(index).get_Element(0)).GetAsText() != key.ToString())
                    continue;

                keysValueTable.SetValue(index, 1, 
                    new GPStringClass() { Value = fieldName });
                break;
            }
        }

        private static bool parseKey(string keyValue, out KeyType key)
        {
            if (typeof(KeyType).IsEnum)
                return Enum.TryParse<KeyType>(keyValue, true, out key);

            // A non-enum key is built through a constructor that takes one string, and Activator
            // throws if KeyType has none; otherwise the result is always reported as parsed.
            key = (KeyType)Activator.CreateInstance(typeof(KeyType), new object[] { keyValue });
            return true;
        }

        #endregion
    }
}
