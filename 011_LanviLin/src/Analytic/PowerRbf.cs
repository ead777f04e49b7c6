using System;
using PelneLio;
using PelneLio.Approximation;
using Bravania.Util;

namespace LanviLin.Analytic
{
    /// <summary>
    /// Non-tension radial basis function defined by a monotone power of the norm.
    /// </summary>
    [Serializable]
    public sealed class PowerRbf : Rbf
    {
        private double c;
        private double power;
        private int intPower;
        private int order;
        private bool positive;
        private bool isReal;
        private bool log;
        private bool noQuadric;

        /// <summary>
        /// Constructs radial basis function of norm power <paramref name="power"/> without quadratic extension.
        /// </summary>
        /// <param name="power">The norm power.</param>
        public PowerRbf(double power)
            : this(power, 0.0) { }
        /// <summary>
        /// Creates a radial basis function with its norm power and quadratic coefficient specified.
        /// </summary>
        /// <param name="power">The norm power.</param>
        /// <param name="quadricCoefficient">The coefficient of the quadratic extension term.</param>
        /// <remarks><paramref name="power"/> must be positive unless <paramref name="quadricCoefficient"/> is specified.</remarks>
        public PowerRbf(double power, double quadricCoefficient)
        {
            // A negative quadric coefficient is clamped to zero, which gives the plain power.
            c = Math.Max(quadricCoefficient, 0.0);
            // Without a quadric shift, a nonpositive power is singular at zero distance. With c >
            // 0 the argument r² + c stays positive.
            if (power <= 0.0 && c == 0.0)
                throw new ArgumentException("Quadric coefficient must be positive for this power");
            this.power = power;
            // intPower is set only for integer powers; the non-integer branches use power
            // directly.
            isReal = (Math.Floor(power) != power);
            if (!isReal) intPower = (int)power;
            // For example, power 0.5 or 1 gives order 1, powers 2 and 3 give order 2, and any
            // negative power gives order 0.
            order = (power < 0.0) ? 0 : (int)Math.Floor(power / 2.0) + 1;
            // Odd orders negate the function. For example, powers 1 and 5 are returned negated,
            // while power 3 is not.
            positive = (order % 2 == 0);
            // Even nonnegative integer powers use r^k log(r²) instead of r^k. For example, power 2
            // gives s * log(s) with s = r² + c.
            log = !isReal && intPower >= 0 && intPower % 2 == 0;
            noQuadric = c == 0.0;
        }
        /// <summary>
        /// Gets the norm ower of the function.
        /// </summary>
        public double Power
        {
            get { return power; }
        }
        /// <summary>
        /// Gets the quadratic coefficient of the function.
        /// </summary>
        public double QuadricCoefficient
        {
            get { return c; }
        }
        /// <summary>
        /// Returns the Hilbert space order of the function.
        /// </summary>
        public override int Order
        {
            get { return order; }
        }

        /// <summary>
        /// Evaluates the radial basis function at the squared distance given.
        /// </summary>
        /// <param name="squaredDistance">The squared distance.</param>
        public override double Value(double squaredDistance)
        {
            squaredDistance += c;
            // This check also keeps the log and negative-power branches away from a zero argument.
            if (squaredDistance <= 0) return 0.0;
            double v = log ?
				RealMath.Pow(squaredDistance, intPower / 2) * Math.Log(squaredDistance) :
                isReal ? Math.Pow(squaredDistance, power / 2) :
                RealMath.Pow(Math.Sqrt(squaredDistance), intPower);
			return positive ? v : -v;
        }
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        public override double GenericFirstDerivative(double t)
        {
			// Without a quadric shift, a power of 1 or less is not differentiable at zero
			// distance.
			if (noQuadric && power <= 1.0) throw Rbf.UnsupportedFunctionalException();
            t += c;
            if (t <= 0) return 0.0;
            // The result is 2 dφ/dt with t = r² + c, so multiplying by a coordinate gives that
            // partial derivative. For example, power 3 gives 3 sqrt(t).
            double v = log ?
				RealMath.Pow(t, intPower / 2 - 1) * (intPower == 0 ? 2.0 : intPower * Math.Log(t) + 2.0) :
                isReal ? power * Math.Pow(t, power / 2 - 1) :
                power * RealMath.Pow(Math.Sqrt(t), intPower - 2);
			return positive ? v : -v;
        }
        /// <summary>
        /// Evaluates the radial basis function depending on the distance.
        /// </summary>
        /// <param name="t">The norm represented by a single variable <b>t</b>.</param>
        /// <param name="g1">An output parameter where g'(r) is stored in return.</param>
        public override double GenericSecondDerivative(double t, out double g1)
        {
			// Without a quadric shift, a power of 2 or less has no second derivative at zero
			// distance.
			if (noQuadric && power <= 2.0) throw Rbf.UnsupportedFunctionalException();
            t += c;
            if (t <= 0) { g1 = 0.0; return 0.0; }
            double value, alpha, beta;
            if (log)
            {
                value = intPower == 0 ? 2.0 : intPower * Math.Log(t) + 2.0;
                alpha = (intPower - 2) * value + intPower * 2;
                beta = t * value;
                value = RealMath.Pow(t, intPower / 2 - 2);
            }
            else
            {
                alpha = power - 2;
                beta = t;
                value = isReal ? power * Math.Pow(t, power / 2 - 2) : intPower * RealMath.Pow(Math.Sqrt(t), intPower - 4);
            }
            // The sign is applied once here so that both outputs carry it.
            if (!positive) value = -value;
            // g1 is 2φ'(t), the same as GenericFirstDerivative, and the result is 4φ''(t). For
            // power 3, g1 = 3 sqrt(t) and the result is 3 / sqrt(t).
            g1 = beta * value;
            return alpha * value;
        }

