using System;
using Bravania.Util;
namespace PelneLio.Transformation {
	/// <summary>
	/// <c>ReducedMesh</c> is a class for storing the mesh in the space of lower dimension determined by a reduction function, so that mesh points are reduced points.
	/// </summary>
	[Serializable]
    public sealed class ReducedMesh : IRealMesh {
		/// <summary>
		/// Nodes of the inner mesh are already reduced points. Every node operation below passes
		/// through to it unchanged; the reduction is kept so that new points can be mapped into the
		/// same space.
		/// </summary>
		private IReduction reduction;
		private IRealMesh mesh;

		/// <summary>
		/// Constructs a <c>ReducedMesh</c> instance.
		/// </summary>
		/// <param name="reduction">The <a href="IREDUCTION.html">IReduction</a> instance to apply to multidimensional vectors to obtain low-dimension mesh points.</param>
		/// <param name="mesh">The <a href="IRealMesh.html">IRealMesh</a> instance that defines the mesh in the reduced space.</param>
		public ReducedMesh(IReduction reduction, IRealMesh mesh) {
			this.reduction = reduction;
			this.mesh = mesh;
			// Both fields are set before this check, but a mismatch throws, so no instance ever
			// holds a mesh whose dimension differs from Reduction.ReducedDimension.
			if (reduction.ReducedDimension != mesh.Dimension)
				throw new ArgumentException("Incompatible dimensionality of the mesh and the reduction");
		}

		/// <value>The reduction applied to all mesh points for the purpose of their orthogonalization.</value>
		public IReduction Reduction {
			get {
				return reduction;
			}
		}

		/// <value>The mesh in the reduced space.</value>
		public IRealMesh Mesh {
			get {
				return mesh;
			}
		}
		/// <value>Dimensionality of the space where the mesh is defined.</value>
		/// <remarks>
		/// It is equal to <c>Reduction.ReducedDimension</c>.
		/// </remarks>
		public int Dimension {
			get {
				return mesh.Dimension;
			}
		}

		/// <value>The mesh size.</value>
		/// <remarks>
		/// It is equal to <c>Mesh.Count</c>.
		/// </remarks>
		public int Count {
			get {
				return mesh.Count;
			}
		}

		/// <value>The threshold for determining close points.</value>
		/// <remarks>
		/// It is equal to <c>Mesh.Epsilon</c>.
		/// </remarks>
		public double Epsilon {
			get {
				return mesh.Epsilon;
			}
		}
		/// <summary>
		/// Assigns the specified mesh node to a vector.
		/// </summary>
		/// <param name="i">The node number.</param>
		/// <param name="vector">The receiving vector.</param>
		/// <param name="pos">The position to assign in the vector.</param>
		public void AssignTo(int i, double[] vector, int pos) {
			mesh.AssignTo(i, vector, pos);
		}

		/// <summary>
		/// Computes the squared distance from the specified mesh node.
		/// </summary>
		/// <param name="i">The node number.</param>
		/// <param name="vector">The vector to compute the distance to.</param>
		/// <param name="pos">The position pointing to the point to compute the distance to.</param>
		/// <returns>The squared distance from the specified node to the specified vector.</returns>
		public double SquaredDistance(int i, double[] vector, int pos) {
			return mesh.SquaredDistance(i, vector, pos);
		}
		/// <summary>
		/// Computes difference from the specified mesh node.
		/// </summary>
		/// <param name="i">The node number.</param>
		/// <param name="vector">The vector to subtract from the node.</param>
		/// <param name="pos">The position to subtract at.</param>
		/// <param name="result">The vector to store the difference.</param>
		/// <param name="resultPos">The position to store the difference at.</param>
		public void Difference(int i, double[] vector, int pos, double[] result, int resultPos) {
			mesh.Difference(i, vector, pos, result, resultPos);
		}
		/// <summary>
		/// Build the mesh by orthogonalization with respect to a reduction function.
		/// </summary>
		/// <param name="vectors">A collection of points</param>
		/// <param name="reduction">The reduction used for orthogonalization</param>
		/// <param name="epsilon">The threshold for determining close points.</param>
		/// <returns>The instance of <a href="REDUCEDMESH.html">ReducedMesh</a> containing mesh points orthogonalized with respect to the specified reduction.</returns>
		/// <remarks>
		/// The original points are not included.
		/// </remarks>
		public static ReducedMesh Build(IRealVectorCollection vectors, IReduction reduction, double epsilon) {
			if (vectors.Dimension != reduction.InitialDimension)
				throw new ArgumentException("Incompatible dimensionality of vectors and the reduction");
			var vecs = vectors as RealVectorCollection;
			// Without a RealVectorCollection the point count is not known in advance, so
			// reduction.Count serves as the starting capacity; the loop grows or trims the array
			// to the real count.
			var nVectors = vecs == null ? reduction.Count : vecs.Count;
			var dim = reduction.ReducedDimension;
			var meshArray = RealArray.NewArray(epsilon, nVectors*dim);
			var vecters = vectors.GetEnumerator();
			// One reusable buffer of dim doubles receives each reduced point before it is copied
			// into the mesh array.
			var proxy = new double[dim];
			var p = 0;
			while (vecters.MoveNext()) {
				reduction.ReducePoint(new RealPointer((RealVector)vecters.Current), proxy, 0);
				// Capacity grows by one point once the estimate is used up. An estimate of 10 with
				// 12 points resizes twice, first to 11*dim and then to 12*dim doubles.
				if (p == nVectors)
					meshArray.Resize((nVectors += 1) * dim);
				meshArray.Assign(p * dim, 1, proxy, 0, 1, dim);
				++p;
			}
			// Trims any unused capacity so the mesh holds exactly p nodes; an empty collection
			// yields a mesh with zero nodes.
			meshArray.Resize(p * dim);
			return new ReducedMesh(reduction, new RealVectors(meshArray, dim, p));
		}
	}
}
