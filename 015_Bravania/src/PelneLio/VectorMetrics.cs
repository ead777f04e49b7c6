/*
 * Strided reductions over double arrays, float arrays, IRealData bodies and RealPointer cursors:
 * inner products, Euclidean norms, largest and summed absolute values, and the position of the
 * largest absolute value. Each has an optional weight cursor. Every loop visits count elements,
 * moving each index by its step and, when weighted, the weight cursor by one of its steps. A
 * RealPointer.Null weight sends the call to the unweighted form. IRealData bodies that are
 * RealArray instances go to that array's own method. Float inputs are widened, so every sum is
 * accumulated in double.
 */
using System;

namespace PelneLio
{
    public static class VectorMetrics
    {
        /// <summary>
        /// Sums vector1[index1 + k·step1]·vector2[index2 + k·step2] for k = 0..count−1; a count of
        /// zero or less gives 0. Steps may be negative. Example: 1, 2, 3 from index 0 with step 1
        /// against 4, 5, 6 from index 2 with step −1 gives 1·6 + 2·5 + 3·4 = 28.
        /// </summary>
        public static double InnerProduct(
            double[] vector1, int index1, int step1, 
            double[] vector2, int index2, int step2, int count)
        {
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += vector1[index1] * vector2[index2];
                index1 += step1;
                index2 += step2;
            }
            return sum;
        }
        public static double InnerProduct(
            float[] vector1, int index1, int step1,
            float[] vector2, int index2, int step2, int count)
        {
            double sum = 0.0;
            while ( count-- > 0 )
            {
                // Both floats are cast to double before multiplying, so each product of two floats
                // is exact in double and only the running sum rounds.
                sum += (double)vector1[index1] * (double)vector2[index2];
                index1 += step1;
                index2 += step2;
            }
            return sum;
        }
        public static double InnerProduct(
            double[] vector1, int index1, int step1, 
            float[] vector2, int index2, int step2, int count)
        {
            double sum = 0.0;
            while ( count-- > 0 )
            {
                // Multiplying by a double widens the float operand automatically.
                sum += vector1[index1] * vector2[index2];
                index1 += step1;
                index2 += step2;
            }
            return sum;
        }
        public static double InnerProduct(
            float[] vector1, int index1, int step1,
            double[] vector2, int index2, int step2, int count)
        {
            // Swaps the operands so the double-by-float overload does the work; the products and
            // their order are unchanged.
            return InnerProduct(vector2, index2, step2, vector1, index1, step1, count);
        }
        public static double InnerProduct(
            IRealData body1, int index1, int step1,
            IRealData body2, int index2, int step2, int count)
        {
            // Only the first body is tested for RealArray. When it is one, its own InnerProduct
            // receives the second body as given; otherwise the loop reads both bodies through the
            // IRealData indexer.
            RealArray array1 = body1 as RealArray;
            if ( array1 != null )
                return array1.InnerProduct(index1, step1, body2, index2, step2, count);
            else
            {
                double sum = 0.0;
                while ( count-- > 0 )
                {
                    sum += body1[index1] * body2[index2];
                    index1 += step1;
                    index2 += step2;
                }
                return sum;
            }
        }
        public static double InnerProduct(RealPointer p1, RealPointer p2, int count)
        {
            // Passes each cursor's body, current index and step; the cursors themselves are not
            // moved.
            return InnerProduct(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, count);
        }
        public static double InnerProduct(
            double[] vector1, int index1, int step1, 
            double[] vector2, int index2, int step2, RealPointer weight, int count)
        {
            // With a weight, each term becomes x·w·y, reading the weight at its current position
            // and advancing it one step per term. The weight is a copy, so the caller's cursor
            // stays where it was.
            if ( weight == RealPointer.Null )
                return InnerProduct(vector1, index1, step1, vector2, index2, step2, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += vector1[index1] * weight.Value * vector2[index2];
                index1 += step1;
                index2 += step2;
                weight.Next();
            }
            return sum;
        }
        public static double InnerProduct(
            float[] vector1, int index1, int step1,
            float[] vector2, int index2, int step2, RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return InnerProduct(vector1, index1, step1, vector2, index2, step2, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                // Same loop as the double form. Multiplying by the double weight value widens the
                // floats.
                sum += vector1[index1] * weight.Value * vector2[index2];
                index1 += step1;
                index2 += step2;
                weight.Next();
            }
            return sum;
        }
        public static double InnerProduct(
            double[] vector1, int index1, int step1, 
            float[] vector2, int index2, int step2, RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return InnerProduct(vector1, index1, step1, vector2, index2, step2, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += vector1[index1] * weight.Value * vector2[index2];
                index1 += step1;
                index2 += step2;
                weight.Next();
            }
            return sum;
        }
        public static double InnerProduct(
            float[] vector1, int index1, int step1,
            double[] vector2, int index2, int step2, RealPointer weight, int count)
        {
            // Swaps the arrays and keeps the weight, since x·w·y equals y·w·x.
            return InnerProduct(vector2, index2, step2, vector1, index1, step1, weight, count);
        }
        public static double InnerProduct(
            IRealData body1, int index1, int step1,
            IRealData body2, int index2, int step2, RealPointer weight, int count)
        {
            // Here the Null test comes before the RealArray test, so a RealArray body is handed
            // only weighted calls. The weighted Norm, NormMax, IndexOfNormMax and NormSum
            // overloads on IRealData test RealArray first and pass even a Null weight to it.
            if ( weight == RealPointer.Null )
                return InnerProduct(body1, index1, step1, body2, index2, step2, count);
            RealArray array1 = body1 as RealArray;
            if ( array1 != null )
                return array1.InnerProduct(index1, step1, body2, index2, step2, weight, count);
            else
            {
                double sum = 0.0;
                while ( count-- > 0 )
                {
                    sum += body1[index1] * weight.Value * body2[index2];
                    index1 += step1;
                    index2 += step2;
                    weight.Next();
                }
                return sum;
            }
        }
        public static double InnerProduct(RealPointer p1, RealPointer p2, RealPointer weight, int count)
        {
            return InnerProduct(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, weight, count);
        }

