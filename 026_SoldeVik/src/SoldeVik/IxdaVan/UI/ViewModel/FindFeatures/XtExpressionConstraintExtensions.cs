/*
 * Classifies XtExpressionConstraint values as attribute or spatial, and converts spatial ones to
 * and from XtSqlSpatialOperator. The static constructor fills one table from SQL operator to
 * constraint and derives the reverse table by swapping keys and values. Both directions therefore
 * stay in step, and a new pair only needs adding once. Where is the sole attribute constraint and
 * every other value counts as spatial. The six distance variants (planar, geodesic and 3D, each
 * with its negation) are listed separately. Conversions throw ArgumentException with a formatted
 * resource message for any value absent from the table.
 */
namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using SoldeVik.IxdaVan.Core.Enums;

    public static class XtExpressionConstraintExtensions
    {
        /// <summary>
        /// A plain array behind the interface, so Contains checks its six entries one by one.
        /// </summary>
        private static readonly IEnumerable<XtExpressionConstraint> DistanceOperators;

        /// <summary>
        /// Holds 32 one-to-one pairs, and each key and each value appears once.
        /// </summary>
        private static readonly Dictionary<XtSqlSpatialOperator, XtExpressionConstraint> SqlToXtMap;

        private static readonly Dictionary<XtExpressionConstraint, XtSqlSpatialOperator> XtToSqlMap;

        static XtExpressionConstraintExtensions()
        {
            // Every constraint listed here also has a map entry, so distance constraints convert
            // like the others.
            DistanceOperators = new[]
            {
                XtExpressionConstraint.WithinDistance,
                XtExpressionConstraint.NotWithinDistance,
                XtExpressionConstraint.WithinDistanceGeodesic,
                XtExpressionConstraint.NotWithinDistanceGeodesic,
                XtExpressionConstraint.WithinDistance3D,
                XtExpressionConstraint.NotWithinDistance3D
            };

            SqlToXtMap = new Dictionary<XtSqlSpatialOperator, XtExpressionConstraint>
            {
                { XtSqlSpatialOperator.Intersects, XtExpressionConstraint.Intersects },
                { XtSqlSpatialOperator.DoesNotIntersect, XtExpressionConstraint.DoesNotIntersect },
                { XtSqlSpatialOperator.Touches, XtExpressionConstraint.Touches },
                { XtSqlSpatialOperator.DoesNotTouch, XtExpressionConstraint.DoesNotTouch },
                { XtSqlSpatialOperator.Identical, XtExpressionConstraint.Identical },
                { XtSqlSpatialOperator.NotIdentical, XtExpressionConstraint.NotIdentical },
                { XtSqlSpatialOperator.SharesLineSegment, XtExpressionConstraint.SharesLineSegment },
                { XtSqlSpatialOperator.DoesNotShareLineSegment, XtExpressionConstraint.DoesNotShareLineSegment },
                { XtSqlSpatialOperator.Crosses, XtExpressionConstraint.Crosses },
                { XtSqlSpatialOperator.DoesNotCross, XtExpressionConstraint.DoesNotCross },
                { XtSqlSpatialOperator.HasCentroidIn, XtExpressionConstraint.HasCentroidIn },
                { XtSqlSpatialOperator.DoesNotHaveCentroidIn, XtExpressionConstraint.DoesNotHaveCentroidIn },
                { XtSqlSpatialOperator.WithinDistance, XtExpressionConstraint.WithinDistance },
                { XtSqlSpatialOperator.NotWithinDistance, XtExpressionConstraint.NotWithinDistance },
                { XtSqlSpatialOperator.WithinDistanceGeodesic, XtExpressionConstraint.WithinDistanceGeodesic },
                { XtSqlSpatialOperator.NotWithinDistanceGeodesic, XtExpressionConstraint.NotWithinDistanceGeodesic },
                { XtSqlSpatialOperator.Contains, XtExpressionConstraint.Contains },
                { XtSqlSpatialOperator.DoesNotContain, XtExpressionConstraint.DoesNotContain },
                { XtSqlSpatialOperator.ContainsCompletely, XtExpressionConstraint.ContainsCompletely },
                { XtSqlSpatialOperator.DoesNotContainCompletely, XtExpressionConstraint.DoesNotContainCompletely },
                { XtSqlSpatialOperator.ContainsClementini, XtExpressionConstraint.ContainsClementini },
                { XtSqlSpatialOperator.DoesNotContainClementini, XtExpressionConstraint.DoesNotContainClementini },
                { XtSqlSpatialOperator.Within, XtExpressionConstraint.Within },
                { XtSqlSpatialOperator.NotWithin, XtExpressionConstraint.NotWithin },
                { XtSqlSpatialOperator.WithinCompletely, XtExpressionConstraint.WithinCompletely },
                { XtSqlSpatialOperator.NotWithinCompletely, XtExpressionConstraint.NotWithinCompletely },
                { XtSqlSpatialOperator.WithinClementini, XtExpressionConstraint.WithinClementini },
                { XtSqlSpatialOperator.NotWithinClementini, XtExpressionConstraint.NotWithinClementini },
                { XtSqlSpatialOperator.Intersects3D, XtExpressionConstraint.Intersects3D },
                { XtSqlSpatialOperator.DoesNotIntersect3D, XtExpressionConstraint.DoesNotIntersect3D },
                { XtSqlSpatialOperator.WithinDistance3D, XtExpressionConstraint.WithinDistance3D },
                { XtSqlSpatialOperator.NotWithinDistance3D, XtExpressionConstraint.NotWithinDistance3D }
            };

            // ToDictionary would throw if two SQL operators mapped to the same constraint, so the
            // values in SqlToXtMap must stay unique.
            XtToSqlMap = SqlToXtMap.ToDictionary(kv => kv.Value, kv => kv.Key);
        }

        /// <summary>
        /// True for any value other than Where, including values with no map entry, so a true
        /// result does not guarantee that ToSqlSpatialOperator succeeds.
        /// </summary>
        public static bool IsSpatial(this XtExpressionConstraint constraint)
        {
            return constraint != XtExpressionConstraint.Where;
        }

        /// <summary>
        /// Distance constraints are a subset of the spatial ones; for example, WithinDistance3D
        /// returns true both here and from IsSpatial.
        /// </summary>
        public static bool IsSpatialWithDistance(this XtExpressionConstraint constraint)
        {
            return DistanceOperators.Contains(constraint);
        }

        /// <summary>
        /// The exact complement of IsSpatial, so every value is either attribute or spatial, never
        /// both.
        /// </summary>
        public static bool IsAttribute(this XtExpressionConstraint constraint)
        {
            return constraint == XtExpressionConstraint.Where;
        }

        /// <summary>
        /// Where has no entry in XtToSqlMap, so calling this on Where throws; callers should check
        /// IsSpatial first.
        /// </summary>
        public static XtSqlSpatialOperator ToSqlSpatialOperator(this XtExpressionConstraint constraint)
        {
            XtSqlSpatialOperator @operator;
            // TryGetValue avoids a KeyNotFoundException, so a failure can carry the resource
            // message instead.
            if (XtToSqlMap.TryGetValue(constraint, out @operator))
            {
                return @operator;
            }

            // The format receives the unmatched value and a label for the target kind, and the
            // parameter name identifies which argument failed.
            throw new ArgumentException(string.Format(
                Resources.Strings.ExceptionUnhandledEnumValue, constraint, Resources.Strings.ExceptionSpatialOperator), "constraint");
        }

        /// <summary>
        /// Converts in the reverse direction despite sharing the method name; overload resolution
        /// picks it by receiver type, so XtSqlSpatialOperator.Touches yields
        /// XtExpressionConstraint.Touches.
        /// </summary>
        public static XtExpressionConstraint ToSqlSpatialOperator(this XtSqlSpatialOperator sqlOperator)
        {
            XtExpressionConstraint constraint;
            if (SqlToXtMap.TryGetValue(sqlOperator, out constraint))
            {
                return constraint;
            }

            // Reached by any SQL operator outside the 32 mapped keys, with the constraint label
            // used in place of the spatial-operator one.
            throw new ArgumentException(string.Format(
                Resources.Strings.ExceptionUnhandledEnumValue, sqlOperator, Resources.Strings.ExceptionConstraint), "sqlOperator");
        }
    }
}