        /// <summary>
        /// Evaluates the gradient of a radial basis function at the given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="derivativeIndex">The index of the partial derivative calculated.</param>
        public override double FirstDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex)
        {
			if (noQuadric && power <= 1.0) throw Rbf.UnsupportedFunctionalException();
            squaredDistance += c;
            if (squaredDistance <= 0) return 0.0;
            double value = log ?
				RealMath.Pow(squaredDistance, intPower / 2 - 1) * (intPower == 0 ? 2.0 : intPower * Math.Log(squaredDistance) + 2.0) :
                isReal ? power * Math.Pow(squaredDistance, power / 2 - 1) :
                intPower * RealMath.Pow(Math.Sqrt(squaredDistance), intPower - 2);
            // 2φ'(t) times x_i is the partial derivative with respect to x_i.
            return (positive ? value : -value) * vector[pos + derivativeIndex];
        }
        /// <summary>
        /// Evaluates the gradient of a radial basis function at the given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="multiples">The componnets of the gradient.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        public override double FirstDerivative(double[] vector, int pos, double squaredDistance, double[] multiples, int dimension)
        {
			if (noQuadric && power <= 1.0) throw Rbf.UnsupportedFunctionalException();
            squaredDistance += c;
            if (squaredDistance <= 0) return 0.0;
            double value = log ?
				RealMath.Pow(squaredDistance, intPower / 2 - 1) * (intPower == 0 ? 2.0 : intPower * Math.Log(squaredDistance) + 2.0) :
                isReal ? power * Math.Pow(squaredDistance, power / 2 - 1) :
                intPower * RealMath.Pow(Math.Sqrt(squaredDistance), intPower - 2);
            // This is the directional derivative along multiples: 2φ'(t) times <x, multiples>.
            return (positive ? value : -value) * VectorMetrics.InnerProduct(vector, pos, 1, multiples, 0, 1, dimension);
        }
        /// <summary>
        /// Evaluates the second derivative of a radial basis function at a given point.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="derivativeIndex1">The index of the first partial derivative calculated.</param>
        /// <param name="derivativeIndex2">The index of the second partial derivative calculated.</param>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, int derivativeIndex2)
        {
			if (noQuadric && power <= 2.0) throw Rbf.UnsupportedFunctionalException();
            squaredDistance += c;
            if (squaredDistance <= 0) return 0.0;
            double value, alpha, beta;
            if (log)
            {
                value = intPower == 0 ? 2.0 : intPower * Math.Log(squaredDistance) + 2.0;
                alpha = (intPower - 2) * value + intPower * 2;
                beta = squaredDistance * value;
                value = RealMath.Pow(squaredDistance, intPower / 2 - 2);
            }
            else
            {
                alpha = power - 2;
                beta = squaredDistance;
                value = isReal ? power * Math.Pow(squaredDistance, power / 2 - 2) : intPower * RealMath.Pow(Math.Sqrt(squaredDistance), intPower - 4);
            }
            // The Hessian entry is 4φ''(t) x_i x_j, plus 2φ'(t) on the diagonal. alpha and beta
            // carry these two parts over the shared factor value.
            return (positive ? value : -value) * (vector[pos + derivativeIndex1] * alpha * vector[pos + derivativeIndex2] +
                (derivativeIndex1 == derivativeIndex2 ? beta : 0.0));
        }
        /// <summary>
        /// Evaluates the second derivative of a radial basis function applied to a vector fixed
        /// in one of the arguments.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="derivativeIndex1">The index of the first partial derivative calculated.</param>
        /// <param name="multiples2">The fixed vector.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, int derivativeIndex1, double[] multiples2, int dimension)
        {
			if (noQuadric && power <= 2.0) throw Rbf.UnsupportedFunctionalException();
            squaredDistance += c;
            if (squaredDistance <= 0) return 0.0;
            double value, alpha, beta;
            if (log)
            {
                value = intPower == 0 ? 2.0 : intPower * Math.Log(squaredDistance) + 2.0;
                alpha = (intPower - 2) * value + intPower * 2;
                beta = squaredDistance * value;
                value = RealMath.Pow(squaredDistance, intPower / 2 - 2);
            }
            else
            {
                alpha = power - 2;
                beta = squaredDistance;
                value = isReal ? power * Math.Pow(squaredDistance, power / 2 - 2) : intPower * RealMath.Pow(Math.Sqrt(squaredDistance), intPower - 4);
            }
            // This is row derivativeIndex1 of the Hessian applied to multiples2.
            return (positive ? value : -value) * (vector[pos + derivativeIndex1] * alpha *
				VectorMetrics.InnerProduct(vector, pos, 1, multiples2, 0, 1, dimension) +
                multiples2[derivativeIndex1] * beta);
        }

