/*
 * Read-only two-dimensional table of doubles with row and column counts.
 */
namespace PelneLio {
	public interface IRealTable {
		int NRows { get; }

		int NColumns { get; }

		double this[int i, int j] { get; }
	}
}
