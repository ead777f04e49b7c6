/*
 * Describes a radial basis spline with one radial function shared by all mesh nodes plus a
 * polynomial part, and builds splines through the static CreateSpline overloads. The nested
 * Workspace assembles the full interpolation matrix in PrepareMatrix, using the symmetry of the
 * radial block. It also fills basis and kernel rows at single points, optionally through a
 * PointOperator. The node buffer and the nodeIndex cache are shared by these methods, so every
 * method that overwrites the buffer with something else resets the cache.
 */
using System;

using Bravania.Util;
using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;

using Bravania.Matrices;

using LanviLin.Analytic;

namespace LanviLin.Analytic {
	[Serializable]
	public sealed class RbfSplineInfo: AnalyticSplineInfo {
		
		private Rbf radial;
		private IRealMesh mesh;
		
		private int degree;
				
		public RbfSplineInfo(int mode, ReducedMesh reducedMesh)
			: base(reducedMesh.Reduction, 
				   reducedMesh.Mesh.Count, 
				   PolynomialInfo.Count(reducedMesh.Mesh.Dimension, 
				   						mode == 0 ? 0 : 1)) {
			// Mode 0 and mode 1 both use PseudoLinearRbf, mode 2 uses PseudoQuadraticRbf, and mode
			// 3 uses PseudoCubicRbf. Mode 0 pairs the radial with a constant polynomial and the
			// others with a linear one. Any other mode throws, after the base constructor has
			// already run with degree 1.
			switch(mode) {
				case 0:
				case 1:
					radial = new PseudoLinearRbf();
					break;
				case 2:
					radial = new PseudoQuadraticRbf();
					break;
				case 3:
					radial = new PseudoCubicRbf();
					break;
				default:
					throw new ArgumentException("Incorrect mode argument");
			}
			
			mesh = reducedMesh.Mesh;
			degree = mode == 0 ? 0 : 1;
		}

		public RbfSplineInfo(Rbf radial, ReducedMesh reducedMesh, int degree)
			: base(reducedMesh.Reduction, 
				   reducedMesh.Mesh.Count, 
				   PolynomialInfo.Count(reducedMesh.Mesh.Dimension, degree)) {
			if(degree < -1)
				degree = -1;
			// After clamping, the degree must be at least Order − 1. For example, a radial of
			// Order 2 needs degree 1 or more, while Order 0 allows −1.
			if(degree < radial.Order - 1)
				throw new ArgumentException("The polynomial degree less than " + 
									         	(radial.Order - 1));
			this.radial = radial;
			mesh = reducedMesh.Mesh;
			this.degree = degree;
		}
		
		public Rbf Radial {
			get { return radial; }
		}
		
