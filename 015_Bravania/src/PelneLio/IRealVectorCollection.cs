/*
 * Enumerable collection of real vectors that reports a Dimension.
 */
using System.Collections;

namespace PelneLio {
	public interface IRealVectorCollection : IEnumerable {
		int Dimension { get; }
	}
}
