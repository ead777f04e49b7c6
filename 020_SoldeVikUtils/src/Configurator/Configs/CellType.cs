/*
 * Lists cell shapes with implicit values Rectangular = 0 and Hexagonal = 1; because the enum is
 * serializable, reordering them changes stored values.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
    [Serializable]
    public enum CellType
    {
        [DescriptionLocalizable(typeof(Resource), "CellType_Rectangular")]
        Rectangular,
        [DescriptionLocalizable(typeof(Resource), "CellType_Hexagonal")]
        Hexagonal
    }
}
