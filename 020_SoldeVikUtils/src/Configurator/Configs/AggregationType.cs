/*
 * Lists aggregation operations stored as a byte. DateAggregationType repeats the values of its
 * matching members, so renumbering here breaks that correspondence.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    /// <summary>
    /// Serializable, so stored data holds these numeric values rather than the names.
    /// </summary>
    [Serializable]
    public enum AggregationType : byte
    {
        /// <summary>
        /// None, Range, Blank and Duplicated carry no localized description, unlike the other
        /// members.
        /// </summary>
        None = 0,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Count")]
        Count = 1,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Sum")]
        Sum = 2,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Avg")]
        Avg = 3,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Variance")]
        Variance = 4,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Deviation")]
        Deviation = 5,
        Range = 6,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Min")]
        Min = 7,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Max")]
        Max = 8,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_First")]
        First = 9,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Last")]
        Last = 10,
        Blank = 11,
        Duplicated = 12
    }
}
