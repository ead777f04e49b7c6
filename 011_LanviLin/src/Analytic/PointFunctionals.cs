/*
 * Stores a list of functionals, each pairing a mesh point with an operator, in compact form: one
 * mesh of points, an array of distinct operators, and two indexers that map each functional to its
 * point and its operator. The class acts as a mesh indexed by functional, so AssignTo,
 * SquaredDistance and Difference for functional i act on that functional's point, and GetOperator
 * returns its operator. Instances come only from the nested Builder. It collects points and
 * functionals, merges equal operators through a hash table, and in Build reduces each operator
 * once and composes the final mesh.
 */
using System;
using System.Collections;
using PelneLio;
using PelneLio.Transformation;
using Bravania.Util;

namespace LanviLin.Analytic {
    /// <summary>
    /// Point functionals, i.e., pairs of points and point decomposable operators.
    /// </summary>
    [Serializable]
    public sealed class PointFunctionals : IRealMesh {
        private IReduction reduction;
        private IRealMesh mesh;
        private PointOperator[] op;
        private Indexer points, ops;

        private PointFunctionals(IReduction reduction, IRealMesh mesh, PointOperator[] op,
                                 Indexer points, Indexer ops) {
            this.reduction = reduction;
            this.mesh = mesh;
            this.op = op;
            this.points = points;
            this.ops = ops;
        }

        /// <summary>
        /// Returns the reduction of the points.
        /// </summary>
        public IReduction Reduction {
            get { return reduction; }
        }

        #region IRealMesh Members
        /// <summary>
        /// Returns the dimension of the points.
        /// </summary>
        public int Dimension {
            get { return mesh.Dimension; }
        }

        /// <summary>
        /// Returns the number of point functionals.
        /// </summary>
        public int Count {
            // Counts functionals, not points; several functionals may share one point.
            get { return ops.Length; }
        }

        public double Epsilon {
            get { return mesh.Epsilon; }
        }

        /// <summary>
        /// Functional index i is mapped to its point index before reaching the mesh, so functionals
        /// on the same point give the same coordinates.
        /// </summary>
        public void AssignTo(int i, double[] vector, int pos) {
            mesh.AssignTo(points[i], vector, pos);
        }

        public double SquaredDistance(int i, double[] vector, int pos) {
            return mesh.SquaredDistance(points[i], vector, pos);
        }

        public void Difference(int i, double[] vector, int pos, double[] result, int resultPos) {
            mesh.Difference(points[i], vector, pos, result, resultPos);
        }
        #endregion

        /// <summary>
        /// Two-step lookup: the functional's operator index, then the shared operator instance.
        /// </summary>
        public PointOperator GetOperator(int i) {
            return op[ops[i]];
        }
        
        /// <summary>
        /// Builds functionals.
        /// <para>
        /// Instances of the class <see cref="Builder"/> are used to build instances
        /// of <see cref="PointFunctionals"/>. For speed and code optimization
        /// no checks for argument errors are performed.
        /// </para>
        /// </summary>
        [Serializable]
        public sealed class Builder {
            private IReduction reduction;
            private IRealMesh mesh;
            private int opCount, pointCount;
            private double epsilon;
            private ArrayList pointsArray, opsArray, meshArray;
            /// <summary>
            /// opHash maps each distinct operator to its index in the final operator array;
            /// equality follows the operator's Equals and GetHashCode.
            /// </summary>
            private Hashtable opHash;

            /// <summary>
            /// Creates a builder for a reduced input given by a reduced
            /// <see cref="IRealMesh"/>.
            /// </summary>
            /// <param name="reducedMesh"></param>
            public Builder(ReducedMesh reducedMesh) {
                reduction = reducedMesh.Reduction;
                mesh = reducedMesh.Mesh;
                // Points of the initial mesh keep indices 0..Count-1, and added points are
                // numbered after them.
                pointCount = mesh.Count;
                epsilon = mesh.Epsilon;
                opsArray = new ArrayList(pointCount);
                pointsArray = new ArrayList(pointCount);
                meshArray = new ArrayList();
                opHash = new Hashtable();
            }

            /// <summary>
            /// Creates a builder without initial points.
            /// </summary>
            /// <param name="reduction"></param>
            /// <param name="epsilon"></param>
            /// <param name="initialCapacity"></param>
            public Builder(IReduction reduction, double epsilon, int initialCapacity) {
                this.reduction = reduction;
                this.epsilon = epsilon;
                opsArray = new ArrayList();
                pointsArray = new ArrayList(initialCapacity);
                meshArray = new ArrayList(initialCapacity);
                opHash = new Hashtable();
            }

