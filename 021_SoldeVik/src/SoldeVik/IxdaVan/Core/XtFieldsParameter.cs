/*
 * Wraps a multi-field geoprocessing parameter whose selection is a list of IField values held by
 * GpParameter. Reads wrap each field through XtAoFactory. Writes unwrap the fields and notify
 * listeners of changes to the selection and DisplayValue. A change to the available fields clears
 * the selection. RemoveFields filters the base class's Fields list by name, or delegates to
 * GpParameter when no list is set.
 */
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtFieldsParameter : IXtFieldsBasedParameter
    {       
        IEnumerable<IXtField> SelectedFields { get; set; }
        void RemoveFields(string[] fieldNames);
    }

    public class XtFieldsParameter : XtFieldsBasedParameter<SoldeVikGPFieldsListParameter>, IXtFieldsParameter
    {
        public XtFieldsParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection) { }

        #region IXtFieldsParamretes Members

        /// <summary>
        /// Gets a value for displaying the parameter
        /// </summary>
        public override string DisplayValue
        {
            get
            {
                // Names are joined with semicolons, so fields A and B give "A;B" and an empty
                // selection gives an empty string.
                return string.Join(";", GpParameter.SelectedFields.Select(f => f.Name));
            }
        }

        protected override void OnFieldsChanged()
        {
            SelectedFields = null;
        }

        public IEnumerable<IXtField> SelectedFields
        {
            // The projection is lazy, so each enumeration wraps the fields again.
            get { return GpParameter.SelectedFields.Select(f => XtAoFactory.Instance.ConstructXtField(f)); }
            set
            {
                // OfType silently drops entries whose original object is not an IField, and null
                // clears the selection.
                GpParameter.SelectedFields = value == null ? null : value.Select(f => f.OriginalObject).OfType<IField>();
                OnPropertyChanged(ParameterPropertyNames.FieldsBased.SelectedFields);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        protected override void OnTypeFilterAdded(XtFieldType type)
        {
            GpParameter.AddFilter(type.ToEsriFieldType());
        }

        protected override void OnTypeFilterRemoved(XtFieldType type)
        {
            GpParameter.RemoveFilter(type.ToEsriFieldType());
        }

        /// <summary>
        /// Removes field based on names.
        /// </summary>
        /// <param name="fieldNames"></param>
        public void RemoveFields(string[] fieldNames)
        {
            // With no local Fields list, the GP parameter does the removal itself.
            if(Fields == null)
            {
                GpParameter.RemoveFields(fieldNames);
                return;
            }

            List<IXtField> names = Fields.ToList();

            int count = names.Count;
            // A HashSet gives constant-time name lookup, and duplicate names in the input are
            // harmless.
            HashSet<string> fieldHash = new HashSet<string>(fieldNames);

            // The loop walks backwards so RemoveAt never shifts an element that has not been
            // checked yet.
            for (int i = count - 1; i >= 0; i--)
            {
                if (fieldHash.Contains(names[i].Name))
                {
                    names.RemoveAt(i);
                }
            }

            // Fields is reassigned only when something was removed. For example, [A,B,C] with
            // names [B,X] gives [A,C], so the count drops from 3 to 2.
            if (count != names.Count)
            {
                Fields = names;
            }
        }
        #endregion
    }
}
