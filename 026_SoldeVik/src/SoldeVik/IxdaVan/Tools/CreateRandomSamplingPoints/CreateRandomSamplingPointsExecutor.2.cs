/*
 * Provides the sampling helpers for the random point tool. SamplingLayer counts, searches and
 * weighs the features of one layer, using either the whole feature class or only the current
 * selection, as set by selectionOnly. RasterConstraint rejects candidate points that fall on
 * NoData pixels. LayerIndexSet builds one SamplingLayer per input layer. BuildFeatureWeights reads
 * shapes through SearchFeatures, turns their sizes into integer intervals and makes sampleCount
 * random draws over them, returning how many points each feature OID should get.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Tools.CreateRandomSamplingPoints
{
    public sealed partial class CreateRandomSamplingPointsExecutor
    {
        private partial class SamplingLayer
        {
            /// <summary>
            /// The count is computed once and then cached; a negative cachedFeatureCount means it
            /// has not been computed yet. In selection mode a missing selection set counts as 0,
            /// and that 0 is cached too.
            /// </summary>
            public int FeatureCount
            {
                get
                {
                    if (cachedFeatureCount >= 0) return cachedFeatureCount;
                    if (selectionOnly)
                    {
                        var ss = aoyo;
                        return cachedFeatureCount = (ss != null ? ss.Count : 0);
                    }

                    return cachedFeatureCount = aoyn.FeatureCount(new QueryFilterClass());
                }
            }

            /// <summary>
            /// Nothing is cached here. In selection mode, a missing selection set falls through to
            /// a filtered count of aoyn instead of returning 0.
            /// </summary>
            public int CountMatchingFeatures(IQueryFilter filter)
            {
                if (selectionOnly)
                {
                    var ss = aoyo;
                    if (ss != null)
                    {
                        ICursor c;
                        // The cursor is opened with recycling, which is enough because rows are
                        // only counted.
                        ss.Search(filter, true, out c);
                        return EnumerateRows(c).Count();
                    }
                }

                return aoyn.FeatureCount(filter);
            }

            /// <summary>
            /// Looks in the layer's field collection first, then in aoyn's fields. Returns null for
            /// a null or empty name, or when neither collection has the field.
            /// </summary>
            public IField GetField(string fieldName)
            {
                if (string.IsNullOrEmpty(fieldName)) return null;
                var ilf = aoym as ILayerFields;
                if (ilf != null)
                {
                    var li = ilf.FindField(fieldName);
                    if (li >= 0) return ilf.Field[li];
                }

                var i = aoyn.FindField(fieldName);
                return i >= 0 ? aoyn.Fields.Field[i] : null;
            }

            /* Resolves the index of a field defined on a layer/FeatureClass */
            public int FindFieldIndex(string fieldName)
            {
                // Unlike GetField, there is no fallback. When aoym exposes ILayerFields, the index
                // refers to the layer's fields, otherwise to aoyn's fields; -1 means not found or
                // an empty name.
                if (string.IsNullOrEmpty(fieldName)) return -1;
                var ilf = aoym as ILayerFields;
                return ilf != null ? ilf.FindField(fieldName) : aoyn.FindField(fieldName);
            }

            /// <summary>
            /// Cursors are tried in this order: the selection set in selection mode, then the
            /// display feature class if one exists, then the plain feature class, and finally
            /// aoym.Search. Every search recycles, so each feature must be read before the next
            /// NextFeature call.
            /// </summary>
            public IFeatureCursor SearchFeatures(IQueryFilter filter = null)
            {
                ICursor c = null;
                IFeatureCursor fc = null;
                if (selectionOnly)
                {
                    var fs = aoym as IFeatureSelection;
                    if (fs != null && fs.SelectionSet != null)
                    {
                        fs.SelectionSet.Search(filter, true, out c);
                        fc = (IFeatureCursor) c;
                    }
                }
                else if (layer != null)
                    fc = layer.DisplayFeatureClass != null
                        ? layer.SearchDisplayFeatures(filter, true)
                        : layer.Search(filter, true);

                return fc ?? aoym.Search(filter, true);
            }

            /* Calculates randomly distributed subintervals of the set <0, S>, where S = sum(sizes). Each subinterval corresponds to some
            feature where the length of the subinterval is proportional to the size of the feature shape. Therefore shapes with the large
            size have bigger probability of being picked when generating one random sample, similarly shapes that don't belong to any of 
            selected feature are not included in set S. */
            public IReadOnlyDictionary<int, int> BuildFeatureWeights(IQueryFilter filter, int sampleCount)
            {
                var fl = aoyn;
                if (fl == null) return null;
                var f = SearchFeatures(filter);
                if (f == null) return null;

                var areas = new List<Tuple<int, double>>();
                double max = 0d;
                try
                {
                    IFeature feature;
                    while ((feature = f.NextFeature()) != null)
                    {
                        // Area-bearing shapes are measured by area and curves by length. Any other
                        // shape keeps len at -1 and is skipped, as are null or empty shapes.
                        var s = feature.Shape;
                        if (GeometryUtils.IsNullOrEmpty(s)) continue;
                        var len = -1d;
                        var area = s as IArea;
                        if (area != null) len = area.Area;
                        else
                        {
                            var curve = s as ICurve;
                            if (curve != null) len = curve.Length;
                        }

                        if (!(len < 0d))
                        {
                            areas.Add(Tuple.Create(feature.OID, len));
                            max = Math.Max(max, len);
                        }
                    }
                }
                finally
                {
                    // The COM cursor is released even if reading a feature throws.
                    if (f != null) Marshal.ReleaseComObject(f);
                }

                if (!areas.Any()) return null;

                // Each feature gets the rounded ratio max/len, so the largest feature gets 1 and
                // smaller ones get larger values. For example, sizes 10 and 2 give max 10 and
                // biases 1 and 5.
                var bias = areas.Select(x => Tuple.Create(x.Item1, (int) Math.Round(max / x.Item2))).OrderByDescending(x => x.Item2);
                var off = bias.Max(x => x.Item2);
                var step = 0L;
                // Intervals are laid end to end from 0, and each has width off/bias using integer
                // division. The width is at least 1 because off is the largest bias. With biases 5
                // and 1, off is 5: the small feature gets [0,1) and the large one gets [1,6), so
                // step ends at 6. step changes inside Select, and ToList runs that Select once.
                var sampleIntervals = bias.Select(x => Tuple.Create(step, (step += off/x.Item2), x.Item1)).ToList();

                // Seeded from the tick count, so draws differ between runs.
                var rng = new Random(Environment.TickCount);
                // Each draw in [0, step) is matched to its interval by linear search. Draws are
                // grouped by OID, so a feature can get several points, and features never hit are
                // absent from the result.
                var fidWithSamples = Enumerable
                    .Range(0, sampleCount).Select(_ => RandomLongInRange(0L, step, rng)).Select(x => sampleIntervals
                        .FirstOrDefault(interval => interval.Item1 <= x && x < interval.Item2)) // O(sampleCount*sampleIntervals.Length)
                    .Where(fid => fid != null)
                    .GroupBy(fid => fid.Item3).ToDictionary(g => g.Key, g => g.Count());

                return fidWithSamples;
            }

            /// <summary>
            /// Returns a value in [min, max). The remainder of a random 64-bit value divided by the
            /// width has a magnitude below that width, so its absolute value plus min stays in
            /// range.
            /// </summary>
            private static long RandomLongInRange(long min, long max, Random random)
            {
                var buffer = new byte[8];
                random.NextBytes(buffer);
                return Math.Abs(BitConverter.ToInt64(buffer, 0) % (max - min)) + min;
            }

            /// <summary>
            /// Any exception from LayerUtils is swallowed, and aoyn's own shape type is used
            /// instead.
            /// </summary>
            private esriGeometryType GetShapeType()
            {
                try
                {
                    return LayerUtils.GetShapeType(aoym);
                }
                catch (Exception)
                {
                }

                return aoyn.ShapeType;
            }
        }

        private class RasterConstraint
        {
            private IRaster2 raster;
            private int bandCount;
            private ISpatialReference spatialReference;
            private bool checkPixels;
            private Array noDataValues;
            private rstPixelType pixelType = rstPixelType.PT_UNKNOWN;

            /// <summary>
            /// Raster data is read only from a valid layer. Otherwise it stays unset, and
            /// IsValidPoint accepts every point. selectable alone turns pixel checking on or off.
            /// </summary>
            public RasterConstraint(IRasterLayer l, bool selectable)
            {
                if (l != null && LayerChecker.IsLayerValid(l, true)) // null safety
                {
                    spatialReference = ((IGeoDataset) l).SpatialReference;
                    raster = l.Raster as IRaster2;
                    bandCount = l.BandCount;
                    IRasterProps prp;
                    if ((prp = l.Raster as IRasterProps) != null)
                    {
                        pixelType = prp.PixelType;
                        noDataValues = (Array) prp.NoDataValue;
                    }
                }

                checkPixels = selectable;
            }

            public bool IsValidPoint(IPoint p)
            {
                if (!checkPixels || raster == null || noDataValues == null) return true;
                double x, y;
                // The point is projected into the raster's spatial reference before MapToPixel
                // turns it into a column and row.
                GeometryUtils.CloneAndProject(p, spatialReference).QueryCoords(out x, out y);
                int c = 0, r = 0;
                int b = 0, 
                    n = Math.Min(bandCount, noDataValues.Length);
                raster.MapToPixel(x, y, out c, out r);
                while (b < n)
                {
                    var val = raster.GetPixelValue(b, c, r);
                    var nd = noDataValues.GetValue(b);
                    // A NoData match in any single band rejects the point.
                    if (ValuesEqual(val, nd)) return false;
                    b++;
                }

                return true;
            }

            /// <summary>
            /// Both boxed values are converted to one numeric type chosen by the pixel type, so
            /// values boxed as different CLR types compare by value. Pixel types without a case
            /// fall back to object Equals.
            /// </summary>
            private bool ValuesEqual(object a, object b)
            {
                switch (pixelType)
                {
                    case rstPixelType.PT_U1:
                    case rstPixelType.PT_U2:
                    case rstPixelType.PT_U4:
                        return Convert.ToSByte(a) == Convert.ToSByte(b);
                    case rstPixelType.PT_UCHAR:
                        return Convert.ToUInt16(a) == Convert.ToUInt16(b);
                    case rstPixelType.PT_CHAR:
                        return Convert.ToInt16(a) == Convert.ToInt16(b);
                    case rstPixelType.PT_USHORT:
                        return Convert.ToUInt32(a) == Convert.ToUInt32(b);
                    case rstPixelType.PT_SHORT:
                        return Convert.ToInt32(a) == Convert.ToInt32(b);
                    case rstPixelType.PT_ULONG:
                        return Convert.ToSingle(a) == Convert.ToSingle(b);
                    case rstPixelType.PT_LONG:
                        return Convert.ToSingle(a) == Convert.ToSingle(b);
                    case rstPixelType.PT_FLOAT:
                        return Convert.ToSingle(a) == Convert.ToSingle(b);
                    case rstPixelType.PT_DOUBLE:
                        return Convert.ToDouble(a) == Convert.ToDouble(b);
                }

                return Equals(a, b);
            }
        }
        
        private partial class LayerIndexSet
        {
            private readonly SamplingLayer[] layerSamplers;
            private readonly IIndexQuery2[] indexQueries;
            private readonly ISpatialReference[] spatialReferences;

            /// <summary>
            /// A null layer array leaves all three arrays null. A null or invalid layer leaves null
            /// entries at its index, so the arrays stay aligned with the input. A layer is sampled
            /// from its selection only when it has one and checkSelectable is set.
            /// </summary>
            public LayerIndexSet(IFeatureLayer[] layers, bool checkSelectable)
            {
                if (layers == null) return;
                var n = layers.Length;
                layerSamplers = new SamplingLayer[n];
                indexQueries = new IIndexQuery2[n];
                spatialReferences = new ISpatialReference[n];
                for (var i = 0; i < n; i++)
                {
                    var l = layers[i];
                    if (l == null || !LayerChecker.IsLayerValid(l, true)) continue;
                    layerSamplers[i] = new SamplingLayer(l, LayerUtils.HasSelection(l) && checkSelectable);
                    spatialReferences[i] = layerSamplers[i].aoyq;
                }
            }
        }
    }
}
