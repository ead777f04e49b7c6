/*
 * Readable and writable indexed sequence of doubles with a length.
 */
namespace PelneLio {
	public interface IRealArray {
		double this[int i] {
			get; set;
		}

		int Length { get; }
	}
}
