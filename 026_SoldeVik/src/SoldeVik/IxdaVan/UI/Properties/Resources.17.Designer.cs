namespace SoldeVik.IxdaVan.UI.Properties {
    public partial class Resources {
        public static string XtExpressionConstraint_DoesNotContainClementini_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61104), resourceCulture);

        public static string XtExpressionConstraint_DoesNotContainClementini_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61917), resourceCulture);

        public static string XtExpressionConstraint_DoesNotContainCompletely_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59870), resourceCulture);

        public static string XtExpressionConstraint_DoesNotContainCompletely_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62624), resourceCulture);

        public static string XtExpressionConstraint_DoesNotCross_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62562), resourceCulture);

        public static string XtExpressionConstraint_DoesNotCross_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63195), resourceCulture);

        public static string XtExpressionConstraint_DoesNotHaveCentroidIn_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57562), resourceCulture);

        public static string XtExpressionConstraint_DoesNotHaveCentroidIn_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58930), resourceCulture);

        public static string XtExpressionConstraint_DoesNotIntersect_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58427), resourceCulture);

        public static string XtExpressionConstraint_DoesNotIntersect_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62547), resourceCulture);

        public static string XtExpressionConstraint_DoesNotIntersect3D_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63087), resourceCulture);

        public static string XtExpressionConstraint_DoesNotIntersect3D_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59187), resourceCulture);

        public static string XtExpressionConstraint_DoesNotShareLineSegment_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63684), resourceCulture);

        public static string XtExpressionConstraint_DoesNotShareLineSegment_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57858), resourceCulture);

        public static string XtExpressionConstraint_DoesNotTouch_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57389), resourceCulture);

        public static string XtExpressionConstraint_DoesNotTouch_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60274), resourceCulture);

        public static string XtExpressionConstraint_HasCentroidIn_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59303), resourceCulture);

        public static string XtExpressionConstraint_HasCentroidIn_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58489), resourceCulture);

        public static string XtExpressionConstraint_Identical_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59798), resourceCulture);

        public static string XtExpressionConstraint_Identical_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60667), resourceCulture);

        public static string XtExpressionConstraint_Intersects_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60374), resourceCulture);

        public static string XtExpressionConstraint_Intersects_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61385), resourceCulture);

        public static string XtExpressionConstraint_Intersects3D_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 57790), resourceCulture);

        public static string XtExpressionConstraint_Intersects3D_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59107), resourceCulture);

        public static string XtExpressionConstraint_NotIdentical_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59709), resourceCulture);

        public static string XtExpressionConstraint_NotIdentical_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 63146), resourceCulture);

        public static string XtExpressionConstraint_NotWithin_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 62442), resourceCulture);

        public static string XtExpressionConstraint_NotWithin_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59615), resourceCulture);

        public static string XtExpressionConstraint_NotWithinClementini_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59728), resourceCulture);

        public static string XtExpressionConstraint_NotWithinClementini_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58547), resourceCulture);

        public static string XtExpressionConstraint_NotWithinCompletely_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61850), resourceCulture);

        public static string XtExpressionConstraint_NotWithinCompletely_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59684), resourceCulture);

        public static string XtExpressionConstraint_NotWithinDistance_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 58605), resourceCulture);

        public static string XtExpressionConstraint_NotWithinDistance_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 61748), resourceCulture);

        public static string XtExpressionConstraint_NotWithinDistance3D_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60557), resourceCulture);

        public static string XtExpressionConstraint_NotWithinDistance3D_DisplayName => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 60558), resourceCulture);

        public static string XtExpressionConstraint_NotWithinDistanceGeodesic_Description => ResourceManager.GetString(global::IxdaVan.StringLookup.Decrypt("", 59585), resourceCulture);
    }
}
