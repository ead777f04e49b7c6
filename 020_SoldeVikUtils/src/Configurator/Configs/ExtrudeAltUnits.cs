/*
 * Lists extrusion altitude units as meters = 1 and feet = 2, so 0 names no member.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExtrudeAltUnits
    {
        [DescriptionLocalizable(typeof(Resource), "ExtrudeAltUnits_Meters")]
        Meters = 1,
        [DescriptionLocalizable(typeof(Resource), "ExtrudeAltUnits_Feet")]
        Feet = 2
    }
}