        //-----------------------------------------------------------------
        public static double Norm(double[] vector, int index, int step, int count)
        {
            // The Euclidean norm is the square root of the sum of squares; a count of zero or less
            // gives 0.
            double sum = 0.0;
            while ( count-- > 0 )
            {
                double value = vector[index];
                sum += value * value;
                index += step;
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(float[] vector, int index, int step, int count)
        {
            double sum = 0.0;
            while ( count-- > 0 )
            {
                // Each float is widened to double before squaring.
                double value = vector[index];
                sum += value * value;
                index += step;
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(IRealData body, int index, int step, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.Norm(index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                double value = body[index];
                sum += value * value;
                index += step;
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(RealPointer p, int count)
        {
            return Norm(p.Body, p.Index, p.Step, count);
        }
        public static double Norm(double[] vector, int index, int step, 
            RealPointer weight, int count)
        {
            // The weighted form is the square root of Σ w·v², so the weight scales the square, not
            // the value. Example: v = 3, 4 with w = 1, 4 gives sqrt(9 + 64) = sqrt(73).
            if ( weight == RealPointer.Null )
                return Norm(vector, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                double value = vector[index];
                sum += value * weight.Value * value;
                index += step;
                weight.Next();
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(float[] vector, int index, int step, 
            RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return Norm(vector, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                double value = vector[index];
                sum += value * weight.Value * value;
                index += step;
                weight.Next();
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(IRealData body, int index, int step, 
            RealPointer weight, int count)
        {
            // A RealArray body receives the weight, including a Null one, before the Null test is
            // reached.
            RealArray array = body as RealArray;
            if ( array != null )
                return array.Norm(index, step, weight, count);
            if ( weight == RealPointer.Null )
                return Norm(body, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                double value = body[index];
                sum += value * weight.Value * value;
                index += step;
                weight.Next();
            }
            return Math.Sqrt(sum);
        }
        public static double Norm(RealPointer p, RealPointer weight, int count)
        {
            return Norm(p.Body, p.Index, p.Step, weight, count);
        }

        //-----------------------------------------------------------------
        public static double NormMax(double[] vector, int index, int step, int count)
        {
            // Largest absolute value over count elements; a count of zero or less gives 0. A NaN
            // entry never replaces the running maximum, because comparisons with NaN are false.
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(vector[index]);
                if ( norm < value ) norm = value;
                index += step;
            }
            return norm;
        }
        public static double NormMax(float[] vector, int index, int step, int count)
        {
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(vector[index]);
                if ( norm < value ) norm = value;
                index += step;
            }
            return norm;
        }
        public static double NormMax(IRealData body, int index, int step, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.NormMax(index, step, count);
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(body[index]);
                if ( norm < value ) norm = value;
                index += step;
            }
            return norm;
        }
        public static double NormMax(RealPointer p, int count)
        {
            return NormMax(p.Body, p.Index, p.Step, count);
        }
        public static double NormMax(double[] vector, int index, int step,
            RealPointer weight, int count)
        {
            // Unlike Norm, the weight scales the value itself, each term being |v·w|. Example: v =
            // 3, −4 with w = 2, 1 gives max(6, 4) = 6.
            if ( weight == RealPointer.Null )
                return NormMax(vector, index, step, count);
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(vector[index] * weight.Value);
                if ( norm < value ) norm = value;
                index += step;
                weight.Next();
            }
            return norm;
        }
        public static double NormMax(float[] vector, int index, int step,
            RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return NormMax(vector, index, step, count);
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(vector[index] * weight.Value);
                if ( norm < value ) norm = value;
                index += step;
                weight.Next();
            }
            return norm;
        }
        public static double NormMax(IRealData body, int index, int step,
            RealPointer weight, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.NormMax(index, step, weight, count);
            if ( weight == RealPointer.Null )
                return NormMax(body, index, step, count);
            double norm = 0.0;
            while ( count-- > 0 )
            {
                double value = Math.Abs(body[index] * weight.Value);
                if ( norm < value ) norm = value;
                index += step;
                weight.Next();
            }
            return norm;
        }
        public static double NormMax(RealPointer p, RealPointer weight, int count)
        {
            return NormMax(p.Body, p.Index, p.Step, weight, count);
        }

        //-----------------------------------------------------------------
        public static int IndexOfNormMax(double[] vector, int index, int step, int count)
        {
            // Returns the position k in 0..count−1 of the first largest absolute value, not the
            // array index, which is index + k·step. Starting the running norm at −1 lets the first
            // element win even when it is zero. −1 is returned when count ≤ 0 or every entry is
            // NaN. Ties keep the earliest, so 2, −5, 5 gives 1.
            double norm = -1.0;
            double value;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                value = Math.Abs(vector[index]);
                if ( norm < value )
                {
                    norm = value;
                    result = i;
                }
                index += step;
            }
            return result;
        }
        public static int IndexOfNormMax(float[] vector, int index, int step, int count)
        {
            double norm = -1.0;
            double value;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                value = Math.Abs(vector[index]);
                if ( norm < value )
                {
                    norm = value;
                    result = i;
                }
                index += step;
            }
            return result;
        }
        public static int IndexOfNormMax(IRealData body, int index, int step, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.IndexOfNormMax(index, step, count);
            double norm = -1.0;
            double body_index;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                body_index = Math.Abs(body[index]);
                if ( norm < body_index )
                {
                    norm = body_index;
                    result = i;
                }
                index += step;
            }
            return result;
        }
        public static int IndexOfNormMax(RealPointer p, int count)
        {
            return IndexOfNormMax(p.Body, p.Index, p.Step, count);
        }
        public static int IndexOfNormMax(double[] vector, int index, int step,
            RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return IndexOfNormMax(vector, index, step, count);
            // Ranks elements by |v·w|, the same convention as the weighted NormMax, and returns a
            // position, not an index.
            double norm = -1.0;
            double value;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                value = Math.Abs(vector[index] * weight.Value);
                if ( norm < value )
                {
                    norm = value;
                    result = i;
                }
                index += step;
                weight.Next();
            }
            return result;
        }
        public static int IndexOfNormMax(float[] vector, int index, int step,
            RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return IndexOfNormMax(vector, index, step, count);
            double norm = -1.0;
            double value;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                value = Math.Abs(vector[index] * weight.Value);
                if ( norm < value )
                {
                    norm = value;
                    result = i;
                }
                index += step;
                weight.Next();
            }
            return result;
        }
        public static int IndexOfNormMax(IRealData body, int index, int step,
            RealPointer weight, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.IndexOfNormMax(index, step, weight, count);
            if ( weight == RealPointer.Null )
                return IndexOfNormMax(body, index, step, count);
            double norm = -1.0;
            double body_index;
            int result = -1;
            for ( int i = 0; i < count; i++ )
            {
                body_index = Math.Abs(body[index] * weight.Value);
                if ( norm < body_index )
                {
                    norm = body_index;
                    result = i;
                }
                index += step;
                weight.Next();
            }
            return result;
        }
        public static int IndexOfNormMax(RealPointer p, RealPointer weight, int count)
        {
            return IndexOfNormMax(p.Body, p.Index, p.Step, weight, count);
        }

