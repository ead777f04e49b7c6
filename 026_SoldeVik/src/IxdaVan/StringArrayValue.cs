using System;
using System.Linq;
using System.Xml.Linq;

using SoldeVik.GPX;

namespace IxdaVan
{
    /// <summary>
    /// Holds a string array that it writes as a container element with one child per value and
    /// reads back from those children. ToString and FromString use the same looked-up separator.
    /// Empty entries are removed on splitting, so empty values do not survive a string round trip.
    /// </summary>
    class StringArrayValue : IXmlPersistable, IStringRoundTrip
    {
        public string[] Values { get; set; }
        public XElement Serialize(XNamespace ns = null)
        {
            var root = GpxSchemaBuilder.CreateElementInNamespace(ns, StringLookup.Decrypt("", 58803));
            if (Values != null)
                for (int i = 0; i < Values.Length; i++)
                    root.Add(GpxSchemaBuilder.CreateElementInNamespaceWithValue(ns, StringLookup.Decrypt("", 58840), Values[i]));
            return root;
        }
        public void Deserialize(XElement element)
        {
            if (element == null) return;
            Values = element.ChildrenNamed(StringLookup.Decrypt("", 58840)).Select(x => x.Value).ToArray();
        }
        public override string ToString()
        {
            // Null rather than an empty string distinguishes never-set values.
            if (Values == null) return null;
            return string.Join(StringLookup.Decrypt("", 57838), Values);
        }

        public void FromString(string str)
        {
            // Null or blank input leaves Values as it was, which is null for a new instance.
            if (string.IsNullOrWhiteSpace(str)) return;
            try { Values = str.Split(new string[] { StringLookup.Decrypt("", 57838) }, StringSplitOptions.RemoveEmptyEntries); } catch { }
        }
    }
}
