/*
 * Wraps a field-table geoprocessing parameter whose selected fields each carry an optional value
 * of ParameterType. Field type filters, field selections and parameter values are passed straight
 * to the inner GpParameter, and each write raises change notifications for the properties it
 * affects. Reads convert the inner fields back into IXtField wrappers through XtAoFactory. Writes
 * to either selection re-run GpParameter.SetDefaultParameters. Clearing the field list clears both
 * selections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using System.Linq.Expressions;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// Provides implementation for using gp fields table parameter with parameterized fields.
    /// </summary>
    /// <typeparam name="ParameterType">Parameter value type.</typeparam>
    public sealed class XtParameterizedFieldsParameter<ParameterType> : XtFieldsBasedParameter<SoldeVikGPFieldTableParameter<ParameterType>>, IXtOutputProperties,
                                                                        IXtParameterizedFieldsParameter<ParameterType>
                                                                        where ParameterType : struct
    {
        private XtDatasetType? _outputDatasetType;
        private IXtWorkspace _outputWorkspace;

        public XtParameterizedFieldsParameter(string toolName, string paramName,
                                              XtParameterType paramType = XtParameterType.Required,
                                              XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
        }

        /// <summary>
        /// Filters are converted to Esri field types so the inner parameter only offers matching
        /// fields.
        /// </summary>
        protected override void OnTypeFilterAdded(XtFieldType type)
        {
            GpParameter.AddFieldFilter(type.ToEsriFieldType());
        }

        protected override void OnTypeFilterRemoved(XtFieldType type)
        {
            GpParameter.RemoveFieldFilter(type.ToEsriFieldType());
        }

        /// <summary>
        /// Both setters receive null, so each one clears the inner selection, re-runs the default
        /// parameters and raises its notifications.
        /// </summary>
        protected override void OnFieldsChanged()
        {
            SelectedFields = null;
            SelectedParameterizedFields = null;
        }

        #region IXtParameterizedFieldsParameter<ParameterType> Members

        public XtDatasetType? OutputDatasetType
        {
            get { return _outputDatasetType; }
            set
            {
                // A nullable comparison, so null to null also returns without raising a
                // notification.
                if (value == _outputDatasetType)
                    return;

                _outputDatasetType = value;
                OnPropertyChanged(() => OutputDatasetType);
            }
        }

        public IXtWorkspace OutputWorkspace
        {
            get { return _outputWorkspace; }
            set
            {
                // On interface types this is a reference comparison, so only a different instance
                // raises a notification.
                if (value == _outputWorkspace)
                    return;
                _outputWorkspace = value;
                OnPropertyChanged(() => OutputWorkspace);
            }
        }

        public IEnumerable<ParameterType> Parameters
        {
            get { return GpParameter.Parameters; }
            // No equality check here, so every assignment raises both notifications, even if the
            // values are the same.
            set
            {
                GpParameter.Parameters = value;
                OnPropertyChanged(() => Parameters);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        #endregion

        #region IXtFieldsParameter Members

        public IEnumerable<IXtField> SelectedFields
        {
            // Each enumeration builds new wrappers through the factory.
            get { return GpParameter.SelectedFields.Select(f => XtAoFactory.Instance.ConstructXtField(f)); }
            set
            {
                // OfType drops any item whose OriginalObject is not an Esri IField.
                GpParameter.SelectedFields = (value != null) ? value.Select(f => f.OriginalObject).OfType<ESRI.ArcGIS.Geodatabase.IField>() : null;
                // Default parameters are re-applied after a new selection, so the parameterized
                // view is raised as changed too.
                GpParameter.SetDefaultParameters();
                OnPropertyChanged(ParameterPropertyNames.FieldsBased.SelectedFields);
                OnPropertyChanged(() => SelectedParameterizedFields);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        #endregion

        #region IXToolsGPFieldTableParameter<IXtField,ParameterType> Members

        public IEnumerable<Tuple<IXtField, ParameterType?>> SelectedParameterizedFields
        {
            // Each pair keeps its nullable parameter value, and the field is wrapped again on
            // every enumeration.
            get { return GpParameter.SelectedParameterizedFields.Select(x => Tuple.Create(XtAoFactory.Instance.ConstructXtField(x.Item1), x.Item2)); }
            set
            {
                SetSelectedParameterizedFieldsOnly(value);
                OnPropertyChanged(ParameterPropertyNames.FieldsBased.SelectedFields);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// For example, with fields A, B, C and names {B, D}, kept is A, C and Fields is
        /// reassigned. With names {D} nothing changes and no assignment happens. A null array
        /// throws from the HashSet constructor.
        /// </summary>
        public void RemoveFields(string[] fieldNames)
        {
            if (Fields == null)
            {
                return;
            }

            var removed = new HashSet<string>(fieldNames);
            List<IXtField> kept = Fields.Where(f => !removed.Contains(f.Name)).ToList();
            if (kept.Count != Fields.Count())
            {
                Fields = kept;
            }
        }

        public void SetDefaultParameters()
        {
            // Notifications are raised only when the inner call returns true.
            if (GpParameter.SetDefaultParameters())
            {
                OnPropertyChanged(()=>SelectedParameterizedFields);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        /// Raises only the SelectedParameterizedFields notification, while the property setter also
        /// raises SelectedFields and DisplayValue. The cast, unlike the OfType used for
        /// SelectedFields, throws for an OriginalObject that is not an IField instead of skipping
        /// it.
        /// </summary>
        public void SetSelectedParameterizedFieldsOnly(IEnumerable<Tuple<IXtField, ParameterType?>> value)
        {
            GpParameter.SelectedParameterizedFields = (value != null) ?
                        value.Select(t => Tuple.Create((ESRI.ArcGIS.Geodatabase.IField)t.Item1.OriginalObject, t.Item2)) : null;
            GpParameter.SetDefaultParameters();
            OnPropertyChanged(() => SelectedParameterizedFields);
        }

        #endregion
    }
}
