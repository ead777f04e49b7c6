/*
 * Declares a matrix that exposes only its row and column counts.
 */
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices {
	public interface IMatrix {
		int NRows { get; }

		int NColumns { get; }
	}
}
