/*
 * Serializable coordinate format choice: NONE 0, DMS 1 and DDM 2. Each member has localizable
 * display name and description keys and an icon key, and NONE reuses the SoldeVik_NoAction icon
 * key of SpatialSortOrder.NONE.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;

namespace SoldeVik.Utils.Configurator.Configs
{
     [System.Serializable]
    public enum XyConvertMode
    {
        [DisplayNameLocalizable(typeof(Resource), "XyConvertMode_NONE")]
        [DescriptionLocalizable(typeof(Resource), "XyConvertMode_NONE_Description")]
        [IconResourceKey("SoldeVik_NoAction")]
        NONE = 0,
        [DescriptionLocalizable(typeof(Resource), "XyConvertMode_DMS_Description")]
        [IconResourceKey("SoldeVik_AddXYZ_UnitsFormat_DMS")]
        [DisplayNameLocalizable(typeof(Resource), "XyConvertMode_DMS")]
        DMS = 1,
        [DescriptionLocalizable(typeof(Resource), "XyConvertMode_DDM_Description")]
        [IconResourceKey("SoldeVik_AddXYZ_UnitsFormat_DDM")]
        [DisplayNameLocalizable(typeof(Resource), "XyConvertMode_DDM")]
        DDM = 2,
    }
}
