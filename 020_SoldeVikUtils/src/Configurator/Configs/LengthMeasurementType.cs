/*
 * Lists how lengths are measured: planar, geodesic, along a loxodrome or along a great ellipse.
 * Values run 0 to 3, with Planar as the default.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum LengthMeasurementType
    {
        [DescriptionLocalizable(typeof(Resource), "LengthMeasurementType_Planar")]
        Planar = 0,
        [DescriptionLocalizable(typeof(Resource), "LengthMeasurementType_Geodesic")]
        Geodesic = 1,
        [DescriptionLocalizable(typeof(Resource), "LengthMeasurementType_Loxodrome")]
        Loxodrome = 2,
        [DescriptionLocalizable(typeof(Resource), "LengthMeasurementType_GreatElliptic")]
        GreatElliptic = 3
    }
}
