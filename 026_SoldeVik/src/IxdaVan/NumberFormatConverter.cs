/*
 * Turns CIM number format definitions into ArcObjects COM INumberFormat objects. ToNumberFormat
 * checks the runtime type of the definition and hands it to a private overload for that type. Each
 * overload creates the matching COM format class and copies its own properties, using small enum
 * mappers that fall back to a default for unlisted values. The angle, lat/lon, numeric, percentage
 * and rate overloads then call Apply to copy the alignment, rounding, sign, separator and padding
 * settings that these formats share.
 */
using ESRI.ArcGIS.esriSystem;

using SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM;

using NumericAlignment = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.NumericAlignment;
using esriNumericAlignmentEnum = ESRI.ArcGIS.esriSystem.esriNumericAlignmentEnum;
using RoundingOption = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.RoundingOption;
using DirectionFormatOption = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.DirectionFormatOption;
using esriDirectionFormatEnum = ESRI.ArcGIS.esriSystem.esriDirectionFormatEnum;
using DirectionType = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.DirectionType;
using esriDirectionType = ESRI.ArcGIS.esriSystem.esriDirectionType;
using DirectionUnits = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.DirectionUnits;
using esriDirectionUnits = ESRI.ArcGIS.esriSystem.esriDirectionUnits;
using FractionOption = SoldeVik.IxdaVan.ArcGISProInterop.Core.CIM.FractionOption;
using esriFractionOptionEnum = ESRI.ArcGIS.esriSystem.esriFractionOptionEnum;

namespace IxdaVan
{
    /// <summary>
    /// Holds no state; every conversion builds a new COM object for each call.
    /// </summary>
    internal static class NumberFormatConverter
    {
        #region Number Format extension methods
        /// <summary>
        /// Converts a CIMNumberFormat to its native object.
        /// </summary>
        /// <param name="format">The CIM format definition.</param>
        /// <returns>The native object representing the format.</returns>
        internal static INumberFormat ToNumberFormat(this CIMNumberFormat format)
        {
            // The type tests run top to bottom and `is` also matches derived types, so if one CIM
            // format type derives from another, the first test that matches decides the
            // conversion; keep this order in mind when adding a type.
            if (format is CIMCurrencyFormat) return (format as CIMCurrencyFormat).ToCOMNumberFormat();
            if (format is CIMCustomNumberFormat) return (format as CIMCustomNumberFormat).ToCOMNumberFormat();
            if (format is CIMDirectionFormat) return (format as CIMDirectionFormat).ToCOMNumberFormat();
            if (format is CIMFractionFormat) return (format as CIMFractionFormat).ToCOMNumberFormat();
            if (format is CIMScientificNumberFormat) return (format as CIMScientificNumberFormat).ToCOMNumberFormat();
            if (format is CIMAngleFormat) return (format as CIMAngleFormat).ToCOMNumberFormat();
            if (format is CIMLatLonFormat) return (format as CIMLatLonFormat).ToCOMNumberFormat();
            if (format is CIMNumericFormat) return (format as CIMNumericFormat).ToCOMNumberFormat();
            if (format is CIMPercentageFormat) return (format as CIMPercentageFormat).ToCOMNumberFormat();
            if (format is CIMRateFormat) return (format as CIMRateFormat).ToCOMNumberFormat();
            // Reached for a null definition, since `is` is false for null, and for any CIM format
            // type not listed above; SetLayerFieldInfos then passes this null on as the field's
            // NumberFormat.
            return null;
        }
        private static INumberFormat ToCOMNumberFormat(this CIMCurrencyFormat format)
        {
            return new CurrencyFormatClass();
        }
        private static INumberFormat ToCOMNumberFormat(this CIMCustomNumberFormat format)
        {
            // The format string is copied as is; it is not checked or parsed here.
            return new CustomNumberFormatClass() { FormatString = format.FormatString };
        }
        private static INumberFormat ToCOMNumberFormat(this CIMDirectionFormat format)
        {
            // The three enum properties go through the mappers below, so CIM values they don't
            // list turn into those mappers' defaults instead of throwing.
            return new DirectionFormatClass() 
            {DecimalPlaces = format.DecimalPlaces, 
                DisplayFormat = format.Format.ToCOMDirectionFormat(), 
                DirectionType = format.DirectionType.ToCOMDirectionType(), 
                DirectionUnits = format.Units.ToCOMDirectionUnits()
            };
        }
        private static esriDirectionFormatEnum ToCOMDirectionFormat(this DirectionFormatOption format)
        {
            // Only QuadrantBearing is mapped; every other CIM display option, including ones added
            // later, becomes esriDFNone.
            return ((format == DirectionFormatOption.QuadrantBearing) ? esriDirectionFormatEnum.esriDFQuadrantBearing : esriDirectionFormatEnum.esriDFNone);
        }
        private static esriDirectionType ToCOMDirectionType(this DirectionType format)
        {
            switch (format)
            {
                case DirectionType.NorthAzimuth: return esriDirectionType.esriDTNorthAzimuth;
                case DirectionType.SouthAzimuth: return esriDirectionType.esriDTSouthAzimuth;
                case DirectionType.Polar: return esriDirectionType.esriDTPolar;
                case DirectionType.QuadrantBearing: return esriDirectionType.esriDTQuadrantBearing;
            }
            // Any direction type not matched above, for example a new enum member, falls back to
            // north azimuth.
            return esriDirectionType.esriDTNorthAzimuth;
        }
        private static esriDirectionUnits ToCOMDirectionUnits(this DirectionUnits units)
        {
            switch (units)
            {
                case DirectionUnits.Radians: return esriDirectionUnits.esriDURadians;
                case DirectionUnits.DecimalDegrees: return esriDirectionUnits.esriDUDecimalDegrees;
                case DirectionUnits.DegreesMinutesSeconds: return esriDirectionUnits.esriDUDegreesMinutesSeconds;
                case DirectionUnits.Gradians: return esriDirectionUnits.esriDUGradians;
                case DirectionUnits.Gons: return esriDirectionUnits.esriDUGons;
            }
            // Unlisted units default to decimal degrees, so a missing case gives silently
            // converted output rather than an error.
            return esriDirectionUnits.esriDUDecimalDegrees;
        }

