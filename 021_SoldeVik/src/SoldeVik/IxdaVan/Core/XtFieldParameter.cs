/*
 * Wraps a single-field geoprocessing parameter, converting between IXtField wrappers and the
 * ArcObjects IField held by GpParameter. Every read of SelectedField wraps the stored field
 * through XtAoFactory. Every write unwraps the field and raises change notifications. When the
 * base class reports that the available fields changed, the selection is cleared. Type filters are
 * converted to Esri field types and passed on to GpParameter.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtFieldParameter : IXtFieldsBasedParameter
    {
        IXtField SelectedField { get; set; }
        string SelectedFieldName { get; }
    }

    public class XtFieldParameter : XtFieldsBasedParameter<SoldeVikGPFieldParameter>, IXtFieldParameter
    {

        public XtFieldParameter(string toolName, string paramName, 
            XtParameterType paramType = XtParameterType.Required, 
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection) {}
        
        #region IXtFieldParameter Members

        public IXtField SelectedField
        {
            get
            {
                IField field = GpParameter.SelectedField;
                return field == null ? null : XtAoFactory.Instance.ConstructXtField(field);
            }
            set
            {
                // A value whose OriginalObject is not an IField becomes null through the `as`
                // cast, which clears the selection.
                GpParameter.SelectedField = value == null ? null : value.OriginalObject as IField;
                OnPropertyChanged(ParameterPropertyNames.FieldsBased.SelectedField);
                // DisplayValue depends on the selection, so it is announced as changed along with
                // it.
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        protected override void OnFieldsChanged()
        {
            // Going through the setter, rather than GpParameter, also raises both change
            // notifications.
            SelectedField = null;
        }

        public string SelectedFieldName
        {
            get { return GpParameter.SelectedFieldName; }
        }

        protected override void OnTypeFilterAdded(XtFieldType type)
        {
            GpParameter.AddFilter(type.ToEsriFieldType());
        }

        protected override void OnTypeFilterRemoved(XtFieldType type)
        {
            GpParameter.RemoveFilter(type.ToEsriFieldType());
        }

        #endregion
    }
}
