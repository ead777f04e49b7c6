using System;
using Microsoft.Win32;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Unit enumeration
    /// </summary>
    [Serializable]
    public enum Units
    {
        /// <summary>
        /// Unknown linear units
        /// </summary>
        [ConversionFactor(0.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Unknown")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Unknown")]
        Unknown = 0,
        /// <summary>
        /// Inches, based on the international inch
        /// </summary>
        [ConversionFactor(0.0254)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Inches")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Inches")]
        Inches,
        /// <summary>
        /// Points
        /// </summary>
        [ConversionFactor(0.00035149999999644987)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Points")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Points")]
        Points,
        /// <summary>
        /// Feet, based on the international foot
        /// </summary>
        [ConversionFactor(0.3048)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Feet")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Feet")]
        Feet,
        /// <summary>
        /// Yards, based on the international foot = 3 feet
        /// </summary>
        [ConversionFactor(0.9144)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Yards")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Yards")]
        Yards,
        /// <summary>
        /// Miles, based on the US survey foot
        /// </summary>
        [ConversionFactor(1609.3472)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Miles")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Miles")]
        Miles,
        /// <summary>
        /// Nautical miles, based on the international indentical arc minute length
        /// </summary>
        [ConversionFactor(1852.0)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_NauticalMiles")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_NauticalMiles")]
        NauticalMiles,
        /// <summary>
        /// Millimeters
        /// </summary>
        [ConversionFactor(0.001)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Millimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Millimeters")]
        Millimeters,
        /// <summary>
        /// Centimeters
        /// </summary>
        [ConversionFactor(0.01)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Centimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Centimeters")]
        Centimeters,
        /// <summary>
        /// Meters
        /// </summary>
        [ConversionFactor(1)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Meters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Meters")]
        Meters,
        /// <summary>
        /// Kilometers
        /// </summary>
        [ConversionFactor(1000)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Kilometers")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Kilometers")]
        Kilometers,
        /// <summary>
        /// Decimal Degrees, degree = 1/360 ring
        /// </summary>
        [ConversionFactor(0.017453292519943295)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_DecimalDegrees")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_DecimalDegrees")]
        DecimalDegrees,
        /// <summary>
        /// Decimeters
        /// </summary>
        [ConversionFactor(0.1)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Decimeters")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Decimeters")]
        Decimeters,
        /// <summary>
        /// Inches, based on the US survey inch
        /// </summary>
        [ConversionFactor(0.0254000508001016)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Inches_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Inches_US")]
        InchesUS,
        /// <summary>
        /// Feet, based on the US survey foot
        /// </summary>
        [ConversionFactor(0.304800609601219)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Feet_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Feet_US")]
        FeetUS,
        /// <summary>
        /// Yards, based on the US survey foot = 3 feet
        /// </summary>
        [ConversionFactor(0.914401828803658)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Yards_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Yards_US")]
        YardsUS,
        /// <summary>
        /// Miles, based on the US survey foot
        /// </summary>
        [ConversionFactor(1609.34721869444)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Miles_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Miles_US")]
        MilesUS,
        /// <summary>
        /// Nautical miles, based on the NIMA definition, 1 minute = 1 nautical mile, exactly 1/60 degree
        /// </summary>
        [ConversionFactor(1853.184)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_NauticalMiles_UK")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_NauticalMiles_UK")]
        NauticalMilesUK,
        /// <summary>
        /// Nautical miles in the United States, based on the US survey foot and NIMA definition
        /// </summary>
        [ConversionFactor(1853.248)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_NauticalMiles_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_NauticalMiles_US")]
        NauticalMilesUS,
        /// <summary>
        /// Chains = 66 feet
        /// </summary>
        [ConversionFactor(20.1168)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Chains")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Chains")]
        Chains,
        /// <summary>
        /// Chains based on the US survey foot = 66 feet
        /// </summary>
        [ConversionFactor(20.1168402336805)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Chains_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Chains_US")]
        ChainUS,
        /// <summary>
        /// Links = 1/100 chain
        /// </summary>
        [ConversionFactor(0.201168)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Links")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Links")]
        Links,
        /// <summary>
        /// Links, based on the US survey foot = 66 feet
        /// </summary>
        [ConversionFactor(0.201168402336805)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Link_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Link_US")]
        LinkUS,
        /// <summary>
        /// Rods = 5 1/2 yards
        /// </summary>
        [ConversionFactor(5.0292)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Rods")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Rods")]
        Rods,
        /// <summary>
        /// Rods, based on the US survey foot = 5 1/2 yards
        /// </summary>
        [ConversionFactor(5.02921005842012)]
        [DisplayNameLocalizable(typeof(Properties.Resources), "Units_Rods_US")]
        [DescriptionLocalizable(typeof(Properties.Resources), "Units_Rods_US")]
        RodUS,
    }
}
