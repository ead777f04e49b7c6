using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;

namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Feature statistics for feature geometries.
	/// </summary>
	[Serializable]
	public enum FeatureStatistics
	{
		/// <summary>
		/// The feature ID using original geographic database feature ID
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_FID")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_FID")]
		FID = 0,
		/// <summary>
		/// Minimum value of feature extent on X axis
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_X_MIN")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_X_MIN")]
		EXTENT_X_MIN = 1,
		/// <summary>
		/// Maximum value of feature extent on X axis
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_X_MAX")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_X_MAX")]
		EXTENT_X_MAX = 2,
		/// <summary>
		/// Minimum value of feature extent on Y axis
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_Y_MIN")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_Y_MIN")]
		EXTENT_Y_MIN = 3,
		/// <summary>
		/// Maximum value of feature extent on Y axis
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_Y_MAX")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_EXTENT_Y_MAX")]
		EXTENT_Y_MAX = 4,
		/// <summary>
		/// Feature vertices count (Polygon/polyline features only) E.g. A "pentagon" feature will always return 5 here
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_VERTICES_COUNT")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_VERTICES_COUNT")]
		VERTICES_COUNT = 5,
		/// <summary>
		/// Feature parts count (Polygon/polyline features only)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_PARTS_COUNT")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_PARTS_COUNT")]
		PARTS_COUNT = 6,
		/// <summary>
		/// Feature interior rings count (In case polygon has hole(s) a part may have multiple rings
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_INT_RING_COUNT")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_INT_RING_COUNT")]
		INT_RING_COUNT = 7,
		/// <summary>
		/// Feature exterior rings count
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_EXT_RING_COUNT")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_EXT_RING_COUNT")]
		EXT_RING_COUNT = 8,
		/// <summary>
		/// Feature extent X center value
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_CENTER_X")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_CENTER_X")]
		CENTER_X = 9,
		/// <summary>
		/// Feature extent Y center value
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_CENTER_Y")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_CENTER_Y")]
		CENTER_Y = 10,
		/// <summary>
		/// X coordinate to the feature outermost vertex which is nearest to the feature center
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_NEAREST_TO_CENTER_X")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_NEAREST_TO_CENTER_X")]
		NEAREST_TO_CENTER_X = 11,
		/// <summary>
		/// Y coordinate to the feature outermost vertex which is nearest to the feature center
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_NEAREST_TO_CENTER_Y")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_NEAREST_TO_CENTER_Y")]
		NEAREST_TO_CENTER_Y = 12,
		/// <summary>
		/// From (start) point X coordinate
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_FROM_X")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_FROM_X")]
		FROM_X = 13,
		/// <summary>
		/// From (start) point Y coordinate
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_FROM_Y")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_FROM_Y")]
		FROM_Y = 14,
		/// <summary>
		/// End (to) point X coordinate
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_TO_X")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_TO_X")]
		TO_X = 15,
		/// <summary>
		/// End (to) point Y coordinate
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_TO_Y")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_TO_Y")]
		TO_Y = 16,
		/// <summary>
		/// The position in the X dimension at which you want to place the label.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_LABEL_X")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_LABEL_X")]
		LABEL_X = 17,
		/// <summary>
		/// The position in the Y dimension at which you want to place the label.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_LABEL_Y")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_LABEL_Y")]
		LABEL_Y = 18,
		/// <summary>
		/// Feature area (Returns 0 for features other than polygon)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_AREA")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_AREA")]
		AREA = 19,
		/// <summary>
		/// Feature perimeter/length (Returns 0 for features other than polyline/polygon)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_LENGTH")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_LENGTH")]
		LENGTH = 20,
		/// <summary>
		/// Feature Z value (Valid only if feature has z values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_Z")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_Z")]
		Z = 21,
		/// <summary>
		/// Feature minimum z value (Valid only if feature has z values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_Z_MIN")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_Z_MIN")]
		Z_MIN = 22,
		/// <summary>
		/// Feature maximum Z value (Valid only if feature has z values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_Z_MAX")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_Z_MAX")]
		Z_MAX = 23,
		/// <summary>
		/// Feature average Z value (Valid only if feature has z values) (average of all z values in the geometry)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_Z_AVG")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_Z_AVG")]
		Z_AVG = 24,
		/// <summary>
		/// Feature m value (Valid only if feature has m values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_M")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_M")]
		M = 25,
		/// <summary>
		/// Feature minimum m values (Valid only if feature has m values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_M_MIN")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_M_MIN")]
		M_MIN = 26,
		/// <summary>
		/// Feature maximum m value (Valid only if feature has m values)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_M_MAX")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_M_MAX")]
		M_MAX = 27,
		/// <summary>
		/// Feature average m value of all M values for vertices of feature
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_M_AVG")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_M_AVG")]
		M_AVG = 28,
		/// <summary>
		/// Geodesic azimuthal angle (Returns 0 for features other than polyline. Polyline must have at least 2 points.)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_AZIMUTH")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_AZIMUTH")]
		AZIMUTH = 29,
		/// <summary>
		/// Rhumb line azimuthal angle (Returns 0 for features other than polyline. Polyline must have at least 2 points.)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_RHUMB")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_RHUMB")]
		RHUMB = 30,
		/// <summary>
		/// Direction angle (Returns 0 for features other than polyline. Polyline must have at least 2 points.)
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatistics_DIR_ANGLE")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatistics_DIR_ANGLE")]
		DIR_ANGLE = 31,
	}

	/// <summary>
	/// Defines calculation method to be used to calculateAzimuth and direction.
	/// </summary>
	[Serializable]
	public enum FeatureStatisticsDirectionCalculationMethod
	{
		/// <summary>
		///Use start and endpoints of the feature as reference to calculate angle
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatisticsCalculationMethod_EndFeaturePoints")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatisticsCalculationMethod_EndFeaturePoints_Description")]
		EndFeaturePoints = 0,
		/// <summary>
		/// Use average segment angle of the feature
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatisticsCalculationMethod_AverageSegmentDirection")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatisticsCalculationMethod_AverageSegmentDirection_Description")]
		AverageSegmentDirection = 1
	}

	/// <summary>
	/// Feautre statistics output table type
	/// </summary>
	[Serializable]
	public enum FeatureStatisticsOutputType
	{
		/// <summary>
		/// Add statistics information to the input table.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_InputTable")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_InputTable_Description")]
		InputTable = 0,
		/// <summary>
		/// Make new in memory table containing statistics information
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_NewTable")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_NewTable_Description")]
		NewTable = 1,
		/// <summary>
		/// Output new in memory point feature class with statistics information.
		/// </summary>
		[DisplayNameLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_NewFeatureClass")]
		[DescriptionLocalizable(typeof(EnumRes), "FeatureStatisticsOutputType_NewFeatureClass_Description")]
		NewFeatureClass = 2,
	}
}
