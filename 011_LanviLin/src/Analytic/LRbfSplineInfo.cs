/*
 * Describes a spline built from radial basis function functionals plus a polynomial tail of a
 * given degree, and supplies the workspace that fills its interpolation matrix and evaluation
 * rows. The base count is the number of point functionals, and the kernel count is the number of
 * polynomial terms of that degree in the reduced dimension. The workspace's PrepareMatrix builds a
 * b by b+k matrix row by row: it pairs functional i with every functional j through the radial
 * function and then appends the polynomial columns. PrepareBase and PrepareKernel produce the
 * matching row for a single functional or for any point, and they share a node buffer cached by
 * functional index.
 */
using System;

using Bravania.Matrices;
using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Util;

namespace LanviLin.Analytic {
    [Serializable]
    public sealed class LRbfSplineInfo : AnalyticSplineInfo {
        private Rbf radial;
        private PointFunctionals functionals;
        private int degree;

        #region Constructors
        public LRbfSplineInfo(Rbf radial, PointFunctionals functionals, int degree)
            : base(functionals.Reduction, functionals.Count, PolynomialInfo.Count(functionals.Reduction.ReducedDimension, degree)) {
            // Degrees below -1 are raised to -1. After that, the degree must be at least the
            // radial function's order minus one, or an ArgumentException is thrown; an order-2
            // function such as PseudoCubicRbf therefore needs degree 1 or more.
            if (degree < -1) {
                degree=-1;
            }
            if (degree < radial.Order-1) {
                throw new ArgumentException("The polynomial degree less than "+(radial.Order-1));
            }

            this.radial=radial;
            this.functionals=functionals;
            this.degree=degree;
        }
        #endregion

        public Rbf Radial {
            get { return radial; }
        }

        public PointFunctionals Functionals {
            get { return functionals; }
        }

        public int PolynomialDegree {
            get { return degree; }
        }

        public override ApproximatorWorkspace NewWorkspace(IReduction reduction) {
            return new Workspace(this, reduction);
        }

        public override bool IsSplineFactorySupported {
            get { return true; }
        }

        /// <summary>
        /// Each overload builds a new info object and delegates to the inherited CreateSpline;
        /// omitted arguments become an epsilon of 0 and null weights.
        /// </summary>
        public static Spline CreateSpline(Rbf radial, PointFunctionals functionals, int degree, RealVector source) {
            return CreateSpline(new LRbfSplineInfo(radial, functionals, degree), source, 0, null);
        }

        public static Spline CreateSpline(Rbf radial, PointFunctionals functionals, int degree, RealVector source, double epsilon) {
            return CreateSpline(new LRbfSplineInfo(radial, functionals, degree), source, epsilon, null);
        }

        public static Spline CreateSpline(Rbf radial, PointFunctionals functionals, int degree, RealVector source, double epsilon, RealVector weights) {
            return CreateSpline(new LRbfSplineInfo(radial, functionals, degree), source, epsilon, weights);
        }

        #region Workspace
        private sealed class Workspace : AnalyticSplineInfo.Workspace {
            private LRbfSplineInfo info;
            /// <summary>
            /// node holds the coordinates of the functional being processed, and v holds the
            /// difference between it and another point; both have the reduced dimension.
            /// </summary>
            private double[] node, v;
            private int[] indexer;
            /// <summary>
            /// Index of the functional whose coordinates are in node, or -1 when node holds
            /// anything else.
            /// </summary>
            private int nodeIndex=-1;

            public Workspace(LRbfSplineInfo info, IReduction reduction)
                : base(reduction, info.BaseCount, info.KernelCount) {
                this.info=info;
                int dim=reduction.ReducedDimension;
                node=new double[dim];
                v=new double[dim];
                // indexer is allocated only when the degree exceeds 1 and stays null otherwise; it
                // is passed through to the polynomial routines.
                if (info.degree > 1) {
                    indexer=new int[dim];
                }
            }

