/*
 * Serializable numeric aggregation choices stored as a byte and numbered 1 to 10, each with a
 * localizable description whose key ends in its member name.
 */
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs {
    [System.Serializable]
    public enum NumberAggregationType : byte {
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

        [DescriptionLocalizable(typeof(Resource), "AggregationType_DisplayString_Range")]
        Range = 6,

        /// <summary>
        /// Count and Min through Last share their values and description keys with
        /// TextAggregationType, so a byte cast between the two enums keeps those five members.
        /// </summary>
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
