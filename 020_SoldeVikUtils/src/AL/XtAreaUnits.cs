/*
 * Lists area units with fixed numeric values for serialization. Each unit carries a conversion
 * factor, plus a localized display name and description that share one resource key.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Area unit enumeration
    /// </summary>
    [Serializable]
    public enum XtAreaUnits
    {
        /// <summary>
        /// Unknown carries a factor of 0.0, so any area multiplied by it becomes zero.
        /// </summary>
        [ConversionFactor(0.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_UnknownAreaUnits")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_UnknownAreaUnits")]
        UnknownAreaUnits = 0,
        /// <summary>
        /// Factors are square meters per unit, since SquareMeters is 1.0. Each imperial factor is
        /// the square of its linear factor in Units, e.g. 0.0254² = 0.00064516.
        /// </summary>
        [ConversionFactor(0.00064516)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareInches")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareInches")]
        SquareInches = 1,
        [ConversionFactor(0.09290304)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareFeet")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareFeet")]
        SquareFeet = 2,
        [ConversionFactor(0.83612736)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareYards")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareYards")]
        SquareYards = 3,
        /// <summary>
        /// An acre is 43,560 square feet: 43560 × 0.09290304 = 4046.8564224.
        /// </summary>
        [ConversionFactor(4046.8564224)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_Acres")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_Acres")]
        Acres = 4,
        /// <summary>
        /// SquareMiles has no ConversionFactor attribute, so code reading factors from attributes
        /// finds none for this member.
        /// </summary>
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMiles")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMiles")]
        SquareMiles = 5,
        [ConversionFactor(1e-06)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMillimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMillimeters")]
        SquareMillimeters = 6,
        [ConversionFactor(0.0001)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareCentimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareCentimeters")]
        SquareCentimeters = 7,
        /// <summary>
        /// The trailing digit comes from squaring the Decimeters factor in double arithmetic: 0.1 ×
        /// 0.1 evaluates to 0.010000000000000002.
        /// </summary>
        [ConversionFactor(0.010000000000000002)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareDecimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareDecimeters")]
        SquareDecimeters = 8,
        [ConversionFactor(1.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareMeters")]
        SquareMeters = 9,
        /// <summary>
        /// An are is 10 m × 10 m = 100 square meters, and a hectare is 100 m × 100 m = 10000 square
        /// meters.
        /// </summary>
        [ConversionFactor(100.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_Ares")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_Ares")]
        Ares = 10,
        [ConversionFactor(10000.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_Hectares")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_Hectares")]
        Hectares = 11,
        /// <summary>
        /// 1e+06 is 1000², the square of the Kilometers factor.
        /// </summary>
        [ConversionFactor(1e+06)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareKilometers")]
        [DescriptionLocalizable(typeof(Properties.Resources), "XtAreaUnits_SquareKilometers")]
        SquareKilometers = 12
    }
}
