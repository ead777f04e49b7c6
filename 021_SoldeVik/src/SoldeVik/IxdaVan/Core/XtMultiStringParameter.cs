/*
 * Wraps a SoldeVikGPMultiStringParameter so callers can read, add and remove its string values
 * either by value or by index. Every member forwards straight to the GpParameter held by the base
 * class, so this class keeps no state of its own and any rules on duplicates or bad indexes are
 * those of the wrapped parameter.
 */
using ESRI.ArcGIS.Geodatabase;
using System.Collections.Generic;
using SoldeVik.IxdaVan.Core.Geoprocessing;


namespace SoldeVik.IxdaVan.Core {
    public sealed class XtMultiStringParameter : XtBaseParameter<SoldeVikGPMultiStringParameter> {
        /// <summary>
        /// Selected values.
        /// </summary>
        public ICollection<string> SelectedValues => this.GpParameter.SelectedValues;

        #region public

        public string GetValue(int index) {
            return this.GpParameter.GetValue(index);
        }

        public void Add(string value, string name) {
            this.GpParameter.Add(value, name);
        }

        public void Remove(string value) {
            this.GpParameter.Remove(value);
        }

        public void AddValue(string value) {
            this.GpParameter.AddValue(value);
        }

        public void RemoveValue(string value) {
            this.GpParameter.RemoveValue(value);
        }

        public void Remove(int index) {
            this.GpParameter.Remove(index);
        }

        public int Count => this.GpParameter.Count;

        #endregion

        /// <summary>
        /// The defaults make a new parameter a required input, and all four arguments go unchanged
        /// to the base constructor.
        /// </summary>
        public XtMultiStringParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection) { }
    }
}
