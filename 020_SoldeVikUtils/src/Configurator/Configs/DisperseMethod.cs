/*
 * Lists dispersal methods, random or by clusters, with values 0 and 1 set explicitly.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum DisperseMethod
    {
        [DescriptionLocalizable(typeof(Resource), "DisperseMethod_Randomly")]
        RANDOMLY = 0,
        [DescriptionLocalizable(typeof(Resource), "DisperseMethod_ByClusters")]
        BY_CLUSTERS = 1
    }
}