		public IRealMesh Mesh {
			get { return mesh; }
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
		/// These convenience overloads build an info and call the base CreateSpline. When epsilon
		/// or weights are omitted, they pass 0 and null.
		/// </summary>
		public static Spline CreateSpline(Rbf radial, ReducedMesh reducedMesh, int degree,
				RealVector source) {
			return CreateSpline(new RbfSplineInfo(radial, reducedMesh, degree), source, 0, null);
		}

		public static Spline CreateSpline(Rbf radial, ReducedMesh reducedMesh, int degree,
				RealVector source, double epsilon) {
			return CreateSpline(new RbfSplineInfo(radial, reducedMesh, degree),
								source, epsilon, null);
		}

		public static Spline CreateSpline(Rbf radial, ReducedMesh reducedMesh, int degree,
				RealVector source, double epsilon, RealVector weights) {
			return CreateSpline(new RbfSplineInfo(radial, reducedMesh, degree),
								source, epsilon, weights);
		}

		public static Spline CreateSpline(int mode,
										  ReducedMesh reducedMesh,
										  RealVector source) {
			return CreateSpline(new RbfSplineInfo(mode, reducedMesh), source, 0, null);
		}

		public static Spline CreateSpline(int mode, ReducedMesh reducedMesh,
				RealVector source, double epsilon) {
			return CreateSpline(new RbfSplineInfo(mode, reducedMesh), source, epsilon, null);
		}

		public static Spline CreateSpline(int mode, ReducedMesh reducedMesh,
				RealVector source, double epsilon, RealVector weights) {
			return CreateSpline(new RbfSplineInfo(mode, reducedMesh), source, epsilon, weights);
		}
		
		private sealed class Workspace: AnalyticSplineInfo.Workspace {
			
			private RbfSplineInfo info;
			
			double[] node;
			int[] indexer;
			
			int nodeIndex = -1;
			
			public Workspace(RbfSplineInfo info, IReduction reduction)
				:base(reduction, info.BaseCount, info.KernelCount) {
				
				this.info = info;
				
				int dimension = info.mesh.Dimension;
				
				this.node = new double[dimension];
				
				if(info.degree > 1)
					this.indexer = new int[dimension];
	
			}	
		
			/// <summary>
			/// Builds a BaseCount × (BaseCount + KernelCount) matrix. The left block holds
			/// multiple·φ(|x_i − x_j|²) and the right block holds the polynomial basis at each
			/// node. A null matrix is allocated; a supplied one is refilled in place and must store
			/// its entries as a double array.
			/// </summary>
			public override DenseMatrix PrepareMatrix(DenseMatrix matrix, double multiple) {
			
				Rbf radial = info.Radial;
				IRealMesh mesh = info.mesh;

				int bs = info.BaseCount;
					
				if(matrix == null)
					matrix = new DenseMatrix(bs, bs+info.KernelCount);
					
				double[] data = (double[])matrix.Entries.Data;
				
				int ks = matrix.ColumnStep, rs = matrix.RowStep;
				
				int index;
				
				// The value at zero distance, shared as the diagonal of every row.
				double diag = multiple == 0 ? 0 : multiple * radial.Value(0);
				
				for(int i = 0; i < bs; i++) {
					mesh.AssignTo(i, this.node, 0);
					
					index = matrix.Pos(i, 0);
					
					// With multiple 0 the radial block is all zeros, and only the polynomial
					// columns get real values.
					if(multiple == 0) {
						VectorAlgebra.Assign(data, index, ks, 0, bs);				
						index = index + bs*ks;
					}
					else {
						// The radial block is symmetric, so entries left of the diagonal are
						// copied from column i of the rows already filled. For row 2 of 3, entries
						// (0,2) and (1,2) become (2,0) and (2,1), (2,2) becomes diag, and no upper
						// entries remain.
						VectorAlgebra.Assign(data, index, ks,
										     data, matrix.Pos(0, i), rs, i);
						index += i * ks;
						data[index] = diag;
						index += ks;
						for(int j = i+1; j < bs; j++) {
							data[index] = multiple * 
										  radial.Value(mesh.SquaredDistance(j, node, 0));
							index += ks;
						}
					}
				
					// index now points at column BaseCount, where the kernel values begin.
					PrepareKernel(node, 0, data, index, ks);
				}
				
				// node was overwritten row by row, so the cache is cleared rather than left naming
				// an earlier node.
				nodeIndex = -1;
				
				return matrix;
			}
			
			public override void PrepareBase(int i, double[] data, int index, int step) {
				// Reuses the node coordinates if the last cached node is the same one.
				if(nodeIndex != i) {
					info.mesh.AssignTo(
						i, this.node, 0
					);
					this.nodeIndex = i;				
				}
				
				PrepareBase(node, 0, data, index, step);
			}	
			
			public override void PrepareBase(double[] point, int pos,
											 double[] data, int index, int step) {
				
				Rbf radial = info.Radial;
				IRealMesh mesh = info.mesh;

				int n = mesh.Count;
				// Writes one value per mesh node, step apart, starting at index.
				for(int i = 0; i < n; i++) {
					data[index] = radial.Value(
						mesh.SquaredDistance(i, point, pos)
					);
					index += step;
				}
			}

			public override void PrepareBase(PointOperator d,
											 double[] point, int pos,
											 double[] data, int index, int step) {
				
				if(d == null) {
					PrepareBase(point, pos, data, index, step);
					return;
				}
				
				Rbf radial = info.Radial;
				IRealMesh mesh = info.mesh;
				
				int n = mesh.Count;
				
				// Clears the cache because node is reused below for difference vectors.
				this.nodeIndex = -1;
				
				for(int i = 0; i < n; i++) {
					mesh.Difference(i, point, pos, this.node, 0);
					data[index] = d.Evaluate(radial, 
											 this.node, 0, RealMath.Dot(this.node, this.node));
					index += step;
				}				
			}

			public override void PrepareKernel(int i, double[] data, int index, int step) {
				if(nodeIndex != i) {
					info.mesh.AssignTo(
						i, this.node, 0
					);
					this.nodeIndex = i;				
				}
				
                PrepareKernel(node, 0, data, index, step);
			}				

			/// <summary>
			/// Writes the polynomial basis values at the point. indexer is null unless the degree
			/// exceeds 1.
			/// </summary>
			public override void PrepareKernel(double[] point, int pos,
											   double[] data, int index, int step) {
				PolynomialInfo.ValueBase(point, pos, info.mesh.Dimension,
										 data, index, step, indexer,
                        				 1, info.KernelCount);				
			}

			public override void PrepareKernel(PointOperator d,
											   double[] point, int pos,
											   double[] data, int index, int step) {
				// A null operator falls back to plain kernel values.
				if(d == null) {
					PrepareKernel(point, pos, data, index, step);
					return;
				}
				
            	d.ApplyToPolynomial(point, pos, data, index, step, indexer, info.KernelCount);
			}
		}
	}
}