            /// <summary>
            /// Returns the reduction of the points.
            /// </summary>
            public IReduction Reduction {
                get { return reduction; }
            }

            /// <summary>
            /// Number of points, including those of the initial mesh, not the number of
            /// functionals.
            /// </summary>
            public int Count {
                get { return pointCount; }
            }

            /// <summary>
            /// Reduces the point into a fresh array and returns its new point index.
            /// </summary>
            public int AddPoint(RealPointer p) {
                double[] target=new double[reduction.ReducedDimension];
                reduction.ReducePoint(p, target, 0);
                return Add(target);
            }

            /// <summary>
            /// Copies ReducedDimension values starting at pos without applying the reduction, so
            /// the input must already be in reduced coordinates.
            /// </summary>
            public int AddPoint(double[] point, int pos) {
                double[] target = new double[reduction.ReducedDimension];
                Array.Copy(point, pos, target, 0, target.Length);
                return Add(target);
            }

            private int Add(double[] point) {
                meshArray.Add(point);
                return pointCount++;
            }

            /// <summary>
            /// Adds plain evaluation at the point, with an operator in the initial, unreduced
            /// dimension.
            /// </summary>
            public void AddFunctional(int pointIndex) {
                Add(pointIndex, new ValueOperator(reduction.InitialDimension));
            }

            public void AddFunctional(int pointIndex, int derivativeIndex) {
                Add(pointIndex, new DerivativeOperator(reduction.InitialDimension, derivativeIndex));
            }

            public void AddFunctional(int pointIndex, PointOperator d) {
                d.EnsureDimension(reduction.InitialDimension);
                Add(pointIndex, d);
            }

            /// <summary>
            /// Point indices outside 0..pointCount-1 throw. Equal operators share one index, so
            /// adding a value functional at two points stores a single ValueOperator used by two
            /// functionals.
            /// </summary>
            private void Add(int pointIndex, PointOperator d) {
                if (pointIndex < 0 || pointIndex >= pointCount) {
                    throw new ArgumentException("Incorrect point-index");
                }

                int i;
                object val=opHash[d];
                if (val == null) {
                    opHash[d] = i = opCount++;
                }
                else {
                    i = (int)val;
                }
                pointsArray.Add(pointIndex);
                opsArray.Add(i);
            }

            /// <summary>
            /// The indexers are created from the largest value they will hold and the number of
            /// functionals. Each distinct operator is reduced once and placed at the index the hash
            /// table assigned it.
            /// </summary>
            public PointFunctionals Build() {
                PointOperator[] op = new PointOperator[opCount];
                int functCount=pointsArray.Count;

                Indexer points=Indexer.NewIndexer(pointCount-1, functCount);
                Indexer ops=Indexer.NewIndexer(opCount-1, functCount);

                for (int i=0; i<functCount; i++) {
                    points[i] = (int)pointsArray[i];
                    ops[i] = (int)opsArray[i];
                }

                IDictionaryEnumerator en=opHash.GetEnumerator();
                while (en.MoveNext()) {
                    op[(int)en.Value] = ((PointOperator)en.Key).Reduce(reduction);
                }

                // The mesh is recomposed only if points were added; otherwise the initial mesh is
                // used as is.
                if (meshArray.Count != 0) {
                    ComposeMesh();
                }

                PointFunctionals f=new PointFunctionals(reduction, mesh, op, points, ops);

                // The builder drops its state after building, so any later call on it meets null
                // fields.
                reduction = null;
                mesh = null;
                opHash = null;
                pointsArray = null;
                opsArray = null;
                meshArray = null;

                return f;
            }

            /// <summary>
            /// Copies the initial mesh points, if any, and then the added points into one array of
            /// dim*pointCount values with the builder's epsilon, keeping every point index valid. A
            /// 3-point mesh with two added points gives the new points indices 3 and 4.
            /// </summary>
            private void ComposeMesh() {
                int dim=reduction.ReducedDimension;
                RealArray m=RealArray.NewArray(epsilon, dim*pointCount);
                int pos=0;

                if (mesh != null) {
                    int count=mesh.Count;
                    double[] v=new double[dim];
                    for (int i=0; i<count; ) {
                        mesh.AssignTo(i++, v, 0);
                        m.Assign(pos, 1, v, 0, 1, dim);
                        pos+=dim;
                    }
                }

                int n=meshArray.Count;
                for (int i=0; i<n; i++) {
                    m.Assign(pos, 1, (double[])meshArray[i], 0, 1, dim);
                    pos+=dim;
                }

                mesh = new RealVectors(m, dim, pointCount);
            }
        }
    }
}
