/*
 * Describes a radial basis spline in which each mesh node has its own radial function, plus a
 * polynomial part of the given degree. The info keeps a copy of the first Count radial functions
 * and the mesh. Its nested Workspace fills rows of basis values (one radial value per node) and
 * kernel values (the polynomial basis), either directly at a point or after applying a
 * PointOperator. It reports spline factory creation as unsupported.
 */
using System;

using Bravania.Util;
using PelneLio;
using PelneLio.Transformation;
using PelneLio.Approximation;

using LanviLin.Analytic;

namespace LanviLin.Analytic {
	[Serializable]
	public sealed class HRbfSplineInfo: AnalyticSplineInfo {
		
		private IRadualFunction[] radials;
		private IRealMesh mesh;
		
		private int degree;
				
		public HRbfSplineInfo(IRadualFunction[] radials, 
							  ReducedMesh reducedMesh, 
							  int degree)
			: base(reducedMesh.Reduction, 
				   reducedMesh.Mesh.Count, 
				   PolynomialInfo.Count(reducedMesh.Mesh.Dimension, degree)) {
			
			// Degrees below −1 are stored as −1, but the base constructor already received the
			// unclamped value.
			if(degree < -1)
				degree = -1;

			mesh = reducedMesh.Mesh;
			
			int n = mesh.Count;
			
			// Radial functions beyond the node count are ignored. Having fewer than one per node
			// throws.
			if(radials.Length < n)
				throw new ArgumentException("Not enough radial basic functions");
		
			// The array itself is copied, so later changes to the caller's array do not reach this
			// info. The function objects are still shared.
			this.radials = new IRadualFunction[n];
			Array.Copy(radials, 0, this.radials, 0, n);
			
			this.degree = degree;
		}
		
		public IRadualFunction Radial(int i) {
			return radials[i];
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
			get { return false; }
		}
				
		
		
		private sealed class Workspace: AnalyticSplineInfo.Workspace {
			
			private HRbfSplineInfo info;
			
			/// <summary>
			/// node is scratch space. It holds either the coordinates of mesh node nodeIndex or,
			/// after an operator call, a difference vector; nodeIndex −1 means it holds no node.
			/// </summary>
			double[] node;
			int[] indexer;
			
			int nodeIndex = -1;
			
			public Workspace(HRbfSplineInfo info, IReduction reduction)
				:base(reduction, info.BaseCount, info.KernelCount) {
				
				this.info = info;
				
				int dimension = info.mesh.Dimension;
				
				this.node = new double[dimension];
				
				// indexer stays null when the degree is 1 or less.
				if(info.degree > 1)
					this.indexer = new int[dimension];
	
			}	
			
			public override void PrepareBase(int i, double[] data, int index, int step) {
				// Coordinates are fetched only when the node changes, so PrepareBase followed by
				// PrepareKernel for the same node reads the mesh once.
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
				
				IRadualFunction[] radials = info.radials;
				IRealMesh mesh = info.mesh;
				
				int n = mesh.Count;
				// Writes Count values starting at index, step apart. Entry i is radial i evaluated
				// at the squared distance from node i to the point.
				for(int i = 0; i < n; i++) {
					data[index] = radials[i].Value(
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
				
				IRadualFunction[] radials = info.radials;
				IRealMesh mesh = info.mesh;
				
				// The loop below overwrites node with difference vectors, so the cache is
				// invalidated first.
				this.nodeIndex = -1;
				
				int n = mesh.Count;
				for(int i = 0; i < n; i++) {
					mesh.Difference(i, point, pos, this.node, 0);
					// The operator gets the difference vector and its squared norm, which is
					// recomputed here with a dot product.
					data[index] = d.Evaluate(radials[i], 
											 this.node, 0, RealMath.Dot(this.node, this.node));
					index += step;
				}				
			}

			public override void PrepareKernel(int i, double[] data, int index, int step) {
				if(nodeIndex != i) {
					info.mesh.AssignTo(
						i, node, 0
					);
					nodeIndex = i;				
				}
				
                PrepareKernel(node, 0, data, index, step);
			}				

			public override void PrepareKernel(double[] point, int pos,
											   double[] data, int index, int step) {
				
				PolynomialInfo.ValueBase(point, pos, info.mesh.Dimension,
										 data, index, step, indexer,
                        				 1, info.KernelCount);				
			}

			public override void PrepareKernel(PointOperator d,
											   double[] point, int pos,
											   double[] data, int index, int step) {
				
				// A null operator means plain evaluation of the polynomial basis.
				if(d == null) {
					PrepareKernel(point, pos, data, index, step);
					return;
				}
				
            	d.ApplyToPolynomial(point, pos, data, index, step, indexer, info.KernelCount);
				
			}
		}
	}
}