            /// <summary>
            /// Rows are the b functionals. Columns 0..b-1 pair each row with every functional, and
            /// the last KernelCount columns hold the polynomial terms under the row's operator. A
            /// null matrix is replaced by a new b by b+KernelCount one.
            /// </summary>
            public override DenseMatrix PrepareMatrix(DenseMatrix matrix, double multiple) {
                var r=info.Radial;
                var m=info.functionals;
                int b=info.BaseCount;
                if (matrix == null) {
                    matrix=new DenseMatrix(b, b+info.KernelCount);
                }

                int pos, j;
                double[] a=(double[])matrix.Entries.Data;
                int step=matrix.ColumnStep, rowStep=matrix.RowStep;

                PointOperator d;
                for (int i=0; i<b; i++) {
                    m.AssignTo(i, node, 0);
                    d=m.GetOperator(i);
                    pos=matrix.Pos(i, 0);
                    // A multiple of 0 zeroes the whole radial part of the row, leaving only the
                    // polynomial columns.
                    if (multiple == 0) {
                        VectorAlgebra.Assign(a, pos, step, 0, b);
                        pos+=b*step;
                    }
                    else {
                        // Entries left of the diagonal are copied from column i of rows already
                        // filled, so only j >= i is computed; for i=2, the values at (0,2) and
                        // (1,2) become (2,0) and (2,1).
                        VectorAlgebra.Assign(a, pos, step, a, matrix.Pos(0, i), rowStep, i);
                        pos+=i*step;
                        for (j=i; j<b; ) {
                            m.Difference(j, node, 0, v, 0);
                            // Functional j's operator is combined with row operator d through
                            // EvaluateCN at the difference vector and its squared norm, then
                            // scaled by multiple.
                            a[pos]=multiple*m.GetOperator(j++).EvaluateCN(r, v, 0, RealMath.Dot(v, v), d);
                            pos+=step;
                        }
                    }
                    // pos now points just past the radial block, where the polynomial columns
                    // start.
                    PrepareKernel(d, node, 0, a, pos, step);
                }
                // node was overwritten for every row, so the cache is invalidated and the next
                // PrepareBase or PrepareKernel by index reloads its point.
                nodeIndex=-1;
                return matrix;
            }

            public override void PrepareBase(int i, double[] data, int index, int step) {
                var m=info.functionals;
                // node is reloaded only when a different functional is requested, so base and
                // kernel calls for the same i reuse it.
                if (nodeIndex != i) {
                    m.AssignTo(i, node, 0);
                    nodeIndex=i;
                }
                PrepareBase(m.GetOperator(i), node, 0, data, index, step);
            }

            /// <summary>
            /// Writes one value per functional at index, index+step, and so on: that functional's
            /// operator applied to the radial function at the difference from the given point.
            /// </summary>
            public override void PrepareBase(double[] point, int pos, double[] data, int index, int step) {
                var r=info.Radial;
                var m=info.functionals;
                int num=m.Count;
                for (int i=0; i < num; i++) {
                    m.Difference(i, point, pos, v, 0);
                    data[index]=m.GetOperator(i).EvaluateC(r, v, 0, RealMath.Dot(v, v));
                    index+=step;
                }
            }

            public override void PrepareBase(PointOperator d, double[] point, int pos, double[] data, int index, int step) {
                // A null operator means plain evaluation and uses the overload above; otherwise
                // each value also applies d through EvaluateCN, as in PrepareMatrix.
                if (d == null) {
                    PrepareBase(point, pos, data, index, step);
                    return;
                }
                var r=info.Radial;
                var m=info.functionals;
                int num=m.Count;
                for (int i=0; i < num; i++) {
                    m.Difference(i, point, pos, v, 0);
                    data[index]=m.GetOperator(i).EvaluateCN(r, v, 0, RealMath.Dot(v, v), d);
                    index+=step;
                }
            }

            public override void PrepareKernel(int i, double[] data, int index, int step) {
                var m=info.functionals;
                if (nodeIndex != i) {
                    m.AssignTo(i, node, 0);
                    nodeIndex=i;
                }
                PrepareKernel(m.GetOperator(i), node, 0, data, index, step);
            }

            public override void PrepareKernel(double[] point, int pos, double[] data, int index, int step) {
                // Writes KernelCount polynomial basis values at the point with a multiple of 1.
                PolynomialInfo.ValueBase(point, pos, info.DefaultReduction.ReducedDimension, data, index, step, indexer, 1, info.KernelCount);
            }

            public override void PrepareKernel(PointOperator d, double[] point, int pos, double[] data, int index, int step) {
                // With an operator present, the operator itself produces the transformed
                // polynomial values.
                if (d == null) {
                    PrepareKernel(point, pos, data, index, step);
                }
                else {
                    d.ApplyToPolynomial(point, pos, data, index, step, indexer, info.KernelCount);
                }
            }
        }
        #endregion
    }
}
