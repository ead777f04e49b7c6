/*
 * Lists dispersal patterns with explicit values 0 to 2; EXPANDED is 0, so it is the value of an
 * unassigned field.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum DispersePattern
    {
        [DescriptionLocalizable(typeof(Resource), "DispersePattern_Expanded")]
        EXPANDED = 0,
        [DescriptionLocalizable(typeof(Resource), "DispersePattern_Random")]
        RANDOM = 1,
        [DescriptionLocalizable(typeof(Resource), "DispersePattern_Ring")]
        RING = 2
    }
}
