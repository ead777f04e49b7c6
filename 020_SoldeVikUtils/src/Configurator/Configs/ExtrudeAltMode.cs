/*
 * Lists altitude modes for extrusion, numbered from 1.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum ExtrudeAltMode
    {
        [DescriptionLocalizable(typeof(Resource), "ExtrudeAltMode_ClampToGround")]
        ClampToGround = 1,
        [DescriptionLocalizable(typeof(Resource), "ExtrudeAltMode_RelativeToGround")]
        RelativeToGround = 2,
        [DescriptionLocalizable(typeof(Resource), "ExtrudeAltMode_Absolute")]
        Absolute = 3,
        /// <summary>
        /// The two sea-floor modes have no localized description, unlike the first three.
        /// </summary>
        RelativeToSeaFloor = 4,
        ClampToSeaFloor = 5
    }
}
