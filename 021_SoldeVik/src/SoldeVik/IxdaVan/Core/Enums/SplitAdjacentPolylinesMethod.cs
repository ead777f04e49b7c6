/*
 * Gives three split methods for adjacent polylines: none, create one, or create two. Each member
 * carries EnumRes name and description keys plus an icon key for display.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitAdjacentPolylinesMethod
    {
        /// <summary>
        /// NONE is value 0, so a zero-initialized setting selects no split. CREATE_ONE follows as 1
        /// and CREATE_TWO as 2, both set by declaration order.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_NONE"), DescriptionLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_NONE_Description"), IconResourceKey("SoldeVik_ConvertPolygon2Polyline_SplitMethod_None")]
        NONE,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_CREATE_ONE"), DescriptionLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_CREATE_ONE_Description"), IconResourceKey("SoldeVik_ConvertPolygon2Polyline_SplitMethod_CreateOne")]
        CREATE_ONE,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_CREATE_TWO"), DescriptionLocalizable(typeof(EnumRes), "SplitAdjacentPolylinesMethod_CREATE_TWO_Description"), IconResourceKey("SoldeVik_ConvertPolygon2Polyline_SplitMethod_CreateTwo")]
        CREATE_TWO
    }
}
