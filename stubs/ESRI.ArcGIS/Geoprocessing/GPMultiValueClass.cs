// Stand-in for the host's API (ESRI.ArcGIS.Geoprocessing.GPMultiValueClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GPMultiValueClass : IGPMultiValue
    {
        private readonly List<IGPValue> _values = new List<IGPValue>();

        public IGPDataType MemberDataType { get; set; }
        public IGPDataType DataType => new GPMultiValueTypeClass { MemberDataType = MemberDataType };
        public int Count => _values.Count;
        public IGPValue get_Value(int index) => _values[index];
        public void AddValue(IGPValue value) => _values.Add(value);
        public void Remove(int index) => _values.RemoveAt(index);
        public void Empty() => _values.Clear();
        public bool IsEmpty() => _values.Count == 0;

        /// <summary>
        /// The values' texts separated by semicolons, as the host writes a multivalue.
        /// </summary>
        public string GetAsText() => string.Join(";", _values.ConvertAll(v => v.GetAsText()));

        public IGPMessage SetAsText(string text)
        {
            _values.Clear();
            if (string.IsNullOrEmpty(text) || MemberDataType == null)
                return null;
            foreach (string part in text.Split(';'))
            {
                IGPValue value = MemberDataType.CreateValue(part);
                if (value == null)
                    return new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = part };
                _values.Add(value);
            }
            return null;
        }

        public IndexedProperty<int, IGPValue> Value => new IndexedProperty<int, IGPValue>(get_Value);
        public void Insert(int index, IGPValue value) => _values.Insert(index, value);
        public void RemoveValue(IGPValue value) => _values.Remove(value);
    }
}
