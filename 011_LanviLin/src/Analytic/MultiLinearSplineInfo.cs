/*
 * Describes a spline on a mesh whose kernel between two points is the coordinate-wise product G,
 * optionally with a polynomial tail, and supplies the workspace that fills its matrix and
 * evaluation rows. The base count is the number of mesh points, and the kernel count is the number
 * of polynomial terms of the degree in the mesh dimension. PrepareMatrix builds a b by b block of
 * G values followed by the polynomial columns. PrepareBase and PrepareKernel give the same rows
 * for one mesh point or for any point, sharing a node buffer cached by index.
 */
using System;

using PelneLio;
using PelneLio.Approximation;
using PelneLio.Transformation;
using Bravania.Matrices;
using Bravania.Util;

namespace LanviLin.Analytic {
    /// <summary>
    /// Defines the information about a multilinear spline interpolation with
    /// optinal polynomial tail, see also <a href="LanviLin.SplineInfo.html">SplineInfo</a>.
    /// The instances are based on the constructor <see cref="MultiLinearSplineInfo.MultiLinearSplineInfo(ReducedMesh,int)"/>
    /// or the static constructors <see cref="MultiLinearSplineInfo.CreateSpline(ReducedMesh,int,RealVector)"/>,
    /// <see cref="MultiLinearSplineInfo.CreateSpline(ReducedMesh,int,RealVector,double)"/>, and
    /// <see cref="MultiLinearSplineInfo.CreateSpline(ReducedMesh, int, RealVector, double, RealVector)"/>.
    /// </summary>
    [Serializable]
    public sealed class MultiLinearSplineInfo : AnalyticSplineInfo {
        private IRealMesh mesh;
        private int degree;

        #region Constructors
        /// <summary>
        /// Degrees below -1 are stored as -1; no lower bound tied to the kernel is checked here.
        /// </summary>
        public MultiLinearSplineInfo(ReducedMesh reducedMesh, int degree)
            : base(reducedMesh.Reduction, reducedMesh.Mesh.Count, PolynomialInfo.Count(reducedMesh.Mesh.Dimension, degree)) {
            if (degree < -1) {
                degree=-1;
            }
            mesh=reducedMesh.Mesh;
            this.degree=degree;
        }
        #endregion

        public IRealMesh Mesh {
            get { return mesh; }
        }

        public int PolynomialDegree {
            get { return degree; }
        }

        /// <summary>
        /// For each coordinate where x and y share the same nonzero sign, multiplies in 1 plus the
        /// smaller distance from zero; coordinates with differing signs, or where either value is
        /// zero, contribute a factor of 1. For x=(0.5,-2) and y=(0.3,-1), the factors are 1.3 and
        /// 1-(-1)=2, giving 2.6.
        /// </summary>
        public double G(double[] x, int posX, double[] y, int posY) {
            int sign;
            double value, temp;
            double result=1;
            int count=mesh.Dimension;

            while (count-->0) {
                value=x[posX++];
                sign=Math.Sign(value);
                temp=y[posY++];
                if (sign == Math.Sign(temp)) {
                    result*=(1+(sign>0 ? Math.Min(value, temp) : -Math.Max(value, temp)));
                }
            }

            return result;
        }

        public override ApproximatorWorkspace NewWorkspace(IReduction reduction) {
            return new Workspace(this, reduction);
        }

        public override bool IsSplineFactorySupported {
            get { return true; }
        }

        public static Spline CreateSpline(ReducedMesh reducedMesh, int degree, RealVector source) {
            return CreateSpline(new MultiLinearSplineInfo(reducedMesh, degree), source, 0, null);
        }

        public static Spline CreateSpline(ReducedMesh reducedMesh, int degree, RealVector source, double epsilon) {
            return CreateSpline(new MultiLinearSplineInfo(reducedMesh, degree), source, epsilon, null);
        }

        public static Spline CreateSpline(ReducedMesh reducedMesh, int degree, RealVector source, double epsilon, RealVector weights) {
            return CreateSpline(new MultiLinearSplineInfo(reducedMesh, degree), source, epsilon, weights);
        }
		
