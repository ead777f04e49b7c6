/*
 * Reads attribute values for requested fields from parsed KML objects, returning each as a boxed
 * object, or null when the source holds nothing for that field type. Three private ReadValue
 * overloads each cover one source: the general feature record, the importer's per-feature
 * attribute dictionary, and a ground overlay. The two public methods try one overload and then
 * another for every requested field. They keep only non-null results in a dictionary keyed by
 * field, so the order of the calls decides which source wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BriteTra.Executors.Kml.ImportFromKml;
using SoldeVik.Utils.Configurator.Configs;

namespace IxdaVan
{
    internal class AttributeValueResolver
    {
        /// <summary>
        /// Reads from the feature's own properties. Any field type without a case here yields null,
        /// which lets callers fall back to the other overloads.
        /// </summary>
        private static object ReadValue(AttributeField optField, KmlFeature metaRecords)
        {
            object retval = null;
            switch (optField.FieldType)
            {
                case AttributeFieldType.Name:
                    retval = metaRecords.Name;
                    break;

                case AttributeFieldType.Description:
                    retval = metaRecords.Description;
                    break;

                // Snippet is taken from the record's StyleUrl property.
                case AttributeFieldType.Snippet:
                    retval = metaRecords.StyleUrl;
                    break;

                case AttributeFieldType.Address:
                    retval = metaRecords.Address;
                    break;

                // When ExtendedData is not a TimeSpanValue, the field's declared default is
                // returned instead of null, so a caller's fallback overload is not consulted for
                // this type.
                case AttributeFieldType.TimeSpanBegin:
                    retval = metaRecords.ExtendedData is TimeSpanValue
                        ? ((TimeSpanValue) metaRecords.ExtendedData).Begin
                        : AttributeField.TimeSpanBeginField.DefaultValue;
                    break;

                case AttributeFieldType.TimeSpanEnd:
                    retval = metaRecords.ExtendedData is TimeSpanValue
                        ? ((TimeSpanValue) metaRecords.ExtendedData).End
                        : AttributeField.TimeSpanEndField.DefaultValue;
                    break;

                // Unlike the time-span cases, this returns null when ExtendedData is not a
                // TimeStampValue. ReadFeatureValues then goes on to the importer feature's
                // attribute dictionary for the value.
                case AttributeFieldType.TimeStampWhen:
                    retval = metaRecords.ExtendedData is TimeStampValue
                        ? ((TimeStampValue) metaRecords.ExtendedData).When
                        : null;
                    break;

                // Looks the field up by SchemaName with case-sensitive ordinal matching, in three
                // sources by precedence: feature schema data, then region levels, then region data
                // items. Only the first source whose Has flag is true is searched, so a miss there
                // returns null without trying the later sources.
                case AttributeFieldType.Schema:
                {
                    // Field types marked Schema that are not SchemaField instances carry no name
                    // to look up, so they yield null.
                    if (!(optField is SchemaField optField_TypedAsSchemaRecord))
                        break;

                    if (metaRecords.HasSchemaData)
                    {
                        var schemaEntryValue = metaRecords.SchemaData.FirstOrDefault(p => string.Equals(p.Name, optField_TypedAsSchemaRecord.SchemaName));
                        retval = schemaEntryValue == null ? (object) null : schemaEntryValue.Value;
                        break;
                    }

                    if (metaRecords.HasRegionLevels)
                    {
                        // Walks every schema data block in order and takes the first SimpleData
                        // with a matching name. The inner break leaves only the foreach, and the
                        // break after it leaves the case.
                        foreach (SchemaData schemaData in metaRecords.Region.SchemaDataList)
                        {
                            SimpleData simpleEntryValue = schemaData.Simples == null
                                ? null
                                : schemaData.Simples.FirstOrDefault(p => string.Equals(p.Name, optField_TypedAsSchemaRecord.SchemaName));
                            if (simpleEntryValue != null)
                            {
                                retval = simpleEntryValue.Value;
                                break;
                            }
                        }
                        break;
                    }

                    if (!metaRecords.HasRegionBounds)
                        break;
                    var dataEntryValue = metaRecords.Region.DataItems.FirstOrDefault(p => string.Equals(p.Name, optField_TypedAsSchemaRecord.SchemaName));
                    retval = dataEntryValue == null ? (object) null : dataEntryValue.Value;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Reads from the importer's attribute dictionary, keyed by field type. Name through
        /// TimeSpanEnd are deliberately null here because the first overload handles them.
        /// </summary>
        private static object ReadValue(AttributeField optField, KmlImporter.KmlFeature paramOptsRecord)
        {
            object retval = null;
            switch (optField.FieldType)
            {
                case AttributeFieldType.Name:
                    break;

                case AttributeFieldType.Description:
                    break;

                case AttributeFieldType.Snippet:
                    break;

                case AttributeFieldType.Address:
                    break;

                case AttributeFieldType.TimeSpanBegin:
                    break;

                case AttributeFieldType.TimeSpanEnd:
                    break;

                case AttributeFieldType.TimeStampWhen:
                    // A missing key falls back to the field's default. An entry that is present is
                    // returned as stored, even if it is null.
                    retval = paramOptsRecord.Attributes.ContainsKey(AttributeFieldType.TimeStampWhen)
                        ? paramOptsRecord.Attributes[AttributeFieldType.TimeStampWhen]
                        : AttributeField.TimeStampWhenField.DefaultValue;
                    break;

                case AttributeFieldType.Extrude:
                    retval = paramOptsRecord.Attributes.ContainsKey(AttributeFieldType.Extrude)
                        ? paramOptsRecord.Attributes[AttributeFieldType.Extrude]
                        : AttributeField.ExtrudeField.DefaultValue;
                    break;

                case AttributeFieldType.AltitudeMode:
                {
                    if (paramOptsRecord.Attributes.ContainsKey(AttributeFieldType.AltitudeMode))
                    {
                        // Converts the stored enum value to its member name, so the output holds a
                        // string such as the mode's name rather than a number. Enum.GetName
                        // returns null for a value that matches no member.
                        retval = Enum.GetName(typeof (ExtrudeAltMode),
                            paramOptsRecord.Attributes[AttributeFieldType.AltitudeMode]);
                    }
                    else
                        retval = AttributeField.AltitudeModeField.DefaultValue;

                    break;
                }

                case AttributeFieldType.Tessellate:
                    retval = paramOptsRecord.Attributes.ContainsKey(AttributeFieldType.Tessellate)
                        ? paramOptsRecord.Attributes[AttributeFieldType.Tessellate]
                        : AttributeField.TessellateField.DefaultValue;
                    break;

                case AttributeFieldType.Schema:
                    if (!(optField is SchemaField optField_TypedAsSchemaRecord))
                        break;
                    if (!paramOptsRecord.Attributes.ContainsKey(AttributeFieldType.Schema))
                        break;
                    {
                        // The Schema entry is expected to be a name-to-value dictionary; any other
                        // stored type makes this cast throw InvalidCastException. Names are
                        // matched with the dictionary's default comparer.
                        var selectedSchemaRecs = (Dictionary<string, object>)paramOptsRecord.Attributes[AttributeFieldType.Schema];
                        retval = selectedSchemaRecs.ContainsKey(optField_TypedAsSchemaRecord.SchemaName)
                            ? selectedSchemaRecs[optField_TypedAsSchemaRecord.SchemaName]
                            : null;
                        break;
                    }
            }
            return retval;
        }

        /// <summary>
        /// Supplies only the overlay-specific values (altitude mode name, altitude, draw order);
        /// every other field type yields null.
        /// </summary>
        private static object ReadValue(AttributeField optField, GroundOverlay metaRecords)
        {
            object retval = null;
            switch (optField.FieldType)
            {
                case AttributeFieldType.Name:
                    break;

                case AttributeFieldType.Description:
                    break;

                case AttributeFieldType.Snippet:
                    break;

                case AttributeFieldType.Address:
                    break;

                case AttributeFieldType.TimeSpanBegin:
                    break;

                case AttributeFieldType.TimeSpanEnd:
                    break;

                case AttributeFieldType.TimeStampWhen:
                    break;

                case AttributeFieldType.Extrude:
                    break;
                case AttributeFieldType.AltitudeMode:
                {
                    retval = Enum.GetName(typeof(ExtrudeAltMode), metaRecords.AltitudeMode);
                    break;
                }

                case AttributeFieldType.Altitude:
                    retval = metaRecords.Altitude;
                    break;

                case AttributeFieldType.DrawOrder:
                    retval = metaRecords.DrawOrder;
                    break;

                case AttributeFieldType.Tessellate:
                    break;

                case AttributeFieldType.Schema:
                    break;
            }

            return retval;
        }

        /// <summary>
        /// For each requested field, reads from the Placemark first and uses the importer feature
        /// only when that gives null. Null results are left out, so a field with no value is absent
        /// from the result rather than mapped to null. A field repeated in the list makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        internal static Dictionary<AttributeField, object> ReadFeatureValues(IReadOnlyList<AttributeField> paramBasicReqFields, Placemark paramBasicRecord, KmlImporter.KmlFeature paramOptsRecord)
        {
            var retval = new Dictionary<AttributeField, object>();

            foreach (AttributeField reqF in paramBasicReqFields)
            {
                object fieldVal = ReadValue(reqF, paramBasicRecord);
                if (fieldVal == null)
                    fieldVal = ReadValue(reqF, paramOptsRecord);
                if (fieldVal == null)
                    continue;
                retval.Add(reqF, fieldVal);
            }

            return retval;
        }

        /// <summary>
        /// The cast to KmlFeature selects the general-feature overload first, so name, description,
        /// time and schema values come from it. The GroundOverlay overload is used only where that
        /// returns null. Duplicate fields throw, as in ReadFeatureValues.
        /// </summary>
        internal static Dictionary<AttributeField, object> ReadGeometryValues(List<AttributeField> paramBasicReqFields, GroundOverlay paramBasicRecord)
        {
            var retval = new Dictionary<AttributeField, object>();

            foreach (AttributeField basicReqIt in paramBasicReqFields)
            {
                object fieldVal = ReadValue(basicReqIt, (KmlFeature) paramBasicRecord);
                if (fieldVal == null)
                    fieldVal = ReadValue(basicReqIt, paramBasicRecord);
                if (fieldVal == null)
                    continue;
                retval.Add(basicReqIt, fieldVal);
            }

            return retval;
        }
    }
}
