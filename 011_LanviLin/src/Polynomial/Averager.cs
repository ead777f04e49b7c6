using System;

using PelneLio;
using PelneLio.Transformation;

namespace LanviLin.Polynomial {
    /// <summary>
    /// The <tt>Averager</tt> class implements a function averager.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <tt>Averager</tt> calculates averages of a
    /// staircase function over a mesh of intervals. If <i>s<sub>j</sub></i>, <i>j</i> = 1,...,<i>J</i>, are values
    /// of a staircase function over intervals <i>&pi;<sub>j</sub></i> = (<i>&phi;<sub>j</sub></i>, <i>&phi;<sub>j+1</sub></i>)
    /// and some mesh of nested intervals <i>x<sub>k</sub></i> = (<i>&xi;<sub>k</sub></i>, 
    /// <i>&xi;<sub>k+1</sub></i>), <i>k</i> = 0,..., <i>K</i>-1, the target values are
    /// calculated as follows:
    /// </para>
    /// <para style="text-align:center;">
    /// <img src="Averager1.gif" width="374" height="44" alt="g[k] = Sum(s[j], &pi;[j] &Sub; x[k]) / &delta;(x[k])" />
    /// </para>
    /// <para>
    /// The averager constructor calculates a sparse matrix containing weights <i>w<sub>jk</sub></i>
    /// = <i>&delta;</i>(<i>&pi;<sub>j</sub></i> &#8745; <i>x<sub>k</sub></i>)/<i>&delta;</i>(<i>x<sub>k</sub></i>) for sparse and
    /// packed forms of the matrix-vector product.
    /// </para>
    /// <para>
    /// Assume that the averaging mesh consists of uniform cells of the same width that can cover an
    /// ordered source mesh only partially, there may be at most two nonzero weights in each column
    /// of the Averager matrix and these weights can be calculated from each other as using the
    /// second Green's identity, which can be written as follows:
    /// </para>
    /// <para style="text-align:center;">
    /// <img src="Averager2.gif" width="244" height="43" alt="w[i+1, k] = 1 - w[i, k]" />
    /// </para>
    /// <para>
    /// Thus, the packing procedure uses the additional information on whether the mesh can cover the
    /// source mesh and how far it can do that to represent the Averager matrix without
    /// keeping locations of nonzero weights and calculate the products more efficiently.
    /// </para>
    /// </remarks>
    [Serializable]
    public sealed class Averager {
        /// <summary>
        /// sourceSize is the length of a source vector. data packs the weights cell after cell.
        /// counts[k] is how many consecutive source values cell k reads. startIndex is the first
        /// source index read by cell 0.
        /// </summary>
        private int sourceSize;
        private OrderedMesh mesh;
        private RealArray data;
        private Indexer counts;
        private int startIndex;

        /// <summary>
        /// Creates an <tt>Averager</tt> with uniform mesh of nested intervals.
        /// </summary>
        /// <param name="origin">The origin of the coordinate range with the source mesh of points.</param>
        /// <param name="step">The distance between the source points.</param>
        /// <param name="count">The number of points in the source mesh.</param>
        /// <param name="cellCount">The number of intervals in the uniform mesh of nested intervals.</param>
        public Averager(double origin, double step, int count, int cellCount)
            : this(new UniformMesh(origin, step, count), cellCount, 1) { }

        /// <summary>
        /// Creates an <tt>Averager</tt> with uniform mesh of nested intervals using the specified accuracy.
        /// </summary>
        /// <param name="origin">The origin of the coordinate range with the source mesh of points.</param>
        /// <param name="step">The distance between the source points.</param>
        /// <param name="count">The number of points in the source mesh.</param>
        /// <param name="cellCount">The number of intervals in the uniform mesh of nested intervals.</param>
        /// <param name="epsilon">The precision to calculate mesh intersections.</param>
        public Averager(double origin, double step, int count, int cellCount, double epsilon)
            : this(new UniformMesh(origin, step, count), cellCount, epsilon) { }

