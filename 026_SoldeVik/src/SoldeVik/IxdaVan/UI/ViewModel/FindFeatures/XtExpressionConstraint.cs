/*
 * Lists the 33 conditions a find-features expression can use, each tagged with localizable
 * display-name and description keys in Resources. Where comes first with value 0. The other 32
 * form positive and negative pairs, with the positive relation at an odd value and its negation at
 * the next even value. Values follow declaration order, so inserting or reordering members shifts
 * the integer of every later member wherever those integers are persisted.
 */
using System;
using System.Xml.XPath;

using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Schematic;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    /// <summary>
    /// Enums are serializable without this attribute; a serializer that writes the underlying int
    /// makes each member's position part of the stored format.
    /// </summary>
    [Serializable]
    public enum XtExpressionConstraint
    {
        /// <summary>
        /// Where has value 0, so default(XtExpressionConstraint) and any unassigned field of this
        /// type read as Where. It is the only member without a negated partner.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Where_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Where_Description")]
        Where,
        /// <summary>
        /// Intersects = 1 and DoesNotIntersect = 2 open the paired block; from here to the end,
        /// each negation sits at its positive value plus one.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Intersects_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Intersects_Description")]
        Intersects,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotIntersect_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotIntersect_Description")]
        DoesNotIntersect,
        /// <summary>
        /// Each key repeats the member name between the XtExpressionConstraint_ prefix and the
        /// _DisplayName or _Description suffix. Renaming a member leaves these strings as they are,
        /// so they have to be edited alongside it.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Touches_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Touches_Description")]
        Touches,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotTouch_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotTouch_Description")]
        DoesNotTouch,
        /// <summary>
        /// Identical = 5 and NotIdentical = 6 use the Not prefix rather than DoesNot, so the
        /// negation wording varies from pair to pair and a partner can't be found by one fixed
        /// prefix.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Identical_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Identical_Description")]
        Identical,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotIdentical_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotIdentical_Description")]
        NotIdentical,
        /// <summary>
        /// SharesLineSegment = 7 pairs with DoesNotShareLineSegment = 8, where the verb loses its s
        /// as well as gaining a prefix.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_SharesLineSegment_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_SharesLineSegment_Description")]
        SharesLineSegment,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotShareLineSegment_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotShareLineSegment_Description")]
        DoesNotShareLineSegment,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Crosses_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Crosses_Description")]
        Crosses,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotCross_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotCross_Description")]
        DoesNotCross,
        /// <summary>
        /// HasCentroidIn = 11 pairs with DoesNotHaveCentroidIn = 12, whose name changes the verb as
        /// well as adding a prefix.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_HasCentroidIn_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_HasCentroidIn_Description")]
        HasCentroidIn,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotHaveCentroidIn_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotHaveCentroidIn_Description")]
        DoesNotHaveCentroidIn,
        /// <summary>
        /// WithinDistance = 13 through NotWithinDistanceGeodesic = 16 are two distance pairs. The
        /// 3D distance pair sits apart from them, at 31 and 32.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistance_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistance_Description")]
        WithinDistance,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistance_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistance_Description")]
        NotWithinDistance,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistanceGeodesic_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistanceGeodesic_Description")]
        WithinDistanceGeodesic,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistanceGeodesic_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistanceGeodesic_Description")]
        NotWithinDistanceGeodesic,
        /// <summary>
        /// Contains, Within and their Completely and Clementini variants fill values 17 through 28
        /// as six consecutive pairs, with the Contains family first.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Contains_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Contains_Description")]
        Contains,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContain_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContain_Description")]
        DoesNotContain,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_ContainsCompletely_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_ContainsCompletely_Description")]
        ContainsCompletely,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContainCompletely_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContainCompletely_Description")]
        DoesNotContainCompletely,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_ContainsClementini_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_ContainsClementini_Description")]
        ContainsClementini,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContainClementini_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotContainClementini_Description")]
        DoesNotContainClementini,
        /// <summary>
        /// Each Within-family member sits exactly 6 above its Contains counterpart, for example
        /// WithinClementini at 27 against ContainsClementini at 21, because both families list the
        /// base, Completely and Clementini forms in the same order.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Within_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Within_Description")]
        Within,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithin_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithin_Description")]
        NotWithin,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_WithinCompletely_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_WithinCompletely_Description")]
        WithinCompletely,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinCompletely_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinCompletely_Description")]
        NotWithinCompletely,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_WithinClementini_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_WithinClementini_Description")]
        WithinClementini,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinClementini_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinClementini_Description")]
        NotWithinClementini,
        /// <summary>
        /// The 3D members take values 29 to 32, so adding a relation before them renumbers all
        /// four.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_Intersects3D_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_Intersects3D_Description")]
        Intersects3D,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotIntersect3D_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_DoesNotIntersect3D_Description")]
        DoesNotIntersect3D,
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistance3D_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_WithinDistance3D_Description")]
        WithinDistance3D,
        /// <summary>
        /// This last member has value 32, the highest. A cast such as (XtExpressionConstraint)33
        /// still compiles and yields an unnamed value, because C# enums are not range-checked.
        /// </summary>
        [DisplayNameLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistance3D_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtExpressionConstraint_NotWithinDistance3D_Description")]
        NotWithinDistance3D
    }
}