		#region Workspace
		private sealed class Workspace : AnalyticSplineInfo.Workspace {
            private MultiLinearSplineInfo info;
            /// <summary>
            /// node holds the current mesh point, and work holds the point it is paired with; both
            /// have the mesh dimension.
            /// </summary>
            private double[] node, work;
            private int[] indexer;
            /// <summary>
            /// Index of the mesh point held in node, or -1 when node holds anything else.
            /// </summary>
            private int nodeIndex=-1;

            public Workspace(MultiLinearSplineInfo info, IReduction reduction)
                : base(reduction, info.BaseCount, info.KernelCount) {
                this.info=info;
                int dim=info.mesh.Dimension;
                node=new double[dim];
                work=new double[dim];
                if (info.degree > 1) {
                    indexer=new int[dim];
                }
            }

            /// <summary>
            /// Row i pairs mesh point i with every mesh point through G, then appends the
            /// polynomial terms at point i. A null matrix is replaced by a new b by b+KernelCount
            /// one.
            /// </summary>
            public override DenseMatrix PrepareMatrix(DenseMatrix matrix, double multiple) {
                var m=info.mesh;
                int b=info.BaseCount;

                if (matrix == null) {
                    matrix=new DenseMatrix(b, b+info.KernelCount);
                }
                double[] d=(double[])matrix.Entries.Data;
                int step=matrix.ColumnStep, rowStep=matrix.RowStep;

                for (int i=0; i<b; i++) {
                    m.AssignTo(i, node, 0);
                    int pos=matrix.Pos(i, 0);
                    // A multiple of 0 zeroes the G block of the row, leaving only the polynomial
                    // columns.
                    if (multiple == 0) {
                        VectorAlgebra.Assign(d, pos, step, 0, b);
                        pos+=b*step;
                    }
                    else {
                        // Entries left of the diagonal are copied from column i of the earlier
                        // rows, so only j >= i is evaluated; G gives the same value with its
                        // arguments swapped, so the block stays symmetric.
                        VectorAlgebra.Assign(d, pos, step, d, matrix.Pos(0, i), rowStep, i);
                        pos+=i*step;
                        for (int j=i; j<b; ) {
                            m.AssignTo(j++, work, 0);
                            d[pos]=multiple*info.G(node, 0, work, 0);
                            pos+=step;
                        }
                    }
                    // pos is now at the first polynomial column, which is filled at the row's
                    // point without any operator.
                    PrepareKernel(node, 0, d, pos, step);
                }
                // node was overwritten for every row, so the cached index is cleared to force a
                // reload.
                nodeIndex=-1;
                return matrix;
            }

            public override void PrepareBase(int i, double[] data, int index, int step) {
                if (nodeIndex != i) {
                    info.mesh.AssignTo(i, node, 0);
                    nodeIndex=i;
                }
                PrepareBase(node, 0, data, index, step);
            }

            /// <summary>
            /// Writes G between the point and each mesh point, one value per mesh point, stepping
            /// by step.
            /// </summary>
            public override void PrepareBase(double[] point, int pos, double[] data, int index, int step) {
                var mesh=info.mesh;
                int num=mesh.Count;
                for (int i=0; i < num; i++) {
                    mesh.AssignTo(i, work, 0);
                    data[index]=info.G(point, pos, work, 0);
                    index+=step;
                }
            }

            public override void PrepareKernel(int i, double[] data, int index, int step) {
                if(nodeIndex!=i) {
                    info.mesh.AssignTo(i, node, 0);
                    nodeIndex = i;
                }
                PrepareKernel(node, 0, data, index, step);
            }

            public override void PrepareKernel(double[] point, int pos, double[] data, int index, int step) {
                // Writes KernelCount polynomial basis values at the point with a multiple of 1.
                PolynomialInfo.ValueBase(point, pos, info.mesh.Dimension, data, index, step, indexer, 1, info.KernelCount);
            }
        }		
        #endregion
    }
}