        /// <summary>
        /// Creates an <tt>Averager</tt> with uniform mesh of nested intervals
        /// spanning the specified ordered mesh.
        /// </summary>
        /// <param name="points">The ordered mesh of source points.</param>
        /// <param name="cellCount">The number of intervals in the uniform mesh of nested intervals.</param>
        public Averager(RealArray points, int cellCount) : this(points, cellCount, points.Epsilon) { }

        /// <summary>
        /// Creates an <tt>Averager</tt> with uniform mesh of nested intervals
        /// using the specified accuracy.
        /// </summary>
        /// <param name="points">The ordered mesh of source points.</param>
        /// <param name="cellCount">The number of intervals in the uniform mesh of nested intervals.</param>
        /// <param name="epsilon">The precision to calculate mesh intersections.</param>
        public Averager(IRealArray points, int cellCount, double epsilon) {
            // The source mesh has to be ordered
            this.sourceSize = points.Length;
            // step is assigned inside the chained conditional, and only after the count checks
            // pass. So points[sourceSize - 1] is never read with fewer than two nodes, and
            // cellCount is never zero when it divides. Example: points 0..10 with cellCount 5 give
            // step 2 and bounds 0, 2, ..., 10.
            double step = 0;
            string err = sourceSize < 2 ? "At least 2 source nodes required"
                : cellCount <= 0 ? "Number of cells must be positive"
                : (step = (points[sourceSize - 1] - points[0]) / cellCount) == 0 ? "Unordered source mesh"
                : null;
            // A descending mesh gives a negative step and passes here; Builder.Process rejects it
            // later.
            if (err != null) throw new ArgumentException(err);
            this.mesh = new UniformMesh(points[0], step, cellCount + 1);
            CalculateAverager(points, epsilon);
        }

        /// <summary>
        /// Creates an <tt>Averager</tt> spanning the specified mesh of nested intervals.
        /// </summary>
        /// <param name="points">The ordered mesh of source points.</param>
        /// <param name="mesh">
        /// A real array specifying bounds <c>(&xi;<sub>0</sub>, &xi;<sub>1</sub>,..., &xi;<sub>n</sub>)</c>
        /// of the averaging mesh of nested intervals
        /// <c>(&xi;<sub>0</sub>, &xi;<sub>1</sub>), (&xi;<sub>1</sub>, &xi;<sub>2</sub>),..., (&xi;<sub>n-1</sub>, &xi;<sub>n</sub>)</c>.
        /// </param>
        public Averager(RealArray points, RealArray mesh) : this(points, new NonuniformMesh(mesh), points.Epsilon) { }

        /// <summary>
        /// Creates an <tt>Averager</tt> spanning the specified mesh of nested intervals
        /// using the specified accuracy.
        /// </summary>
        /// <param name="points">The ordered mesh of source points.</param>
        /// <param name="mesh">The averaging mesh of nested intervals.</param>
        /// <param name="epsilon">The precision to calculate mesh intersections.</param>
        public Averager(IRealArray points, OrderedMesh mesh, double epsilon) {
            // The source mesh and the averaging mesh has to be ordered
            this.sourceSize = points.Length;
            // A single node is accepted here; its value then fills every cell with weight 1.
            if (sourceSize <= 0) throw new ArgumentException("At least 1 source node required");
            this.mesh = mesh;
            CalculateAverager(points, epsilon);
        }

        /// <summary>
        /// Returns the mesh of nested intervals spanning target points.
        /// </summary>
        public OrderedMesh AveragingMesh { get { return mesh; } }

        /// <summary>
        /// The size of the source vector for the <tt>Averager</tt>.
        /// </summary>
        public int SourceSize { get { return sourceSize; } }

        /// <summary>
        /// The size of the target vector produced by the <tt>Averager</tt>.
        /// </summary>
        public int TargetSize { get { return mesh.Count - 1; } }