        private static INumberFormat ToCOMNumberFormat(this CIMFractionFormat format)
        {
            // The Factor is cast explicitly to fit the int FractionFactor property, and the option
            // goes through ToCOMFractionOption.
            return new FractionFormatClass() { FractionFactor = (int)format.Factor, FractionOption = format.Option.ToCOMFractionOption() };
        }
        private static esriFractionOptionEnum ToCOMFractionOption(this FractionOption option)
        {
            // Two-way mapping: Denominator selects a fixed denominator, and any other value means
            // the factor is read as a number of fraction digits.
            return ((option == FractionOption.Denominator)? esriFractionOptionEnum.esriSpecifyFractionDenominator : esriFractionOptionEnum.esriSpecifyFractionDigits);
        }
        private static INumberFormat ToCOMNumberFormat(this CIMScientificNumberFormat format)
        {
            return new ScientificFormatClass() { DecimalPlaces = format.DecimalPlaces };
        }
        private static INumberFormat ToCOMNumberFormat(this CIMAngleFormat format)
        {
            // Angle-specific flags are set in the initializer, and Apply then adds the shared
            // numeric settings; the call compiles only because AngleFormatClass implements
            // INumericFormat and CIMAngleFormat derives from CIMNumericFormatBase.
            AngleFormatClass fcls = new AngleFormatClass() { AngleInDegrees = format.AngleInDegrees, DisplayDegrees = format.DisplayDegrees };
            fcls.Apply(format);
            return fcls;
        }
        private static INumberFormat ToCOMNumberFormat(this CIMLatLonFormat format)
        {
            // Sets the four lat/lon display flags first, then Apply copies the common numeric
            // settings from the same definition.
            LatLonFormatClass fcls = new LatLonFormatClass() {IsLatitude = format.IsLatitude, ShowDirections = format.ShowDirections, ShowZeroMinutes = format.ShowZeroMinutes, ShowZeroSeconds = format.ShowZeroSeconds };
            fcls.Apply(format);
            return fcls;
        }
        private static INumberFormat ToCOMNumberFormat(this CIMNumericFormat format)
        {
            // Has no properties of its own, so the result depends only on the shared settings that
            // Apply copies.
            NumericFormatClass fcls = new NumericFormatClass();
            fcls.Apply(format);
            return fcls;
        }
        private static INumberFormat ToCOMNumberFormat(this CIMPercentageFormat format)
        {
            // AdjustPercentage is copied before the shared numeric settings are applied.
            PercentageFormatClass fcls = new PercentageFormatClass() { AdjustPercentage = format.AdjustPercentage };
            fcls.Apply(format);
            return fcls;
        }
        private static INumberFormat ToCOMNumberFormat(this CIMRateFormat format)
        {
            // The CIM Factor and Label map to RateFactor and RateString, the multiplier and the
            // text shown with the value.
            RateFormatClass fcls = new RateFormatClass() { RateFactor = format.Factor, RateString = format.Label };
            fcls.Apply(format);
            return fcls;
        }
        /// <summary>
        /// Applies numbers format properties from the value to the implementing object.
        /// </summary>
        /// <param name="format">The format object to apply values to.</param>
        /// <param name="formatDef">The value providing the properties.</param>
        private static void Apply(this INumericFormat format, CIMNumericFormatBase formatDef)
        {
            // Each property is set one at a time on the COM object; the two enum values go through
            // the two-way mappers below, and the width, rounding value and flags are copied
            // unchanged.
            format.AlignmentOption = formatDef.AlignmentOption.ToAlignmentOption();

            format.AlignmentWidth = formatDef.AlignmentWidth;
            format.RoundingOption = formatDef.RoundingOption.ToRoundingOption();
            format.RoundingValue = formatDef.RoundingValue;
            format.ShowPlusSign = formatDef.ShowPlusSign;
            format.UseSeparator = formatDef.UseSeparator;
            format.ZeroPad = formatDef.ZeroPad;
        }
        /// <summary>
        /// Converts the JSON numeric alignment to the equivalent COM symbol.
        /// </summary>
        /// <param name="align">The JSON alignment enum value.</param>
        /// <returns>The COM alignment enum value.</returns>
        private static esriNumericAlignmentEnum ToAlignmentOption(this NumericAlignment align)
        { 
            // Only an explicit left alignment stays left; every other CIM value, including any
            // other member, gives right alignment.
            return (align == NumericAlignment.esriAlignLeft)? esriNumericAlignmentEnum.esriAlignLeft : esriNumericAlignmentEnum.esriAlignRight;
        }
        /// <summary>
        /// Converts the JSON rounding option to the equivalent COM symbol.
        /// </summary>
        /// <param name="option">The JSON rounding option enum value.</param>
        /// <returns>The COM rounding option enum value.</returns>
        private static esriRoundingOptionEnum ToRoundingOption(this RoundingOption option)
        {
            // Significant-digit rounding is kept; every other option becomes rounding to a number
            // of decimals, so RoundingValue is then read as a count of decimal places.
            return (option == RoundingOption.esriRoundNumberOfSignificantDigits) ? esriRoundingOptionEnum.esriRoundNumberOfSignificantDigits : esriRoundingOptionEnum.esriRoundNumberOfDecimals;
        }
        #endregion
    }
}
