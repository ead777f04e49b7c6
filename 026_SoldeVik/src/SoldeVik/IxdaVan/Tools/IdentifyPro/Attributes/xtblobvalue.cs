/*
 * Wraps an ArcObjects memory blob stream as an attribute value, taken either from an existing
 * stream or loaded from a file.
 */
using ESRI.ArcGIS.esriSystem;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes
{
    public class XtBlobValue : IXtAttributeValue
    {
        private readonly IMemoryBlobStream _value;

        internal XtBlobValue(IMemoryBlobStream value)
        {
            _value = value;
        }

        public XtBlobValue(string filePath)
        {
            _value = new MemoryBlobStreamClass();
            _value.LoadFromFile(filePath);
        }

        public object Value
        {
            get { return _value; }
        }

        public override bool Equals(object obj)
        {
            var other = obj as XtBlobValue;
            // Equality compares the wrapped stream by reference, so two wrappers of equal bytes in
            // different streams are not equal.
            return other != null && _value == other._value;
        }

        public override int GetHashCode()
        {
            var o = _value;
            // A null stream hashes to 0, which matches Equals treating two null streams as equal.
            return o == null ? 0 : o.GetHashCode();
        }
    }
}