        /// <summary>
        /// Averages the specified source vector over the averaging mesh.
        /// </summary>
        /// <param name="source">
        /// The vector to be averaged over the averaging mesh.
        /// The dimension of this vector has to be equal to <see cref="SourceSize" />.
        /// </param>
        /// <returns>
        /// The vector of averages calculated over intervals of the averaging mesh.
        /// The dimension of this vector equals to <see cref="TargetSize" />.
        /// </returns>
        public RealVector Average(RealVector source) { return Average(source, null); }

        /// <summary>
        /// Averages the specified source vector to the target vector.
        /// </summary>
        /// <param name="source">
        /// The vector to be averaged over the averaging mesh.
        /// The dimension of this vector has to be equal to <see cref="SourceSize" />.
        /// </param>
        /// <param name="target">
        /// The vector to store averages calculated over intervals of the averaging mesh.
        /// If this vector is null, it is created automatically.
        /// The created vector has the dimension equal to <see cref="TargetSize" />.
        /// A vector to use here has to have the dimension equal to <see cref="TargetSize" />.
        /// </param>
        /// <returns>The vector of averages: the same as the target vector if it was specified.</returns>
        public RealVector Average(RealVector source, RealVector target) {
            source.EnsureLength(sourceSize);
            int aveSize = TargetSize;
            if (target == null) target = new RealVector(aveSize);
            else target.EnsureLength(aveSize);
            // Reading starts at startIndex, not at 0, when the leading source points lie before
            // the mesh.
            int sourceIndex = source.Pos(startIndex);
            int sourceStep = source.IncrementStep;
            IRealData sourceData = source.Body;
            int index = 0;
            RealPointer tp = target.Pointer();
            int block;
            for (int i = 0, size = 0; i < aveSize; ++i) {
                block = counts[i];
                // A one-weight cell after a multi-weight cell lies past the last source point. The
                // previous cell left the index one short of that point, so it moves on by one.
                // One-weight cells before the mesh keep reading startIndex.
                if (block == 1 && size > 1) sourceIndex += sourceStep;
                // Cell i is the inner product of its block weights with block consecutive source
                // values.
                tp.Value = VectorMetrics.InnerProduct(data, index, 1, sourceData, sourceIndex, sourceStep, block);
                index += block;
                // Neighbouring cells share the segment that crosses their common bound. A cell
                // reading sources s..s+block-1 leaves the next cell starting at s+block-2, so a
                // two-weight cell does not advance at all.
                if (block > 2) sourceIndex += (block - 2) * sourceStep;
                tp.Next();
                size = block;
            }
            return target;
        }

        private void CalculateAverager(IRealArray points, double epsilon) {
            data = RealArray.NewArray(epsilon, 2 * (mesh.Count - 2) + sourceSize);
            counts = Indexer.NewIndexer(sourceSize, mesh.Count - 1);
            Builder builder = new Builder(this);
            // Points must be fed in order: the Builder keeps the previous point, its cell and the
            // open weight slot between calls. The last call closes the trailing cells.
            builder.Process(points[0]);
            for (int i = 1; i < sourceSize; ++i) builder.Process(points[i], i);
            builder.Process();
        }

        private class Builder {
            Averager av;
            int cellIndex;
            double cellPoint;
            int cellCount;
            double scale;
            double cellWidth;
            int posData = 0;
            double oldPoint;

            public Builder(Averager averager) {
                av = averager;
                cellCount = av.mesh.Count - 1;
                // scale converts source coordinate differences into the mesh's reduced units, so
                // step and cellWidth are comparable.
                scale = av.mesh.Reduction.Scale;
            }

