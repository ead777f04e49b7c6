using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

using System;

using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core.Geoprocessing
{
    /// <summary>
    /// This class encapsulates a GP parameter for a Boolean value.
    /// </summary>
    public sealed class SoldeVikGPBooleanParameter : SoldeVikGPParameterBase
    {
        /// <summary>
        /// Initializes a Boolean Parameter.
        /// </summary>
        public SoldeVikGPBooleanParameter()
            : this("", "")
        {
        }

        /// <summary>
        /// Initializes a Boolean Parameter with a specified name and display name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        public SoldeVikGPBooleanParameter(string name, string displayName)
            : this(name, displayName, false)
        {
        }

        /// <summary>
        /// Initializes a Boolean Parameter with a specified name, display name, value.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="value">The value (true or false).</param>
        public SoldeVikGPBooleanParameter(string name, string displayName, bool value)
            : this(name, displayName, value, esriGPParameterType.esriGPParameterTypeRequired)
        {
        }

        /// <summary>
        /// Initializes a Boolean Parameter with a specified name, display name, value, and type.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="value">The value (true or false).</param>
        /// <param name="type">The parameter type (one of esriGPParameterTypeRequired, esriGPParameterTypeOptional or esriGPParameterTypeDerived).</param>
        public SoldeVikGPBooleanParameter(string name, string displayName, bool value, esriGPParameterType type)
            : this(name, displayName, value, type, esriGPParameterDirection.esriGPParameterDirectionInput)
        {
        }

        /// <summary>
        /// Initializes a Boolean Parameter with a specified name, display name, value,
        /// type, and direction.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="displayName">The display name.</param>
        /// <param name="value">The value (true or false).</param>
        /// <param name="type">The parameter type (one of esriGPParameterTypeRequired, esriGPParameterTypeOptional or esriGPParameterTypeDerived).</param>
        /// <param name="direction">The parameter direction (one of esriGPParameterDirectionInput, esriGPParameterDirectionOutput or esriGPParameterDirectionDerived).</param>
        public SoldeVikGPBooleanParameter(string name, string displayName, bool value, esriGPParameterType type, esriGPParameterDirection direction)
            : base(name, displayName)
        {
            DataType = new GPBooleanTypeClass();
            GpValue = new GPBooleanClass();
            Value = value;
            ParameterType = type;
            Direction = direction;
        }

        /// <summary>
        /// Set the informative text values for the true and false 
        /// values of the underlying boolean.
        /// </summary>
        /// <param name="trueValue">The String representing the true value.</param>
        /// <param name="falseValue">The String representing the false value.</param>
        public void SetDomainValues(string trueValue, string falseValue)
        {
            try
            {
                IGPCodedValueDomain iGPCodedValueDomain = new GPCodedValueDomainClass();
                GPBooleanClass value = new GPBooleanClass
                {
                    Value = (true)
                };
                iGPCodedValueDomain.AddCode(value, trueValue);
                value = new GPBooleanClass
                {
                    Value = (false)
                };
                iGPCodedValueDomain.AddCode(value, falseValue);
                Domain = (IGPDomain)iGPCodedValueDomain;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, Properties.Resources.SettingDomainValuesFailedMessage);
            }
        }

        /// <summary>
        /// Gets or sets the value as Boolean.
        /// </summary>
        public bool Value
        {
            get
            {
                return ((IGPBoolean)GpValue).Value;
            }
            set
            {
                ((IGPBoolean)GpValue).Value = (value);
            }
        }
    }
}
