// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPValueBase): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>
    /// Stand-in helper: what the stand-in's single values share; a value is empty until it is set.
    /// </summary>
    public abstract class GPValueBase<T> : IGPValue
    {
        private bool _empty = true;
        private T _value;

        public T Value { get { return _value; } set { _value = value; _empty = false; } }
        public abstract IGPDataType DataType { get; }
        public void Empty() { _value = default(T); _empty = true; }
        public bool IsEmpty() => _empty;
        public string GetAsText() => _empty ? string.Empty : Format(_value);

        public IGPMessage SetAsText(string text)
        {
            if (string.IsNullOrEmpty(text)) { Empty(); return null; }
            T value;
            if (!TryParse(text, out value))
                return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = text };
            Value = value;
            return null;
        }

        protected abstract string Format(T value);
        protected abstract bool TryParse(string text, out T value);
    }
}
