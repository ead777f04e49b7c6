// Stand-in for the host's API (ESRI.ArcGIS.Geodatabase.GPCodedValueDomainClass): a plain interface or class written from the suite's and the start's calls; no GIS engine.
using System.Collections.Generic;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.Geodatabase
{
    public class GPCodedValueDomainClass : IGPCodedValueDomain
    {
        private readonly List<KeyValuePair<IGPValue, string>> _codes = new List<KeyValuePair<IGPValue, string>>();

        public int CodeCount => _codes.Count;
        public IndexedProperty<int, IGPValue> Value => new IndexedProperty<int, IGPValue>(get_Value);
        public void AddCode(IGPValue value, string name) => _codes.Add(new KeyValuePair<IGPValue, string>(value, name));
        public void AddStringCode(string value, string name) => AddCode(new GPStringClass { Value = value }, name);
        public void DeleteCode(IGPValue value) => _codes.RemoveAll(c => c.Key.GetAsText() == value.GetAsText());
        public void Empty() => _codes.Clear();
        public string FindName(IGPValue value) => _codes.Find(c => c.Key.GetAsText() == value.GetAsText()).Value;
        public IGPValue FindValue(string name) => _codes.Find(c => c.Value == name).Key;
        public string get_Name(int index) => _codes[index].Value;
        public IGPValue get_Value(int index) => _codes[index].Key;

        /// <summary>
        /// A value is a member where one of the codes has its text.
        /// </summary>
        public IGPMessage MemberOf(IGPValue value) =>
            FindName(value) != null ? null : new GPMessageClass { Type = esriGPMessageType.esriGPMessageTypeError, Description = value.GetAsText() };
    }
}
