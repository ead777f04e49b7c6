/*
 * Lets a tool parameter map each key of a struct key type to an output field name, using per-key
 * descriptions for display text, default names and field types. Setting Descriptions fills in
 * missing display text; UpdateDefaults then pushes default field names and ESRI field types into
 * the wrapped fields parameter, so it must run after Descriptions is set. Selections, available
 * keys, reserved names and available fields are all stored on that wrapped parameter.
 * Property-change notifications tell bound views to refresh the display value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    public sealed class XtParametersParameter<TParam> : XtBaseParameter<SoldeVikGPFieldsParameter<TParam>>, IXtParametersParameter<TParam> where TParam : struct
    {
        /// <summary>
        /// Holds whatever Descriptions was last set to; UpdateDefaults and SelectedParametersKeys
        /// read it directly, so it must be set before either is used.
        /// </summary>
        private IDictionary<TParam, XtParameterDescription> _descriptions;

        /// <summary>
        /// Fields of these types are dropped in SetAvailableFields, so they can't be offered as
        /// target fields.
        /// </summary>
        private readonly XtFieldType[] _reservedFieldTypes = {XtFieldType.Geometry, XtFieldType.Blob, XtFieldType.Raster, XtFieldType.XML};

        public XtParametersParameter(
            string toolName,
            string paramName,
            XtParameterType paramType,
            IDictionary<TParam, XtParameterDescription> descriptions,
            IEnumerable<TParam> selectedParameters = null)
            : base(toolName, paramName, paramType, XtParameterDirection.Input)
        {
            Descriptions = descriptions;
            // This must follow the Descriptions assignment, because the lookup on the next lines
            // reads the defaults it writes.
            UpdateDefaults();
            if (selectedParameters != null)
            {
                IDictionary<TParam, string> defaultFieldNames = GpParameter.DefaultFieldNames;
                // Each preselected key gets its default field name; a key with no description
                // throws KeyNotFoundException, and a repeated key makes ToDictionary throw
                // ArgumentException.
                SelectedParameters = selectedParameters.ToDictionary(p => p, p => defaultFieldNames[p]);
            }
        }

        public IDictionary<TParam, XtParameterDescription> Descriptions
        {
            get { return _descriptions; }
            set
            {
                _descriptions = value;

                foreach (KeyValuePair<TParam, XtParameterDescription> item in _descriptions)
                {
                    XtParameterDescription desc = item.Value;
                    // Blank texts fall back to the key's enum display name and description.
                    // Setting this property does not refresh the wrapped parameter's defaults;
                    // only UpdateDefaults does.
                    if (String.IsNullOrEmpty(desc.DisplayName)) desc.DisplayName = ReflectionUtils.GetEnumDisplayName(item.Key);
                    if (String.IsNullOrEmpty(desc.Description)) desc.Description = ReflectionUtils.GetEnumDescription(item.Key);
                }

                OnPropertyChanged(() => Descriptions);
            }
        }

        public void UpdateDefaults()
        {
            GpParameter.DefaultFieldNames = _descriptions.ToDictionary(d => d.Key, d => d.Value.DefaultFieldName);
            // Each description's field type is converted with ToEsriFieldType, so both maps hold
            // the same keys as Descriptions.
            GpParameter.FieldTypes = _descriptions.ToDictionary(d => d.Key, d => d.Value.FieldType.ToEsriFieldType());
        }

        public IEnumerable<string> ReservedFieldNames
        {
            get { return GpParameter.ReservedFieldNames; }
            set { GpParameter.ReservedFieldNames = value; }
        }
        
        public IEnumerable<TParam> AvailableKeys
        {
            get { return GpParameter.AvailableKeys; }
            set
            {
                // SequenceEqual compares order as well as content, so the same keys in a new order
                // still count as a change and raise both notifications.
                if (!GpParameter.AvailableKeys.SequenceEqual(value))
                {
                    GpParameter.AvailableKeys = value;
                    OnPropertyChanged(() => AvailableKeys);
                    OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                }
            }
        }

        public IEnumerable<TParam> SelectedParametersKeys
        {
            get { return SelectedParameters.Keys; }
            set
            {
                // Passing null clears the selection instead of failing.
                if (value == null)
                {
                    SelectedParameters = new Dictionary<TParam, string>();
                    return;
                }
                // Default names come straight from the current descriptions, not from the copy
                // UpdateDefaults stored on the wrapped parameter. For example, keys {A, B} with
                // defaults "FLD_A" and "FLD_B" give {A: "FLD_A", B: "FLD_B"}.
                IDictionary<TParam, string> defaultFieldNames = _descriptions.ToDictionary(d => d.Key, d => d.Value.DefaultFieldName);
                SelectedParameters = value.ToDictionary(p => p, p => defaultFieldNames[p]);
            }
        }

        public IDictionary<TParam, string> SelectedParameters
        {
            get { return GpParameter.FieldNames; }
            set
            {
                GpParameter.FieldNames = value;
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public void MakeValueValid()
        {
            GpParameter.MakeValueValid();
        }

        public void SetAvailableFields(IXtFields fields)
        {
            // Null or empty input passes null on. Otherwise only names of non-reserved fields
            // pass. Given Shape (Geometry), NAME (String) and PHOTO (Blob), the result is
            // ["NAME"]. If every field is reserved, the result is an empty array, not null.
            var normalizedFields = fields != null && fields.Count > 0
                ? fields.Where(x => !_reservedFieldTypes.Contains(x.Type)).Select(x => x.Name).ToArray()
                : null;
            GpParameter.SetAvailableFields(normalizedFields);
        }
    }
}
