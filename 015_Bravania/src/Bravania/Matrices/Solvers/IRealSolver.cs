/*
 * Solver contract: fills a target vector from a source vector, with given source and target sizes.
 */
using PelneLio;

using DenseVector = PelneLio.RealVector;

namespace Bravania.Matrices.Solvers {
	public interface IRealSolver {
		int SourceSize { get; }

		int TargetSize { get; }

		void Solve(DenseVector source, DenseVector target);
	}
}
