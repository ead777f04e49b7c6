/*
 * Wraps a boolean geoprocessing parameter so UI code can read and write it as a plain bool, show
 * it as yes/no resource text, and read the coded-value name when the parameter has a coded value
 * domain. Setting Value writes through to the wrapped GP parameter, then raises change
 * notifications for Value, DisplayValue and ValueAsText, because all three come from the same GP
 * value.
 */
using System;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Core
{
    public interface IXtBooleanParameter : IXtParameter
    {
        bool Value { get; set; }
        void SetDomainValues(string trueValue, string falseValue);
        bool ForceValidate { get; set; }
    }

    /// <summary>
    /// Defaults to Optional, while the base class defaults to Required.
    /// </summary>
    public class XtBooleanValueParameter : XtBaseParameter<SoldeVikGPBooleanParameter>, IXtBooleanParameter
    {
        public XtBooleanValueParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Optional,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        { }

        public override string ValueAsText
        {
            get
            {
                // With no GP value object there is nothing to look up, so empty text is returned
                // before any domain access.
                if (GpParameter.GpValue == null)
                    return string.Empty;

                try
                {
                    // A coded value domain's name for the current value wins over the raw text; a
                    // null or empty name falls through to GetAsText below.
                    var domain = GpParameter.Domain as IGPCodedValueDomain;
                    if (domain != null)
                    {
                        var name = domain.FindName(GpParameter.GpValue);
                        if (!string.IsNullOrEmpty(name))
                            return name;
                    }
                }
                catch (Exception ex)
                {
                    // Lookup failures are logged and swallowed, and the raw text of the value is
                    // returned instead.
                    Logger.Error(ex, "Failed to get boolean parameter coded value, returning default DisplayValue");
                }

                return GpParameter.GpValue.GetAsText();
            }
            set
            {
                base.ValueAsText = value;
            }
        }

        public override string DisplayValue
        {
            // Uses only Value and the resource strings, so a coded value domain has no effect on
            // this text.
            get { return Value ? Properties.Resources.Yes : Properties.Resources.No; }
        }

        public bool Value
        {
            get { return GpParameter.Value; }
            set
            {
                GpParameter.Value = value;
                OnPropertyChanged(ParameterPropertyNames.Bool.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
            }
        }

        public void SetDomainValues(string trueValue, string falseValue)
        {
            // Only forwards to the GP parameter and raises no notification, so bound views keep
            // the old ValueAsText until something else triggers a refresh.
            GpParameter.SetDomainValues(trueValue, falseValue);
        }

        /// <summary>Force asserting parameter validity on inital loading.</summary>
        public bool ForceValidate { get; set; }
    }
}
