/*
 * Read-only indexed sequence of integers with a length.
 */
namespace PelneLio {
	public interface IIndexer {
		int this[int i] { get; }

		int Length { get; }
	}
}