            /// <summary>
            /// Cells wholly before the first point take its value with weight 1. The cell holding
            /// it gets cellPoint/cellWidth for the part before the point. That slot is left open
            /// (posData is not advanced) so the next segment adds its share to it.
            /// </summary>
            public void Process(double p) {
                oldPoint = p;
                cellPoint = av.mesh.FindCell(p, ref cellIndex);
                if (cellIndex > 0) {
                    av.startIndex = 0;
                    int j = cellIndex - 1;
                    for (int b = 0; b < j; ++b) { av.data[posData++] = 1; av.counts[b] = 1; }
                    if (cellIndex <= cellCount) {
                        cellWidth = av.mesh.Distance(cellIndex, j);
                        av.data[posData] = cellPoint / cellWidth;
                        av.counts[j] = 1;
                    }
                }
            }

            public void Process(double p, int i) {
                double step = (p - oldPoint) * scale;
                // Source points must be strictly increasing; a duplicate gives step 0 and throws.
                if (step <= 0) throw new ArgumentException("Unordered source mesh");
                int prevIndex = cellIndex;
                double prevPoint = -cellPoint;
                oldPoint = p;
                cellPoint = av.mesh.FindCell(p, ref cellIndex);
                // Segments still before the mesh, or starting past its last cell, add no weights.
                if (cellIndex == 0 || prevIndex > cellCount) return;
                double w;
                if (cellIndex == prevIndex) {
                    // Both ends of a segment inside one cell share it equally (trapezoid rule).
                    // Example: step 0.5 and cellWidth 2 give 0.125 each. The earlier point's open
                    // slot accumulates, and the new point's slot opens.
                    w = step / (2 * cellWidth);
                    av.data.Add(posData++, w); av.data[posData] = w;
                    ++av.counts[prevIndex - 1];
                    return;
                }
                if (prevIndex == 0)
                    av.startIndex = i - 1;
                else {
                    prevPoint += cellWidth;
                    // prevPoint is now the distance d from the earlier point to its cell's end.
                    // The earlier point's share of that part is d - d²/(2·step). Example: d = 1
                    // and step 4 give 0.875 to it and 0.125 to the new point, both then divided by
                    // cellWidth.
                    w = (1 - prevPoint / (2 * step)) * prevPoint;
                    av.data.Add(posData++, w / cellWidth); av.data[posData++] = (prevPoint - w) / cellWidth;
                    ++av.counts[prevIndex - 1];
                }
                int j = prevIndex + 1;
                for (; j < cellIndex; ++j) {
                    cellWidth = av.mesh.Distance(j, j - 1);
                    // w is the new point's interpolation weight at the cell midpoint, which equals
                    // its average over a cell the segment spans entirely. Example: prevPoint 1,
                    // cellWidth 2 and step 4 give w = 0.5.
                    w = (prevPoint + cellWidth / 2) / step;
                    av.data[posData++] = 1 - w; av.data[posData++] = w;
                    av.counts[j - 1] = 2;
                    prevPoint += cellWidth;
                }
                if (j <= cellCount) {
                    cellWidth = av.mesh.Distance(j, j - 1);
                    // Over the last part of length cellPoint, the earlier point's share is
                    // cellPoint²/(2·step) and the new point takes the rest. The new point's slot
                    // stays open for the next segment.
                    w = cellPoint / (2 * step) * cellPoint;
                    av.data[posData++] = w / cellWidth; av.data[posData] = (cellPoint - w) / cellWidth;
                    av.counts[j - 1] = 2;
                }
            }

            public void Process() {
                // Three cases. If the last point lies past the mesh, every cell is already filled.
                // If all points lie before the mesh, only the last value is read. Otherwise the
                // rest of its cell after the point gets weight 1 - cellPoint/cellWidth, and every
                // later cell gets weight 1.
                if (cellIndex > cellCount) return;
                if (cellIndex == 0) av.startIndex = av.sourceSize - 1;
                else av.data.Add(posData++, 1 - cellPoint / cellWidth);
                ++cellIndex;
                while (cellIndex <= cellCount) { av.data[posData++] = 1; av.counts[cellIndex - 1] = 1; ++cellIndex; }
            }
        }
    }
}
