/*
 * Lists seven ways to split a polyline, from splitting at every vertex to splitting at
 * slope-change points. Each member carries localized name and description keys from EnumRes for
 * display.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum SplitPolylineMethod
    {
        /// <summary>
        /// Only this value is explicit. The others count up from it: INTO_SPECIFIED_SEGMENTS 2,
        /// INTO_EQUAL_SEGMENTS 3, AT_INTERSECTIONS 4, BY_ANOTHER_LAYER 5,
        /// AT_ALL_DIRECTIONS_CHANGE_POINTS 6 and AT_SLOPE_CHANGE_POINTS 7. Because of this, 0 names
        /// no member.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_ALL_VERTICES"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_ALL_VERTICES")]
        AT_ALL_VERTICES = 1,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_INTO_SPECIFIED_SEGMENTS"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_INTO_SPECIFIED_SEGMENTS")]
        INTO_SPECIFIED_SEGMENTS,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_INTO_EQUAL_SEGMENTS"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_INTO_EQUAL_SEGMENTS")]
        INTO_EQUAL_SEGMENTS,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_INTERSECTIONS"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_INTERSECTIONS")]
        AT_INTERSECTIONS,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_BY_ANOTHER_LAYER"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_BY_ANOTHER_LAYER")]
        BY_ANOTHER_LAYER,
        /// <summary>
        /// Inserting a member here or higher up shifts the numbers of every member declared after
        /// it.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_ALL_DIRECTIONS_CHANGE_POINTS"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_ALL_DIRECTIONS_CHANGE_POINTS")]
        AT_ALL_DIRECTIONS_CHANGE_POINTS,
        [DisplayNameLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_SLOPE_CHANGE_POINTS"), DescriptionLocalizable(typeof(EnumRes), "SplitPolylineMethod_AT_SLOPE_CHANGE_POINTS")]
        AT_SLOPE_CHANGE_POINTS,
    }
}
