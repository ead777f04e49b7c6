/*
 * Static helpers on double arrays: dot products, a·x + y, squared distances, integer powers and
 * factorials. The polynomial routines evaluate and transform polynomials whose coefficients sit in
 * strided arrays, starting from the constant term.
 */
namespace Bravania.Util
{
    public static class RealMath
    {
        #region Vector operations

        /// <summary>
        /// Uses x.Length as the count, so y must be at least as long as x.
        /// </summary>
        public static double Dot(double[] x, double[] y)
        {
            return Dot(x, y, x.Length);
        }

        public static double Dot(double[] x, double[] y, int count)
        {
            double sum = 0.0;
            for ( int i = 0; i < count; i++ )
                sum += x[i] * y[i];
            return sum; 
        }

        /// <summary>
        /// Writes z_i = a·x_i + y_i element by element, with the count taken from z.Length. z may
        /// be the same array as x or y, because each entry is read before it is written.
        /// </summary>
        public static void Axpy(double[] z, double a, double[] x, double[] y)
        {
            Axpy(z, a, x, y, z.Length);
        }

        public static void Axpy(double[] z, double a, double[] x, double[] y, int count)
        {
            for ( int i = 0; i < count; i++ )
                z[i] = a * x[i] + y[i];
        }

        /// <summary>
        /// Returns the squared Euclidean distance; no square root is taken.
        /// </summary>
        public static double Dist2(double[] x, double[] y)
        {
            return Dist2(x, y, x.Length);
        }

        public static double Dist2(double[] x, double[] y, int count)
        {
            double sum = 0.0;
            for ( int i = 0; i < count; i++ )
            {
                double val = x[i] - y[i];
                sum += val * val;
            }
            return sum; 
        }
        #endregion
        #region Polynomial operations

        /// <summary>
        /// Horner evaluation from the top coefficient at index + step·degree down to index; a
        /// negative degree gives 0. Example: coefficients 1, 2, 3 at x = 2 give 3 → 8 → 17.
        /// </summary>
        public static double PolynomialValue(
            double[] data, int index, int step, double x, int degree)
        {
            if ( degree < 0 ) return 0.0;
            double value = data[index += step * degree];
            while ( degree-- > 0 )
                value = value * x + data[index -= step];
            return value;
        }

        /// <summary>
        /// Horner evaluation on the coefficients k·a_k; degree 0 or less gives 0. Example: 1, 2, 3
        /// at x = 2 give 6 → 6·2 + 2 = 14.
        /// </summary>
        public static double PolynomialDerivative(
            double[] data, int index, int step, double x, int degree)
        {
            if ( degree <= 0 ) return 0.0;
            double value = data[index += step * degree] * degree;
            while ( --degree > 0 )
                value = value * x + data[index -= step] * degree;
            return value;
        }

        /// <summary>
        /// Integral from 0 to x with no constant term. The top term starts as x·a_d/(d+1), and each
        /// step adds a_k/(k+1) and multiplies by x. Example: 1, 2, 3 at x = 2 give 2 → 6 → 14.
        /// </summary>
        public static double PolynomialIntegral(
            double[] data, int index, int step, double x, int degree)
        {
            if ( degree < 0 ) return 0.0;
            double value = x * data[index += step * degree++] / degree;
            while ( --degree > 0 )
                value = x * (value + data[index -= step] / degree);
            return value;
        }

        /// <summary>
        /// Writes the coefficients of q(t) = p(x + t). Entry i is the sum over k ≥ i of a_k·C(k,
        /// i)·x^(k−i), where value holds C(degree, i) and b steps down to C(k−1, i). Example: 1, 2,
        /// 3 at x = 2 give 17, 14, 3.
        /// </summary>
        public static void RecalculatePolynomial(
            double[] source, int index1, int step1, 
            double[] target, int index2, int step2,
            double x, int degree)
        {
            if ( degree < 0 ) return;
            int i, j, k;
            double b, v, value;
            value = 1.0;
            index1 += degree * step1;
            for ( i = 0; i <= degree; ++i )
            {
                k = index1;
                v = source[k] * (b = value);
                for ( j = degree; j > i; --j )
                    v = v * x + source[k -= step1] * (b = b * (j - i) / j);
                target[index2] = v;
                value = value * (degree - i) / (i + 1);
                index2 += step2;
            }
        }

        /// <summary>
        /// Writes oldDegree coefficients i·scale·a_i for i = 1..oldDegree, skipping the constant
        /// term. scale multiplies every result.
        /// </summary>
        public static void DifferentiatePolynomial(
            double[] source, int index1, int step1,  
            double[] target, int index2, int step2,  
            double scale, int oldDegree)
        {
            index1 += step1;
            for ( int i = 1; i <= oldDegree; ++i )
            {
                target[index2] = source[index1] * scale * i;
                index1 += step1;
                index2 += step2;
            }
        }

        /// <summary>
        /// Writes a0 as the new constant term, then a_{i−1}/(scale·i) for i = 1..newDegree, reading
        /// newDegree source entries.
        /// </summary>
        public static void IntegratePolynomial(
            double[] source, int index1, int step1,  
            double[] target, int index2, int step2,  
            double a0, double scale, int newDegree)
        {
            target[index2] = a0;
            index2 += step2;
            for ( int i = 1; i <= newDegree; ++i )
            {
                target[index2] = source[index1] / (scale * i);
                index1 += step1;
                index2 += step2;
            }
        }

        /// <summary>
        /// Binary exponentiation, with a negative n using 1/x. For n = 5 the result is multiplied
        /// by x and then by x⁴; n = 0 returns 1.
        /// </summary>
        public static double Pow(double x, int n)
        {
            if ( n < 0 )
            {
                x = 1.0 / x;
                n = -n;
            }
            double result = 1.0;
            while ( true )
            {
                if ( (n & 1) != 0 )
                    result *= x;
                if ( (n >>= 1) == 0 )
                    return result;
                x *= x;
            }
        }

        /// <summary>
        /// Computed in double, so n ≤ 1 gives 1 and any n above 170 overflows to positive infinity.
        /// </summary>
        public static double Factorial(int n)
        {
            double result = 1.0;
            for ( int i = 2; i <= n; ++i )
                result *= i;
            return result;
        }
        #endregion
    }
}
