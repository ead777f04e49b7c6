/*
 * Extension methods on an ArcObjects active view that move the visible extent, read its user scale
 * list, store bookmarks and clip geometries to what is visible. PanTo, ZoomTo and CreateBookmark
 * follow one pattern: null arguments throw before any work, an empty envelope is ignored, and the
 * target envelope is sized, projected and then applied or stored. Any exception after the argument
 * checks is logged instead of rethrown. An envelope with zero width and zero height is treated as
 * a point and given a size from the current or full extent.
 */
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    public static class ActiveViewExtensions
    {
        /// <summary>
        /// Pans to the given Envelope. The new extent will be projected into the active view's spatial reference
        /// </summary>
        /// <param name="newExtent">The Envelope to pan to</param>
        public static void PanTo(this IActiveView activeView, IEnvelope newExtent)
        {
            if (activeView is null)
                throw new ArgumentNullException(nameof(activeView));

            if (newExtent is null)
                throw new ArgumentNullException(nameof(newExtent));

            try
            {
                if (newExtent.IsEmpty)
                    return;

                // The caller's envelope is changed in place by the steps below, so a caller that
                // reuses it afterwards sees the panned extent.
                IEnvelope oldExtent = activeView.Extent;
                // A point becomes a box the size of the current view, centred on the point; e.g.
                // point (100, 50) with a 40 x 20 view gives x 80..120 and y 40..60.
                if (newExtent.Width == 0 && newExtent.Height == 0)
                {
                    newExtent.PutCoords(newExtent.XMin - (oldExtent.Width / 2), newExtent.YMin - (oldExtent.Height / 2),
                        newExtent.XMin + (oldExtent.Width / 2), newExtent.YMin + (oldExtent.Height / 2));
                }

                newExtent.Project(oldExtent.SpatialReference);

                // With asRatio true, scaling by old size over new size makes the result exactly as
                // large as the current view, so panning keeps the zoom level and only moves the
                // centre; e.g. a 10-wide target in a 40-wide view is expanded by a factor of 4.
                newExtent.Expand((oldExtent.Width / newExtent.Width), (oldExtent.Height / newExtent.Height), true);
                newExtent.CenterAt(((IArea)newExtent).Centroid);
                activeView.Extent = newExtent;
                activeView.Refresh();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Extent cannot be set");
            }
        }

        /// <summary>
        /// When expand is true, the extent is padded by 5% of its size on each side. A point zooms
        /// to a box 5% of the full extent's size, unless the current view is already no wider and
        /// no taller than that box; in that case only the centre moves.
        /// </summary>
        public static void ZoomTo(this IActiveView activeView, IEnvelope extent, bool expand = true)
        {
            if (activeView is null)
                throw new ArgumentNullException(nameof(activeView));

            if (extent is null)
                throw new ArgumentNullException(nameof(extent));

            try
            {
                if (extent.IsEmpty)
                    return;

                IEnvelope oldExtent = activeView.FullExtent;
                IEnvelope currentExtent = activeView.Extent;

                double xMin, yMin, xMax, yMax;
                IEnvelope newExtent = new EnvelopeClass { SpatialReference = extent.SpatialReference };
                newExtent.SetEmpty();
                extent.QueryCoords(out xMin, out yMin, out xMax, out yMax);

                if (extent.Width == 0 && extent.Height == 0)
                {
                    // e.g. a full extent of 1000 x 600 gives a 50 x 30 box around the point.
                    double width = oldExtent.Width * 0.05, height = oldExtent.Height * 0.05;

                    if (currentExtent.Width > width || currentExtent.Height > height)
                    {
                        // Using yMin for both y bounds works here because a zero-height extent has
                        // yMin equal to yMax.
                        newExtent.PutCoords(xMin - width / 2, yMin - height / 2, xMax + width / 2, yMin + height / 2);
                    }
                    else
                    {
                        double cxMin, cyMin, cxMax, cyMax;
                        currentExtent.CenterAt(((IArea)extent).Centroid);
                        currentExtent.QueryCoords(out cxMin, out cyMin, out cxMax, out cyMax);
                        newExtent.PutCoords(cxMin, cyMin, cxMax, cyMax);
                    }
                }
                else if (expand)
                {
                    // Half of 10% goes on each side, so an extent from x 0 to 200 becomes -10 to
                    // 210.
                    double expandX = extent.Width * 0.1 / 2;
                    double expandY = extent.Height * 0.1 / 2;
                    newExtent.PutCoords(xMin - expandX, yMin - expandY, xMax + expandX, yMax + expandY);
                }
                else
                {
                    newExtent.PutCoords(xMin, yMin, xMax, yMax);
                }

                // The result is projected into the full extent's spatial reference, not kept in
                // the input's.
                newExtent.Project(oldExtent.SpatialReference);
                newExtent.CenterAt(((IArea)newExtent).Centroid);

                activeView.Extent = newExtent;
                activeView.Refresh();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Extent cannot be set");
            }
        }

        /// <summary>
        /// Gets the scale breaks of ScreenDisplay.DisplayTransformation as an IEnumerable of double
        /// </summary>
        /// <returns>An IEnumerable of double containing all the scale breaks of the IDisplayTransformationScales</returns>
        public static IEnumerable<double> GetScales(this IActiveView activeView)
        {
            if (activeView is null)
                throw new ArgumentNullException(nameof(activeView));

            // The user scales are copied into an array at once, so enumerating the result does not
            // read the transformation again; a transformation without the scales interface yields
            // an empty sequence.
            if (activeView.ScreenDisplay.DisplayTransformation is IDisplayTransformationScales displayTransformationScales)
                return Enumerable.Range(0, displayTransformationScales.UserScaleCount).Select(i => displayTransformationScales.GetUserScale(i)).ToArray();
            else
                return Enumerable.Empty<double>();
        }

        /// <summary>
        /// Create a bookmark of the specified extent for the active view's FocusMap
        /// </summary>
        /// <param name="name">Name of the bookmark</param>
        /// <param name="extent">Extent to use for the bookmark</param>
        public static void CreateBookmark(this IActiveView activeView, string name, IEnvelope extent)
        {
            if (activeView is null)
                throw new ArgumentNullException(nameof(activeView));

            if (extent is null)
                throw new ArgumentNullException(nameof(extent));

            try
            {
                if (extent.IsEmpty)
                    return;

                IEnvelope orig = activeView.FullExtent;

                double xMin, yMin, xMax, yMax;
                IEnvelope newExtent = new EnvelopeClass { SpatialReference = extent.SpatialReference };
                newExtent.SetEmpty();
                extent.QueryCoords(out xMin, out yMin, out xMax, out yMax);

                // This sizing matches ZoomTo with expand on, except that a point always gets the
                // box sized at 5% of the full extent, whatever the current view is.
                if (extent.Width == 0 && extent.Height == 0)
                {
                    newExtent.PutCoords(xMin - (orig.Width * 0.05 / 2), yMin - (orig.Height * 0.05 / 2), xMax + (orig.Width * 0.05 / 2), yMin + (orig.Height * 0.05 / 2));
                }
                else
                {
                    newExtent.PutCoords(xMin - (extent.Width * 0.1 / 2), yMin - (extent.Height * 0.1 / 2), xMax + (extent.Width * 0.1 / 2), yMax + (extent.Height * 0.1 / 2));
                }

                newExtent.Project(orig.SpatialReference);
                newExtent.CenterAt(((IArea)newExtent).Centroid);

                AOIBookmarkClass bookmark = new AOIBookmarkClass { Name = name, Location = newExtent };

                (activeView.FocusMap as IMapBookmarks).AddBookmark(bookmark);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "An error occured when creating bookmark");
            }
        }

        /// <summary>
        /// Clips geometry to the visible extent, or returns the same instance when its envelope
        /// lies wholly inside that extent. The extent is first brought into the geometry's spatial
        /// reference so the bounds are compared in one system; the clipped result keeps the input's
        /// dimension and comes back null if it is not a T.
        /// </summary>
        public static T Intersect<T>(this IActiveView mapView, T geometry) 
            where T : class, IGeometry
        {
            IEnvelope thisEnv = GeometryUtils.CloneAndProject<IEnvelope>(mapView.Extent, geometry.SpatialReference);

            IEnvelope env = geometry.Envelope;

            if (env.YMin < thisEnv.YMin || env.YMax > thisEnv.YMax || env.XMin < thisEnv.XMin || env.XMax > thisEnv.XMax)
                return ((ITopologicalOperator)geometry).Intersect(thisEnv, geometry.Dimension) as T;
            else
                return geometry;
        }

    }
}
