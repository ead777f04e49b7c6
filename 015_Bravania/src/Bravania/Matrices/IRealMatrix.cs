/*
 * A matrix that writes its product with a source vector into a target vector, through Multiply and
 * MultiplyT.
 */
using PelneLio;
using Bravania.Util;

namespace Bravania.Matrices {
	public interface IRealMatrix : IMatrix {
		void Multiply(RealVector source, RealVector target);

		void MultiplyT(RealVector source, RealVector target);
	}
}
