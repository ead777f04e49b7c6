using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
    /// <summary>
    /// Specifies records that should be written to the Export Points vertex file.
    /// </summary>
    [Serializable]
    public enum ExportPointCategory
    {
		///<summary>
		///Exports all point features.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_ALL")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_ALL_Description")]
        [IconResourceKey("SoldeVik_AllPoints")]
        ALL = 1,
		///<summary>
        ///Exports only the first point of each feature.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_START")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_START_Description")]
        [IconResourceKey("SoldeVik_Features2Points_Method_FirstPoint")]
        START = 2,
		///<summary>
		///Exports only the last point of each feature.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_END")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_END_Description")]
        [IconResourceKey("SoldeVik_Features2Points_Method_LastPoint")]
        END = 3,
		///<summary>
		///Exports the first and last point of each feature.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_BOTH_ENDS")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_BOTH_ENDS_Description")]
        [IconResourceKey("SoldeVik_Features2Points_Method_BothPoints")]
        BOTH_ENDS = 4,
		///<summary>
		///Exports only the center point of each polygon feature. Works only for polygon features.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_CENTER")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_CENTER_Description")]
        [IconResourceKey("SoldeVik_Features2Centroids_CenterPoint")]
        CENTER = 5,

		///<summary>
		///Exports intersection point features.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_INTERSECTION")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_INTERSECTION_Description")]
        [IconResourceKey("SoldeVik_IntersectionPoint")]
        INTERSECTION = 6,
		///<summary>
		///Exports polygon label points as defined by the map annotation. Works only for polygon features.
		///</summary>
        [DisplayNameLocalizable(typeof(EnumRes), "ExportPointCategory_LABEL")]
        [DescriptionLocalizable(typeof(EnumRes), "ExportPointCategory_LABEL_Description")]
        [IconResourceKey("SoldeVik_Features2Centroids_LabelPoint")]
        LABEL = 7,
    }
}
