/*
 * Adds a target geodatabase field and a format provider to the base conversion settings. Assigning
 * the field replaces the inherited default value with the field's own default, or with DBNull when
 * the field has none.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;

namespace IxdaVan
{
    internal class FieldConversionInfo : ConversionInfo
    {
        private IField _field;
        private IFormatProvider _formatProvider;

        public FieldConversionInfo()
        {
            // This captures the default as it is at construction, which is DBNull from the base
            // class, so later TargetField assignments leave StoredDefaultValue unchanged.
            StoredDefaultValue = DefaultValue;
        }

        public FieldConversionInfo(int index) : base(index)
        {
            StoredDefaultValue = DefaultValue;
        }

        public IField TargetField
        {
            get => _field;
            set
            {
                _field = value;
                _defaultValue = _field.DefaultValue ?? System.DBNull.Value;
            }
        }

        public IFormatProvider FormatProvider { get => _formatProvider;  set => _formatProvider = value; }

        public object StoredDefaultValue { get; set; }
    }
}
