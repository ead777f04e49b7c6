namespace LanviLin
{
	/// <summary>
	/// Defines basic radial functions.
	/// </summary>
    public interface IRadualFunction
    {
        /// <summary>
        /// Evaluates the radial basis function at the squared distance given.
        /// </summary>
        /// <param name="squaredDistance">The squared distance.</param>
        double Value(double squaredDistance);
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        double GenericFirstDerivative(double t);
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        /// <param name="g1">An output parameter where g'(r) is stored in return.</param>
        double GenericSecondDerivative(double t, out double g1);
        
        /// <summary>
        /// Evaluates the gradient of a radial basis function at the given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">Sthe squared norm of the position.</param>
        /// <param name="derivativeIndex">The index of the partial derivative calculated.</param>
        double FirstDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex);
        /// <summary>
        /// Evaluates the gradient of a radial basis function at the given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">Sthe squared norm of the position.</param>
        /// <param name="multiples">The componnets of the gradient.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        double FirstDerivative(double[] vector, int pos, double squaredDistance, double[] multiples, int dimension);
        /// <summary>
        /// Evaluates the second derivative of a radial basis function at a given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">Sthe squared norm of the position.</param>
        /// <param name="derivativeIndex1">The index of the first partial derivative calculated.</param>
        /// <param name="derivativeIndex2">The index of the second partial derivative calculated.</param>
        double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, int derivativeIndex2);
        /// <summary>
        /// Evaluates the second derivative of a radial basis function at a given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">Sthe squared norm of the position.</param>
        /// <param name="derivativeIndex1">The index of the first partial derivative calculated.</param>
        /// <param name="multiples2">The gradient to apply the seond derivvative to.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, double[] multiples2, int dimension);
        /// <summary>
        /// Evaluates the second derivative of a radial basis function applied to a vector fixed
        /// in one of the arguments.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="multiples1">The first fixed vector.</param>
        /// <param name="multiples2">The first fixed vector.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        double SecondDerivative(double[] vector, int pos, double squaredDistance, double[] multiples1, double[] multiples2, int dimension);
    }
}
