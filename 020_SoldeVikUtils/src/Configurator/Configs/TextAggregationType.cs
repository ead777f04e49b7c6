/*
 * Serializable byte enum of text aggregations. Its values 1 and 7 to 10 and their description keys
 * match the same-named members of NumberAggregationType, and values 2 to 6 have no member here.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum TextAggregationType : byte {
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
