/*
 * Turns the values of one row into the cells an exporter writes, optionally replacing coded values
 * with their domain descriptions and subtype codes with subtype names. The manager caches subtype
 * names in its constructor and builds a code-to-name map for each coded-value domain the first
 * time it is used, so later rows reuse these lookups. FillWithValues walks the field list in
 * order, fills the caller's values array position by position and flags the positions that
 * received a description or replacement text instead of the raw value.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Logging;

namespace BriteTra.Executors
{
    public abstract partial class ExportAttributesToFileExecutor
    {
        protected internal class ValueManager
        {
            /// <summary>
            /// Created lazily by GetDomainValues and keyed by the domain object, so each distinct
            /// domain instance gets its own map.
            /// </summary>
            private Dictionary<ICodedValueDomain, DomainValueMap> _domainValues;
            private readonly bool _exportDomainAndSubtypeDescriptions;
            private readonly IReadOnlyList<FieldInfo> _fieldsInfo;
            /// <summary>
            /// Maps subtype code to name; stays null unless the table has subtypes and descriptions
            /// are requested.
            /// </summary>
            private readonly Dictionary<int, string> _subtypeValues;
            private readonly ISubtypes _subtypes;
            /// <summary>
            /// True only when the table actually has subtypes; it selects the subtype-aware branch
            /// of FillWithValues.
            /// </summary>
            private readonly bool _useDomainValues;

            /// <summary>
            /// Shared empty map returned for null domains and for domains that are not coded-value
            /// domains.
            /// </summary>
            private DomainValueMap _defaultSubtypeValue;

            /// <summary>
            /// Without subtypes the constructor stops before building the cache; a repeated subtype
            /// code would make Add throw ArgumentException.
            /// </summary>
            internal ValueManager(bool exportDomainAndSubtypeDescriptions, ISubtypes feature,
                                  IReadOnlyList<FieldInfo> fieldsInfo)
            {
                _exportDomainAndSubtypeDescriptions = exportDomainAndSubtypeDescriptions;
                _subtypes = feature;
                _fieldsInfo = fieldsInfo;

                // prepare subtype storage
                _useDomainValues = _subtypes != null && _subtypes.HasSubtype;
                if (!_useDomainValues)
                {
                    return;
                }
                if (_exportDomainAndSubtypeDescriptions)
                {
                    _subtypeValues = new Dictionary<int, string>();
                    foreach (var subtypeValue in GetSubtypeValues(_subtypes))
                    {
                        _subtypeValues.Add(subtypeValue.Key, subtypeValue.Value);
                    }
                }
            }

            /// <summary>
            /// values must not be longer than the field list, because position i is filled from
            /// _fieldsInfo[i] and read at that field's index. There are three branches:
            /// descriptions with subtypes, descriptions from each field's own domain, and raw
            /// values with a DateTime adjustment.
            /// </summary>
            public void FillWithValues(object[] values, IRow row, bool convertToString, out bool[] descriptionsExported)
            {
                descriptionsExported = new bool[values.Length];
                if (_exportDomainAndSubtypeDescriptions)
                {
                    if (_useDomainValues)
                    {
                        var subtypeFieldIndex = _subtypes.SubtypeFieldIndex;
                        var subtypeValue = row.get_Value(subtypeFieldIndex);
                        string subtypeDescription;
                        var subtypeDescriptionExists = TryGetSubtypeDescription(subtypeValue, out subtypeDescription);
                        for (var i = 0; i < values.Length; i++)
                        {
                            var fieldInfo = _fieldsInfo[i];
                            var value = row.get_Value(fieldInfo.Index);
                            // When the row's subtype code has no known name, for instance when the
                            // subtype field is null, no domain lookups are made and every field
                            // keeps its raw or string value.
                            if (subtypeDescriptionExists)
                            {
                                if (fieldInfo.Index == subtypeFieldIndex)
                                {
                                    if (subtypeDescription != null)
                                    {
                                        values[i] = subtypeDescription;
                                        descriptionsExported[i] = true;
                                        continue;
                                    }
                                }
                                else
                                {
                                    // The domain is looked up from this row's subtype code and the
                                    // field's name, not taken from the field itself, because
                                    // domains can differ per subtype.
                                    var domain = _subtypes.get_Domain(Convert.ToInt32(subtypeValue), fieldInfo.Field.Name);
                                    var domainValues = GetDomainValues(domain);
                                    if (!domainValues.IsEmpty)
                                    {
                                        string descriptionFromDomain;
                                        var exportedDescriptionFromDomain = domainValues.TryGetDescription(value, out descriptionFromDomain);
                                        if (exportedDescriptionFromDomain && descriptionFromDomain != null)
                                        {
                                            values[i] = descriptionFromDomain;
                                            descriptionsExported[i] = true;
                                            continue;
                                        }
                                    }
                                }
                            }
                            // Reached when no description applied; convertToString chooses between
                            // the field's text form and the raw value.
                            values[i] = convertToString ? fieldInfo.AsString(value) : value;
                        }
                        return;
                    }
                    for (var i = 0; i < values.Length; i++)
                    {
                        var fieldInfo = _fieldsInfo[i];
                        var value = row.get_Value(fieldInfo.Index);
                        var domainValues = GetDomainValues(fieldInfo.Field.Domain);
                        if (domainValues.IsEmpty)
                        {
                            values[i] = convertToString ? fieldInfo.AsString(value) : value;
                            continue;
                        }
                        string descriptionFromDomain;
                        var exportedDescriptionFromDomain = domainValues.TryGetDescription(value, out descriptionFromDomain);
                        if (exportedDescriptionFromDomain && descriptionFromDomain != null)
                        {
                            values[i] = descriptionFromDomain;
                            descriptionsExported[i] = true;
                        }
                        else
                        {
                            values[i] = convertToString ? fieldInfo.AsString(value) : value;
                        }
                    }
                    return;
                }
                for (var i = 0; i < values.Length; i++)
                {
                    var fieldInfo = _fieldsInfo[i];
                    var value = row.get_Value(fieldInfo.Index);
                    values[i] = convertToString ? fieldInfo.AsString(value) : value;

                    // Dates are adjusted only in the branch without descriptions, based on their
                    // OLE Automation number. Below 2 they become the field's string form and are
                    // flagged as if described. From 61 up they stay DateTime. In between they move
                    // back one day; for example, a date with number 30 is exported as the day
                    // before. In the last two cases the DateTime replaces any string built above,
                    // even when convertToString is set.
                    if (!(value is DateTime))
                    {
                        continue;
                    }

                    var d = (DateTime) value;
                    var f = d.ToOADate();
                    if (f < 2)
                    {
                        values[i] = fieldInfo.AsString(d);
                        descriptionsExported[i] = true;
                        continue;
                    }
                    if (f >= 61)
                    {
                        values[i] = d;
                        continue;
                    }

                    values[i] = d.AddDays(-1);
                }
            }

            /// <summary>
            /// Never returns null, so callers can test IsEmpty directly; a domain seen again reuses
            /// its cached map.
            /// </summary>
            private DomainValueMap GetDomainValues(IDomain domain)
            {
                if (domain != null && domain.Type == esriDomainType.esriDTCodedValue)
                {
                    var codedDomain = (ICodedValueDomain) domain;
                    if (_domainValues == null)
                    {
                        _domainValues = new Dictionary<ICodedValueDomain, DomainValueMap>();
                    }

                    DomainValueMap values;
                    if (!_domainValues.TryGetValue(codedDomain, out values))
                    {
                        _domainValues[codedDomain] = values = new DomainValueMap(codedDomain);
                    }
                    return values;
                }
                if (_defaultSubtypeValue == null)
                {
                    _defaultSubtypeValue = new DomainValueMap();
                }
                return _defaultSubtypeValue;
            }

            /// <summary>
            /// Only short or int values qualify, so DBNull or other types report no description;
            /// name stays null whenever the lookup fails.
            /// </summary>
            private bool TryGetSubtypeDescription(object value, out string name)
            {
                name = null;
                return _subtypeValues != null && _subtypeValues.Count != 0 && (value is short || 
                       value is int) && _subtypeValues.TryGetValue(Convert.ToInt32(value), out name);
            }

            #region Nested type: DomainValueMap

            /// <summary>
            /// Maps code values to names for one coded-value domain; the parameterless constructor
            /// creates the empty map.
            /// </summary>
            internal class DomainValueMap
            {
                private readonly Dictionary<object, string> _codeValues;
                private readonly Type _type;

                public DomainValueMap()
                {
                    IsEmpty = true;
                }

                public DomainValueMap(ICodedValueDomain codedDomain)
                {
                    IsEmpty = codedDomain == null || codedDomain.CodeCount == 0;
                    if (IsEmpty)
                    {
                        return;
                    }
                    // Codes are stored as boxed keys, and the runtime type of the first code is
                    // kept for converting lookups; a duplicate code would make Add throw.
                    _codeValues = new Dictionary<object, string>();
                    for (var index = 0; index < codedDomain.CodeCount; index++)
                    {
                        if (_type == null)
                        {
                            _type = codedDomain.get_Value(index).GetType();
                        }
                        _codeValues.Add(codedDomain.get_Value(index), codedDomain.get_Name(index));
                    }
                }

                public bool IsEmpty { get; private set; }

                public bool TryGetDescription(object value, out string description)
                {
                    description = null;
                    if (value == null || IsEmpty)
                    {
                        return false;
                    }

                    object newValue = value;
                    try
                    {
                        // Boxed values of different numeric types are not equal as dictionary
                        // keys, so an int 3 from a row would miss a short 3 code until it is
                        // converted to the code type. If conversion fails, the error is logged and
                        // the original value is looked up, which matches only a code of the same
                        // runtime type.
                        newValue = Convert.ChangeType(value, _type);
                    }
                    catch (Exception exception)
                    {
                        Logger.Error(
                            "Value {0} cannot be converted to type {1} because error ({2}) occured, skipping conversion",
                            new object[] {exception});
                    }

                    return _codeValues.TryGetValue(newValue, out description);
                }
            }
            #endregion Nested type: DomainValueMap

            #region Subtype values
            /// <summary>
            /// Lazy iterator: the enumerator is reset before reading, each code comes from the out
            /// parameter of Next, and iteration ends when Next returns a null name.
            /// </summary>
            private static IEnumerable<KeyValuePair<int, string>> GetSubtypeValues(ISubtypes subtypes)
            {
                if (subtypes == null || !subtypes.HasSubtype)
                {
                    yield break;
                }

                var enumSubtype = subtypes.Subtypes;
                if (enumSubtype == null)
                {
                    yield break;
                }

                enumSubtype.Reset();
                string subtypeName;
                int subtypeCode;
                while ((subtypeName = enumSubtype.Next(out subtypeCode)) != null)
                {
                    yield return new KeyValuePair<int, string>(subtypeCode, subtypeName);
                }
            }
            #endregion Subtype values
        }
    }
}
