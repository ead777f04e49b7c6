/*
 * Turns ArcObjects features and geometries into sequences of HullPoint coordinates, splits
 * sequences into runs, and prepares field sets for a workspace. HullPointsOfFeature passes the
 * feature's ShapeCopy to HullPointsOfGeometry, which may project it, densifies curves and yields
 * one HullPoint per vertex. GroupWhile and GroupWhileSelect start a new run wherever a predicate
 * against the run's first element fails.
 */
namespace IxdaVan
{
    using System.Collections.Generic;
    using System.Linq;
    using ESRI.ArcGIS.Geodatabase;
    using ESRI.ArcGIS.Geometry;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Tools;

    internal static class GeometryPointExtensions
    {
        /// <summary>
        /// The null check runs at call time because this method only returns the iterator, and the
        /// geometry work waits until enumeration.
        /// </summary>
        public static IEnumerable<HullPoint> HullPointsOfFeature(this IFeature feature, ISpatialReference spatialReference = null)
        {
            if (feature == null)
            {
                throw new System.ArgumentNullException(nameof(feature));
            }

            return HullPointsOfGeometry(feature.ShapeCopy, spatialReference);
        }

        /// <summary>
        /// Nothing runs until enumeration, and Project and Densify change the given geometry in
        /// place.
        /// </summary>
        public static IEnumerable<HullPoint> HullPointsOfGeometry(IGeometry geometry, ISpatialReference spatialReference = null)
        {
            if (!geometry.IsNullOrEmpty())
            {
                if (spatialReference != null)
                {
                    // Projection happens only when the geometry's spatial reference supports
                    // comparison and differs from the target, ignoring vertical systems.
                    if (geometry.SpatialReference is ICompareCoordinateSystems compareSpatialReferences)
                    {
                        if (!compareSpatialReferences.IsEqualNoVCS(spatialReference))
                        {
                            geometry.Project(spatialReference);
                        }
                    }
                }

                // Emptiness is checked again after any projection, so an empty result yields no
                // points.
                if (geometry.IsEmpty)
                {
                    yield break;
                }

                // Types not listed fall through and yield nothing.
                switch (geometry.GeometryType)
                {
                    case esriGeometryType.esriGeometryPoint:
                        var point = (IPoint)geometry;
                        yield return new HullPoint(point.X, point.Y);
                        break;
                    case esriGeometryType.esriGeometryPolyline:
                    case esriGeometryType.esriGeometryPolygon:
                    case esriGeometryType.esriGeometryMultipoint:
                    case esriGeometryType.esriGeometryMultiPatch:
                    case esriGeometryType.esriGeometryTriangleStrip:
                    case esriGeometryType.esriGeometryTriangleFan:
                        // Curved segments become straight ones before vertices are read, so the
                        // points follow the curve.
                        if (geometry.HasCurves())
                        {
                            ((IPolycurve)geometry).Densify(0, -1);
                        }

                        foreach (var hullPoint in ((IPointCollection)geometry).AsEnumerable().Select(vertex => new HullPoint(vertex.X, vertex.Y)))
                        {
                            yield return hullPoint;
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// As an iterator, it throws on null arguments only once enumeration starts. Each element
        /// is compared with the run's first element, not the previous one: with lengths allowed to
        /// differ by at most 1, "a","ab","abc" gives ["a","ab"] and ["abc"]. An empty source yields
        /// one empty group.
        /// </summary>
        public static IEnumerable<IEnumerable<T>> GroupWhile<T>(this IEnumerable<T> source, System.Func<T, T, bool> predicate) where T : class
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(nameof(source));
            }

            if (predicate == null)
            {
                throw new System.ArgumentNullException(nameof(predicate));
            }

            var chunk = new List<T>();
            // Null means no run has started, so a null first element lets the next element join
            // the same chunk without the predicate.
            T current = null;
            foreach (var element in source)
            {
                if (current == null)
                {
                    current = element;
                    chunk.Add(current);
                    continue;
                }

                if (predicate(current, element))
                {
                    chunk.Add(element);
                    continue;
                }

                current = element;
                // ToArray copies the run so that clearing the shared list leaves groups already
                // yielded unchanged.
                yield return chunk.ToArray();
                chunk.Clear();
                chunk.Add(current);
            }

            yield return chunk.ToArray();
        }

        /// <summary>
        /// The predicate sees source elements while the groups hold selector results, with the
        /// selector called once per element.
        /// </summary>
        public static IEnumerable<IEnumerable<T1>> GroupWhileSelect<T0, T1>(this IEnumerable<T0> source, System.Func<T0, T1> selector, System.Func<T0, T0, bool> predicate) where T0 : class
        {
            if (source == null)
            {
                throw new System.ArgumentNullException(nameof(source));
            }

            if (selector == null)
            {
                throw new System.ArgumentNullException(nameof(selector));
            }

            if (predicate == null)
            {
                throw new System.ArgumentNullException(nameof(predicate));
            }

            var chunk = new List<T1>();
            T0 current = null;
            foreach (var element in source)
            {
                if (current == null)
                {
                    current = element;
                    chunk.Add(selector(current));
                    continue;
                }

                if (predicate(current, element))
                {
                    chunk.Add(selector(element));
                    continue;
                }

                current = element;
                yield return chunk.ToArray();
                chunk.Clear();
                chunk.Add(selector(current));
            }

            yield return chunk.ToArray();
        }

        public static IFields ValidateFieldAliases(IWorkspace workspace, IFields fields)
        {
            if (workspace == null)
            {
                throw new System.ArgumentNullException(nameof(workspace));
            }

            if (fields == null)
            {
                throw new System.ArgumentNullException(nameof(fields));
            }

            var checker =
                new FieldCheckerClass { ValidateWorkspace = workspace, InputWorkspace = workspace };

            // Field errors are discarded, and the alias loop expects the validated fields to match
            // the input by index and count.
            checker.Validate(fields, out _, out var validatedFields);
            for (var i = 0; i < validatedFields.FieldCount; i++)
            {
                ((IFieldEdit)validatedFields.Field[i]).AliasName_2 = fields.Field[i].AliasName;
            }

            return validatedFields;
        }
    }
}
