/*
 * Declares enumerations with explicit numeric values: a set of configuration kinds and two
 * serializable display-unit choices for area and length. In both unit enums, values 0 to 2 are
 * Source, DynamicMetric and DynamicImperial, followed by imperial units and then metric units,
 * each group in ascending size.
 */
using System;
using System.Xml.Serialization;

namespace SoldeVik.Utils.AL
{
    #region ConfigurationType
    public enum ConfigurationType
    {
        General = 0,
        Components = 1,
        Gui = 2,
        CurrentVersionRoot = 3,
        User = 4,
        CommonApplicationData = 5,
        Shared = 6,
        RegistryKey = 7
    }
    #endregion

    #region DisplayAreaUnits
    [Serializable]
    public enum DisplayAreaUnits
    {
        Source = 0,
        DynamicMetric = 1,
        DynamicImperial = 2,

        SquareInches = 3,
        SquareFeet = 4,
        SquareYards = 5,
        Acres = 6,
        SquareMiles = 7,

        SquareCentimeters = 8,
        SquareMeters = 9,
        Ares = 10,
        Hectares = 11,
        SquareKilometers = 12
    }
    #endregion

    #region DisplayLengthUnits
    [Serializable]
    public enum DisplayLengthUnits
    {
        Source = 0,
        DynamicMetric = 1,
        DynamicImperial = 2,

        Inches = 3,
        Feet = 4,
        Yards = 5,
        Miles = 6,

        Centimeters = 7,
        Meters = 8,
        Kilometers = 9
    }   
    #endregion
}
