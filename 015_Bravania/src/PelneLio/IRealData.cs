/*
 * Real array that also offers Add and Mul on a single entry, each returning a double.
 */
namespace PelneLio {
	public interface IRealData : IRealArray {
		double Add(int i, double val);

		double Mul(int i, double val);
	}
}
