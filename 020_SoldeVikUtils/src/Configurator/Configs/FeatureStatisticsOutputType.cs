/*
 * Lists where feature statistics are written, with explicit values 0 to 2.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum FeatureStatisticsOutputType
    {
        /// <summary>
        /// InputTable is described by the FeatureStatisticsOutputType_AsInputDataset resource key.
        /// </summary>
        [DescriptionLocalizable(typeof(Resource), "FeatureStatisticsOutputType_AsInputDataset")]
        InputTable = 0,
        [DescriptionLocalizable(typeof(Resource), "FeatureStatisticsOutputType_NewTable")]
        NewTable = 1,
        [DescriptionLocalizable(typeof(Resource), "FeatureStatisticsOutputType_NewFeatureClass")]
        NewFeatureClass = 2
    }
}
