/*
 * Holds a geoprocessing parameter whose value is a list of strings, each one a key for a layer
 * registered through AddLayer. AddLayer puts the key into a coded-value domain and a key-to-layer
 * dictionary. SelectLayer looks the key up in that domain and appends it to the multivalue held in
 * GpValue. Layers then maps the selected strings back to layer objects through the dictionary.
 * AddLayer must run before a key can be selected or resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    public sealed class SoldeVikGPMultiLayerParameter : SoldeVikGPParameterBase
    {
        private readonly IGPDataType _dataType;
        /// <summary>
        /// Key-to-layer lookup that Layers resolves selected strings against. AddLayer keeps it in
        /// step with the domain codes, and Clear replaces it together with the domain.
        /// </summary>
        private Dictionary<string, ILayer> _lyrDict = new Dictionary<string, ILayer>();

        public SoldeVikGPMultiLayerParameter() : this(string.Empty, string.Empty, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }
        public SoldeVikGPMultiLayerParameter(string name, string displayName) : this(name, displayName, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }
        public SoldeVikGPMultiLayerParameter(string name, string displayName, esriGPParameterType type) : this(name, displayName, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }
        public SoldeVikGPMultiLayerParameter(string name, string displayName, esriGPParameterType type, esriGPParameterDirection direction):base(name, displayName)
        {
            // Each member of the multivalue is a composite type holding a single string type, so
            // selections are stored as the layer keys.
            _dataType = new GPCompositeDataTypeClass();
            ((IGPCompositeDataType)_dataType).AddDataType(new GPStringTypeClass());

            Domain = new GPCodedValueDomainClass();
            DataType = new GPMultiValueTypeClass { MemberDataType = _dataType };
            GpValue = new GPMultiValueClass { MemberDataType = _dataType };
            ControlClsid = new UIDClass {Value = @"{35ffbdeb-f9b0-438e-800d-004979490db7}"};
            ParameterType = type;
            Direction = direction;
        }

        /// <summary>
        /// Cast on every read so it follows the domain object that Clear swaps in.
        /// </summary>
        private IGPCodedValueDomain _cvd { get { return (IGPCodedValueDomain) Domain; } }

        /// <summary>
        /// Gets the value at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        public IGPValue GetValue(int index)
        {
            var gpValue = GpValue;
            return gpValue == null || gpValue.IsEmpty() ? null : ((IGPMultiValue) GpValue).get_Value(index);
        }

        public ILayer[] Layers
        {
            get
            {
                var value = GpValue;
                if (value.IsEmpty()) return Enumerable.Empty<ILayer>().ToArray();
                var mv = (IGPMultiValue) value;
                // Entries whose text is not a dictionary key are skipped, and Distinct collapses
                // keys that map to the same layer, so this array can be shorter than LayersCount.
                return Enumerable.Range(0, mv.Count).Select(mv.get_Value).Where(v => v != null && !v.IsEmpty() && _lyrDict.ContainsKey(v.GetAsText())).Select(v => _lyrDict[v.GetAsText()]).Distinct().ToArray();
            }
        }

        internal void AddLayer(ILayer layer, string key)
        {
            // The key serves as both code and name; a repeated key overwrites the earlier
            // dictionary entry.
            _cvd.AddStringCode(key, key); 
            _lyrDict[key] = layer;
            HasBeenValidated = false;
            Altered = true;
        }

        /// <summary>
        /// Sets the selected layer.
        /// </summary>
        /// <param name="name">The name.</param>
        public bool SelectLayer(string name)
        {
            bool found = false;
            IGPMultiValue mv = (IGPMultiValue) GpValue;

            try
            {
                IGPValue itemValue = _cvd.FindValue(name);
                if (itemValue != null && !itemValue.IsEmpty())
                {
                    // Ordinal text match against the current entries keeps a key from being
                    // selected twice, so a repeat selection returns false.
                    bool containsValue = Enumerable.Range(0, mv.Count).Any(p => string.Equals(mv.get_Value(p).GetAsText(), itemValue.GetAsText(), StringComparison.Ordinal));
                    if (!containsValue)
                    {
                        mv.AddValue(itemValue);
                        found = true;
                    }
                }
            }
            finally
            {
                // Writes the multivalue back through the GpValue setter even when the lookup
                // throws.
                GpValue = mv as IGPValue;
            }
            return found;
        }


        /// <summary>
        /// Sets the selected layer.
        /// </summary>
        /// <param name="layer">The layer.</param>
        public bool SelectLayer(ILayer layer)
        {
            foreach (var item in _lyrDict)
            {
                // Reference comparison; the first key bound to this layer object is the one
                // selected.
                if (item.Value != layer) continue;
                return SelectLayer(item.Key);
            }
            return false;
        }

        /// <summary>
        /// Gets the number of selected layers.
        /// </summary>
        /// <value>
        /// The layers count.
        /// </value>
        public int LayersCount
        {
            get
            {
                var value = GpValue;
                return value == null || GpValue.IsEmpty() ? 0 : ((IGPMultiValue)GpValue).Count;
            }
        }

        /// <summary>
        /// Clears this instance.
        /// </summary>
        public void Clear()
        {
            // Selected values stay in GpValue, but Layers drops them until their keys are added
            // again.
            Domain = new GPCodedValueDomainClass();
            _lyrDict = new Dictionary<string, ILayer>();
            Altered = true;
        }

        /// <summary>
        /// Clears the selected values.
        /// </summary>
        public void ValueClear()
        {
            // Registered layers and domain codes are kept; only the selection is emptied.
            GpValue = new GPMultiValueClass { MemberDataType = _dataType };
        }
    }
}