        /// <summary>
        /// Evaluates the generic second derivative of a radial basis function applied to a vector fixed
        /// in one of the arguments.
        /// </summary>
        /// <param name="vector">The positional coordinates vector.</param>
        /// <param name="pos">The entry of the vector corresponding the the first norm component.</param>
        /// <param name="squaredDistance">The squared norm of the position.</param>
        /// <param name="multiples1">The first fixed vector.</param>
        /// <param name="multiples2">The first fixed vector.</param>
        /// <param name="dimension">The dimension of the RBF definition.</param>
        public override double SecondDerivative(double[] vector, int pos, double squaredDistance, double[] multiples1, double[] multiples2, int dimension)
        {
			if (noQuadric && power <= 2.0) throw Rbf.UnsupportedFunctionalException();
            squaredDistance += c;
            if (squaredDistance <= 0) return 0.0;
            double value, alpha, beta;
            if (log)
            {
                value = intPower == 0 ? 2.0 : intPower * Math.Log(squaredDistance) + 2.0;
                alpha = (intPower - 2) * value + intPower * 2;
                beta = squaredDistance * value;
                value = RealMath.Pow(squaredDistance, intPower / 2 - 2);
            }
            else 
            {
                alpha = power - 2;
                beta = squaredDistance;
                value = isReal ? power * Math.Pow(squaredDistance, power / 2 - 2) : intPower * RealMath.Pow(Math.Sqrt(squaredDistance), intPower - 4);
            }
            // This is the bilinear form multiples1ᵀ H multiples2 with the same Hessian split.
            return (positive ? value : -value) * (VectorMetrics.InnerProduct(vector, pos, 1, multiples1, 0, 1, dimension) * alpha *
                VectorMetrics.InnerProduct(vector, pos, 1, multiples2, 0, 1, dimension) + RealMath.Dot(multiples1, multiples2, dimension) * beta);
        }

        /// <summary>
        /// Determines whether the specified System.Object is equal to the current object.
        /// </summary>
        /// <param name="obj">The System.Object to compare with the current object.</param>
        public override bool Equals(object obj)
		{
            PowerRbf prbf = obj as PowerRbf;
            // All other fields are derived from power and c, so these two decide equality.
            return prbf != null && prbf.power == power && prbf.c == c;
        }
        /// <summary>
        /// Serves as a hash function for a particle type. 
        /// </summary>
        public override int GetHashCode()
        {
            return power.GetHashCode() ^ c.GetHashCode();
        }
    }
}
