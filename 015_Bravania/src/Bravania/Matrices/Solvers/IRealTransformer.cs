using System;
using Bravania.Util;
using PelneLio;

using DenseVector = PelneLio.RealVector;
using DenseMatrix = Bravania.Matrices.DenseMatrix;

namespace Bravania.Matrices.Solvers {
	/// <summary>
	/// Solver that also reduces a matrix; Range splits its rows into the reduced leading part and
	/// the rest, and NullSpace.Count gives the defect.
	/// </summary>
	public interface IRealTransformer : IRealSolver {
		int Range { get; }

		OrthonormalBase NullSpace { get; }

		void SolveT(DenseVector source, DenseVector target);

		void Transform(DenseVector vector);

		void TransformT(DenseVector vector);

		void BackSubstitution(DenseVector source, 
				DenseVector target);

		void BackSubstitutionT(DenseVector source, 
				DenseVector target);

		void Transform(DenseMatrix matrix);

		void TransformT(DenseMatrix matrix);
	}
}
