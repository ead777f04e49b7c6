/*
 * Extends the solver contract with an integer Range, a NullSpace given as an OrthonormalBase, and
 * a SolveT method.
 */
using System;
using Bravania.Util;
using PelneLio;

using DenseVector = PelneLio.RealVector;
using DenseMatrix = Bravania.Matrices.DenseMatrix;

namespace Bravania.Matrices.Solvers {
	public partial interface IRealTransformer : IRealSolver {
		int Range { get; }

		OrthonormalBase NullSpace { get; }

		void SolveT(DenseVector source, DenseVector target);
	}
}
