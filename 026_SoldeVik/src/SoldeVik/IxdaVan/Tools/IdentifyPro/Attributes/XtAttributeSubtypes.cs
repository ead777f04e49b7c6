/*
 * Immutable holders describing a geodatabase subtype: its code and name plus, per field, the
 * default value and the domain that applies under that subtype. Each value is set once in a
 * constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class Subtype
    {
        private readonly int code;
        private readonly string name;
        private readonly IReadOnlyList<SubtypeFieldInfo> fields;

        public Subtype(int code, String name, IReadOnlyList<SubtypeFieldInfo> fields)
        {
            this.code = code;
            this.fields = fields;
            this.name = name;
        }

        public int Code { get { return code; } }
        public string Name { get { return name; } }
        public IReadOnlyList<SubtypeFieldInfo> Fields { get { return fields; } }
    }

    public class SubtypeFieldInfo
    {
        private readonly string field;
        private readonly object defaultValue;
        /// <summary>
        /// Holds any FieldDomain, for example a CodedValueDictionary or a RangeDomain; it may be
        /// null, as nothing here checks.
        /// </summary>
        private readonly global::IxdaVan.FieldDomain domain;

        public SubtypeFieldInfo(string fieldName, object defaultValue, global::IxdaVan.FieldDomain domain)
        {
            this.field = fieldName;
            this.defaultValue = defaultValue;
            this.domain = domain;
        }

        public string Field { get { return field; } }
        public object DefaultValue { get { return defaultValue; } }
        public global::IxdaVan.FieldDomain Domain { get { return domain; } }
    }
}
