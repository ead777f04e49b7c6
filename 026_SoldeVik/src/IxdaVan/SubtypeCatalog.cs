/*
 * Builds an in-memory snapshot of a geodatabase subtype setup: the constructor walks every subtype
 * from the ISubtypes enumerator and, for every field in the given IFields, records that subtype's
 * default value and domain. Domains are wrapped as RangeDomain or CodedValueDictionary. The data
 * is read once at construction and then only exposed through getters.
 */
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace IxdaVan
{
    public class SubtypeCatalog
    {
        private readonly int _defaultSubtypeCode;
        private readonly string _subtypeFieldName;
        private readonly System.Collections.Generic.IList<Subtype> _subtypes;

        public SubtypeCatalog(ISubtypes subTypes, IFields fields)
        {
            _subtypeFieldName = subTypes.SubtypeFieldName;
            _defaultSubtypeCode = subTypes.DefaultSubtypeCode;
            _subtypes = new System.Collections.Generic.List<Subtype>();
            int subtypeCode;
            var enumSubtype = subTypes.Subtypes;
            // Reset rewinds the enumerator so the walk starts at the first subtype; Next gives the
            // code through the out parameter and returns a null name after the last subtype, which
            // ends the loop.
            enumSubtype.Reset();
            string subtypeName;
            while ((subtypeName = enumSubtype.Next(out subtypeCode)) != null)
            {
                var subtype = new System.Collections.Generic.List<SubtypeFieldInfo>();
                foreach (var field in fields.AsEnumerable())
                {
                    string fieldName;
                    object defaultValue;
                    FieldDomain xtDomain;
                    fieldName = field.Name;
                    defaultValue = subTypes.get_DefaultValue(subtypeCode, fieldName);
                    xtDomain = null;
                    // When there is no domain, xtDomain stays null, and so does any domain that is
                    // neither range nor coded-value; the range check comes first, so a domain
                    // implementing both interfaces ends up as a CodedValueDictionary.
                    var domain = subTypes.get_Domain(subtypeCode, fieldName);
                    if (domain != null)
                    {
                        var range = domain as IRangeDomain;
                        if(range != null)
                            xtDomain = new RangeDomain(range);
                        var codedValue = domain as ICodedValueDomain;
                        if (codedValue != null)
                            xtDomain = new CodedValueDictionary(codedValue, field.IsNullable);
                    }
                    // Every field gets an entry even without a domain, so each Subtype holds one
                    // SubtypeFieldInfo per field, in the order of fields.
                    subtype.Add(new SubtypeFieldInfo(fieldName, defaultValue, xtDomain));
                }
                _subtypes.Add(new Subtype(subtypeCode, subtypeName, subtype));
            }
        }

        public int DefaultSubtypeCode
        {
            get { return _defaultSubtypeCode; }
        }

        public string SubtypeFieldName
        {
            get { return _subtypeFieldName; }
        }

        public System.Collections.Generic.IList<Subtype> Subtypes
        {
            get { return _subtypes; }
        }
    }
}