        //-----------------------------------------------------------------
        public static double NormSum(double[] vector, int index, int step, int count)
        {
            // Sum of absolute values; a count of zero or less gives 0.
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(vector[index]);
                index += step;
            }
            return sum;
        }
        public static double NormSum(float[] vector, int index, int step, int count)
        {
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(vector[index]);
                index += step;
            }
            return sum;
        }
        public static double NormSum(IRealData body, int index, int step, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.NormSum(index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(body[index]);
                index += step;
            }
            return sum;
        }
        public static double NormSum(RealPointer p, int count)
        {
            return NormSum(p.Body, p.Index, p.Step, count);
        }
        public static double NormSum(double[] vector, int index, int step,
            RealPointer weight, int count)
        {
            // Weighted terms are |v·w|, as in NormMax, so a negative weight counts like its
            // magnitude. Example: v = 1, −2 with w = −3, 1 gives 3 + 2 = 5.
            if ( weight == RealPointer.Null )
                return NormSum(vector, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(vector[index] * weight.Value);
                index += step;
                weight.Next();
            }
            return sum;
        }
        public static double NormSum(float[] vector, int index, int step,
            RealPointer weight, int count)
        {
            if ( weight == RealPointer.Null )
                return NormSum(vector, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(vector[index] * weight.Value);
                index += step;
                weight.Next();
            }
            return sum;
        }
        public static double NormSum(IRealData body, int index, int step,
            RealPointer weight, int count)
        {
            RealArray array = body as RealArray;
            if ( array != null )
                return array.NormSum(index, step, weight, count);
            if ( weight == RealPointer.Null )
                return NormSum(body, index, step, count);
            double sum = 0.0;
            while ( count-- > 0 )
            {
                sum += Math.Abs(body[index] * weight.Value);
                index += step;
                weight.Next();
            }
            return sum;
        }
        public static double NormSum(RealPointer p, RealPointer weight, int count)
        {
            // Unpacks the data cursor; the weight cursor is passed by value, so neither caller
            // cursor moves.
            return NormSum(p.Body, p.Index, p.Step, weight, count);
        }
    }
}
