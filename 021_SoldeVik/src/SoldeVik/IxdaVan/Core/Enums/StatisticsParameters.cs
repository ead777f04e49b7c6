/*
 * Names seven summary statistics, from MIN to COUNT. Each member carries only a localized
 * display-name key from EnumRes and no description.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum StatisticsParameters
    {
        /// <summary>
        /// Values 1 through 7 are fixed explicitly. Reordering the lines keeps each number, and 0
        /// names no statistic.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_MIN")]
        MIN = 1, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_MAX")]
        MAX = 2, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_RANGE")]
        RANGE = 3, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_SUM")]
        SUM = 4, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_MEAN")]
        MEAN = 5, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_STDEV")]
        STDEV = 6, 
        [DisplayNameLocalizable(typeof(EnumRes), "StatisticsParameters_COUNT")]
        COUNT = 7
    }
}
