/*
 * A subset of AggregationType for dates that repeats its numbers and resource keys (Count = 1, Min
 * = 7 to Last = 10). Casting between the two enums therefore keeps these members' meaning, and 0
 * names no member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum DateAggregationType
    {
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Count")]
        Count = 1,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Min")]
        Min = 7,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Max")]
        Max = 8,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_First")]
        First = 9,
        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Last")]
        Last = 10
    }
}
