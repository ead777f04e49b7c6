/*
 * Count indexed entries of a given Dimension, each copied to, measured against or subtracted from
 * a double array at an offset.
 */
namespace PelneLio {
	public interface IRealMesh {
		int Dimension { get; }

		int Count { get; }

		double Epsilon { get; }

		void AssignTo(int i, double[] vector, int pos);

		double SquaredDistance(int i, double[] vector, int pos);

		void Difference(int i, double[] vector, int pos, 
				double[] result, int resultPos);
	}
}
