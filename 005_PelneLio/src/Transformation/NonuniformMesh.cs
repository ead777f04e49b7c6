using System;
using Bravania.Util;

namespace PelneLio.Transformation
{
	/// <summary>
	/// Ordered mesh with arbitrary (non-uniform) nodes
	/// </summary>
	[Serializable]
	public sealed class NonuniformMesh: OrderedMesh
	{
		/// <summary>
		/// Default reduction of the mesh
		/// </summary>
		private UnivariateReduction reduction;
		/// <summary>
		/// Grid buiot by mapping given sorted data
		/// </summary>
		private RealArray mesh;

		//............................................................
		/// <param name="nodes">Ordered real vector (defines length)</param>
		public NonuniformMesh(RealArray nodes)
			: this((IRealArray)nodes, nodes.Epsilon, 0 /* NOT nodes.StartIndex*/,
				1, nodes.Length)
		{
		}

		/// <param name="nodes">Ordered real vector (defines length)</param>
		public NonuniformMesh(RealArray nodes, double epsilon)
			: this((IRealArray)nodes, epsilon, 0 /* NOT nodes.StartIndex*/,
			1, nodes.Length)
		{
		}


		/// <param name="data">Ordered real vector</param>
		/// <param name="index">First node index in vector data</param>
		/// <param name="step">Step of node indices in vector data</param>
		/// <param name="count">Number of nodes</param>
		public NonuniformMesh(IRealArray data, double epsilon,
			int index, int step, int count)
			:base(count)
		{
			if (RealVector.TestVectorIndices(data.Length,
				index, step, count) != 0)
				throw new ArgumentException("Incorrect indices of mesh nodes");

			mesh = RealArray.NewArray(epsilon, count);
			RealPointer dest = mesh.Pointer();
			// The first node always maps to zero.
			dest.Value = 0.0;

			double first = data[index];
			if (count == 1)
			{
				// A single node gets scale 1 and its mesh is just {0}.
				reduction = new UnivariateReduction(first, 1.0, count);
				return;
			}
			else
			{
				double scale = data[index + (count-1)*step] - first;
				if (scale != 0.0)
				{
					// The nodes are rescaled so the first maps to 0 and the last to count - 1. For
					// example, data {2,3,6} gives scale 0.5 and mesh {0, 0.5, 2}. Descending data
					// gives a negative scale, and its mapped nodes still increase.
					scale = (count - 1)/scale;
					reduction = new UnivariateReduction(first, scale, count);

					bool ordered = true;
					double pred = 0.0;
					while((count = count - 1) > 0)
					{
						index += step; dest.Next();
						double node;

						dest.Value = node =
							(data[index] - first) * scale;
						// Mapped nodes must strictly increase. Equal or reversed neighbours, or
						// equal end points, lead to the exception below.
						if (node <= pred)
							ordered = false;
						pred = node;
					}
					if (ordered)
						return;
				}
			}
			throw new ArgumentException("Unordered mesh");
		}


		//------------------------------------------------------------


		/// <summary>
		/// Default reduction of the mesh
		/// </summary>
		public override UnivariateReduction Reduction
		{
			get{return reduction;}
		}

		/// <summary>
		/// Underlying grid
		/// </summary>
		public RealArray Mesh
		{
			get{return mesh;}
		}

		//............................................................

		/// <summary>
		/// Implement IndexMetric on meshes
		/// </summary>
		public override double Distance(int i, int j)
		{
			return mesh.Distance(i, j);
		}

		//............................................................

		/// <summary>
		/// Indicates whether this mesh is uniform
		/// </summary>
		public override bool Uniform
		{
			get{return false;}
		}

		//............................................................

		/// <summary>
		/// Get to i-th node of the mesh
		/// </summary>
		protected override double Node(int i)
		{
			// Inverts the mapping used at construction.
			return reduction.Origin + mesh[i]/reduction.Scale;
		}


		/// <summary>
		/// Find the cell index by search t in the mesh
		/// </summary>
		public override double FindCell(double t, ref int cellIndex)
		{
			return mesh.FindCell(t, ref cellIndex, 0, Length);
		}
	}
}
