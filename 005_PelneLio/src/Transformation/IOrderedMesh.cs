using System;

namespace PelneLio.Transformation
{
	/// <summary>Provides information about an ordered mesh.</summary>
	public interface IOrderedMesh
	{
		/// <summary>Calculates the distance between two elements of
		/// this mesh.</summary>
		/// <param name="i">Serial number of the first element, or -1 for
		/// the leftmost point of the mesh. Must not be more or equal to
		/// <see cref="Count"/>.</param>
		/// <param name="j">Serial number of the second element, or -1 for
		/// the leftmost point of the mesh. Must not be more or equal to
		/// <see cref="Count"/>; must not be greater or equal to
		/// <paramref name="i"/>.</param>
		/// <returns>If <paramref name="i"/> and <paramref name="j"/> are
		/// equal, 0 is returned. Otherwise, the positive distance between
		/// the nodes is returned.</returns>
		/// <exception cref="ArgumentException"><paramref name="i"/> is not less than
		/// <paramref name="j"/>.</exception>
		/// <exception cref="ArgumentOutOfRangeException">Any of <paramref name="i"/>
		/// and <paramref name="j"/>, or both of them don't lie within the mesh.
		/// </exception>
		double Distance(int i, int j);

		/// <summary>Tells whether this mesh has uniform spacing and thus its
		/// obkects support such operations as search of a nearest
		/// mesh point.</summary>
		bool Uniform { get; }

		/// <summary>Gets the average spacing of this ordered mesh that
		/// is equal to the average distance between its two neioghbouring nodes.
		/// </summary>
		double AverageStep { get; }

	}
}
