using System;

namespace PelneLio
{
	/// <summary>
	/// Provides static methods for vector algebra.
	/// </summary>
	public static class VectorAlgebra
	{
		/// <summary>
		/// Assigns a value to a vector
		/// </summary>
		public static void Assign(double[] vector, int index, int step, double val, int count) {
            // A zero or negative count does nothing. Steps may be negative or zero, and indices
            // are checked only by the array bounds.
            while (count-- > 0)
            {
                vector[index] = val;
                index += step;
            }
		}
		/// <summary>
		/// Assigns single precision value to a vector
		/// </summary>
		public static void Assign(float[] vector, int index, int step, double val, int count) {
            // The value is rounded to float once, before the loop.
            float fval = (float)val;
            while (count-- > 0)
            {
                vector[index] = fval;
                index += step;
            }
		}
        /// <summary>
        /// Assigns a common value to a vector.
        /// </summary>
        /// <param name="body">Vector internal data</param>
        /// <param name="index">Internal index of first component</param>
        /// <param name="step">Internal vector step</param>
        /// <param name="val">The value to be assigned</param>
        /// <param name="count">Number of vector components to be changed</param>
        public static void Assign(IRealData body, int index, int step, double val, int count)
        {
            RealArray array = body as RealArray;
            // RealArray bodies use their own bulk routine. Other bodies are written one element at
            // a time through IRealArray.
            if (array != null)
            {
                array.Assign(index, step, val, count);
                return;
            }
            while (count-- > 0)
            {
                ((IRealArray)body)[index] = val;
                index += step;
            }
        }

		public static void Assign(RealPointer p, double val, int count)
		{
			Assign(p.Body, p.Index, p.Step, val, count);
		}

		// 2. X <= Y
		// X and Y both are full
		/// <summary>
		/// Assigns some vector to another. No multiplication.
		/// </summary>
		public static void Assign(double[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, int count) {
            // Elements are copied in order one at a time. If the ranges overlap in one array, a
            // destination written early can be read later as source.
            while (count-- > 0)
            {
                vector1[index1] = vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Assigns some vector to another. No multiplication.
		/// </summary>
		public static void Assign(double[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                vector1[index1] = vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Assigns some vector to another. No multiplication.
		/// </summary>
		public static void Assign(float[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                // Each double is rounded to float when stored.
                vector1[index1] = (float)vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Assigns some vector to another. No multiplication.
		/// </summary>
		public static void Assign(float[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                vector1[index1] = vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
        /// <summary>
        /// Assigns some vector to another. No multiplication.
        /// </summary>
        public static void Assign(double[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            RealArray array = body2 as RealArray;
            if (array == null)
            {
                while (count-- > 0)
                {
                    vector1[index1] = body2[index2];
                    index1 += step1;
                    index2 += step2;
                }
            }
            else if (array is DoubleArray)
                VectorAlgebra.Assign(vector1, index1, step1, 
                    (double[])(array.Data), index2, step2, count);
            else VectorAlgebra.Assign(vector1, index1, step1, 
                    (float[])(array.Data), index2, step2, count);
        }
        /// <summary>
        /// Assigns some vector to another. No multiplication.
        /// </summary>
        public static void Assign(float[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            RealArray array = body2 as RealArray;
            if (array == null)
            {
                while (count-- > 0)
                {
                    vector1[index1] = (float)body2[index2];
                    index1 += step1;
                    index2 += step2;
                }
            }
            else if (array is SingleArray)
                VectorAlgebra.Assign(vector1, index1, step1,
                    (float[])(array.Data), index2, step2, count);
            else VectorAlgebra.Assign(vector1, index1, step1,
                    (double[])(array.Data), index2, step2, count);
        }
        /// <summary>
        /// Assigns some vector to another. No multiplication.
        /// </summary>
        public static void Assign(IRealData body1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            RealArray array1 = body1 as RealArray;
            if (array1 != null)
            {
                array1.Assign(index1, step1, body2, index2, step2, count);
                return;
            }
            while (count-- > 0)
            {
                ((IRealArray)body1)[index1] = body2[index2];
                index1 += step1;
                index2 += step2;
            }
        }

		public static void Assign(RealPointer p1, RealPointer p2, int count)
		{
            Assign(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, count);
		}

		// 3. X := Y*val
		/// <summary>
		/// Assigns some vector to another multimplying by some value.
		/// </summary>
		public static void Assign(double[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, double val, int count) {
            while (count-- > 0)
            {
                vector1[index1] = val * vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Assigns some vector to another multimplying by some value.
		/// </summary>
		public static void Assign(float[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, double val, int count) {
            while (count-- > 0)
            {
                // The product is formed in double and rounded to float once.
                vector1[index1] = (float)(val * vector2[index2]);
                index1 += step1;
                index2 += step2;
            }
		}
        /// <summary>
        /// Assigns some vector to another multimplying by some value.
        /// </summary>
        public static void Assign(double[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            DoubleArray array2 = body2 as DoubleArray;
            // Only a DoubleArray source takes the array path. A SingleArray or any other body is
            // read through the indexer.
            if (array2 != null) VectorAlgebra.Assign(vector1, index1, step1,
                (double[])array2.Data, index2, step2, val, count);
            else while (count-- > 0)
            {
                vector1[index1] = body2[index2] * val;
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Assigns some vector to another multimplying by some value.
        /// </summary>
        public static void Assign(float[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            SingleArray array2 = body2 as SingleArray;
            // Only a SingleArray source takes the array path. Other bodies are read through the
            // indexer and multiplied in double.
            if (array2 != null) VectorAlgebra.Assign(vector1, index1, step1,
                (float[])array2.Data, index2, step2, val, count);
            else while (count-- > 0)
            {
                vector1[index1] = (float)(body2[index2] * val);
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Assigns some vector to another multimplying by some value.
        /// </summary>
        public static void Assign(IRealData body1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            RealArray array1 = body1 as RealArray;
            if (array1 != null)
            {
                array1.Assign(index1, step1, body2, index2, step2, val, count);
                return;
            }
            while (count-- > 0)
            {
                ((IRealArray)body1)[index1] = body2[index2] * val;
                index1 += step1;
                index2 += step2;
            }
        }

		public static void Assign(RealPointer p1, RealPointer p2, double val, int count) {
            Assign(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, val, count);
		}

		// 4. X += val
		/// <summary>
		/// Adds a value.
		/// </summary>
		public static void Add(double[] vector, int index, int step, double val, int count) {
            while (count-- > 0)
            {
                vector[index] += val;
                index += step;
            }
		}
		/// <summary>
		/// Adds a value.
		/// </summary>
		public static void Add(float[] vector, int index, int step, double val, int count) {
            while (count-- > 0)
            {
                // The sum is formed in double and rounded to float once.
                vector[index] = (float)(vector[index] + val);
                index += step;
            }
		}

        /// <summary>
        /// Adds a common value to a vector.
        /// </summary>
        /// <param name="body">Vector internal data</param>
        /// <param name="index">Internal index of first component</param>
        /// <param name="step">Internal vector step</param>
        /// <param name="val">The value to be assigned</param>
        /// <param name="count">Number of vector components to be changed</param>
        public static void Add(IRealData body, int index, int step, double val, int count)
        {
            RealArray array = body as RealArray;
            if (array != null)
            {
                array.Add(index, step, val, count);
                return;
            }
            while (count-- > 0)
            {
                // Non-array bodies are updated through IRealData.Add, so no IRealArray cast is
                // needed here, unlike Assign.
                body.Add(index, val);
                index += step;
            }
        }

		public static void Add(RealPointer p, double val, int count)
		{
			Add(p.Body, p.Index, p.Step, val, count);
		}


		// 5. X += Y*val
		// X be full, Y be const
		/// <summary>
		/// Adds some vector to another multiplying by some value.
		/// </summary>
		public static void Add(double[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, double val, int count) {
            while (count-- > 0)
            {
                vector1[index1] += val * vector2[index2];
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Adds some vector to another multiplying by some value.
		/// </summary>
		public static void Add(float[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, double val, int count) {
            while (count-- > 0)
            {
                // The sum is formed in double and rounded to float once.
                vector1[index1] = (float)(vector1[index1] + val * vector2[index2]);
                index1 += step1;
                index2 += step2;
            }
		}
        /// <summary>
        /// Adds some vector to another multiplying by some value.
        /// </summary>
        public static void Add(double[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            DoubleArray array2 = body2 as DoubleArray;
            if (array2 != null) VectorAlgebra.Add(vector1, index1, step1,
                (double[])array2.Data, index2, step2, val, count);
            else while (count-- > 0)
            {
                vector1[index1] += body2[index2] * val;
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Adds some vector to another multiplying by some value.
        /// </summary>
        public static void Add(float[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            SingleArray array2 = body2 as SingleArray;
            if (array2 != null) VectorAlgebra.Add(vector1, index1, step1,
                (float[])array2.Data, index2, step2, val, count);
            else while (count-- > 0)
            {
                // Here the product is rounded to float before the addition, while the float[] path
                // above rounds only the final sum.
                vector1[index1] += (float)(body2[index2] * val);
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Adds some vector to another multiplying by some value.
        /// </summary>
        public static void Add(IRealData body1, int index1, int step1,
                IRealData body2, int index2, int step2, double val, int count)
        {
            RealArray array1 = body1 as RealArray;
            if (array1 != null)
            {
                array1.Add(index1, step1, body2, index2, step2, val, count);
                return;
            }
            while (count-- > 0)
            {
                // Each component is read from body2 before body1 is updated. For the same body at
                // overlapping positions, later reads see earlier updates.
                body1.Add(index1, body2[index2] * val);
                index1 += step1;
                index2 += step2;
            }
        }

		public static void Add(RealPointer p1, RealPointer p2, double val, int count) {
            Add(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, val, count);
		}

		// 6. X *= val
		/// <summary>
		/// Multiplies by a value.
		/// </summary>
		public static void Mul(double[] vector, int index, int step, double val, int count) {
            while (count-- > 0)
            {
                vector[index] *= val;
                index += step;
            }
		}
		/// <summary>
		/// Multiplies by a value.
		/// </summary>
		public static void Mul(float[] vector, int index, int step, double val, int count) {
            while (count-- > 0)
            {
                vector[index] = (float)(vector[index] * val);
                index += step;
            }
		}
        /// <summary>
        /// Multiplies a vector by a common value.
        /// </summary>
        /// <param name="body">Vector internal data</param>
        /// <param name="index">Internal index of first component</param>
        /// <param name="step">Internal vector step</param>
        /// <param name="val">The value to be assigned</param>
        /// <param name="count">Number of vector components to be changed</param>
        public static void Mul(IRealData body, int index, int step, double val, int count)
        {
            RealArray array = body as RealArray;
            if (array != null)
            {
                array.Mul(index, step, val, count);
                return;
            }
            while (count-- > 0)
            {
                body.Mul(index, val);
                index += step;
            }
        }

		public static void Mul(RealPointer p, double val, int count)
		{
			Mul(p.Body, p.Index, p.Step, val, count);
		}

        // 6. X := X * Y
        /// <summary>
        /// Multiplies some vector by another.
        /// </summary>
        public static void Mul(double[] vector1, int index1, int step1,
            double[] vector2, int index2, int step2, int count)
        {
            while (count-- > 0)
            {
                vector1[index1] *= vector2[index2];
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Multiplies some vector by another.
        /// </summary>
        public static void Mul(float[] vector1, int index1, int step1,
            float[] vector2, int index2, int step2, int count)
        {
            while (count-- > 0)
            {
                // Both factors are widened to double, and the product is rounded to float once.
                vector1[index1] = (float)((double)vector1[index1] * 
                    (double)vector2[index2]);
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Multiplies some vector by another.
        /// </summary>
        public static void Mul(double[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            DoubleArray array2 = body2 as DoubleArray;
            if (array2 != null) VectorAlgebra.Mul(vector1, index1, step1,
                (double[])array2.Data, index2, step2, count);
            else while (count-- > 0)
            {
                vector1[index1] *= body2[index2];
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Multiplies some vector by another.
        /// </summary>
        public static void Mul(float[] vector1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            SingleArray array2 = body2 as SingleArray;
            if (array2 != null) VectorAlgebra.Mul(vector1, index1, step1,
                (float[])array2.Data, index2, step2, count);
            else while (count-- > 0)
            {
                vector1[index1] = (float)(vector1[index1] * body2[index2]);
                index1 += step1;
                index2 += step2;
            }
        }
        /// <summary>
        /// Multiplies some vector by another.
        /// </summary>
        public static void Mul(IRealData body1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            RealArray array1 = body1 as RealArray;
            if (array1 != null)
            {
                array1.Mul(index1, step1, body2, index2, step2, count);
                return;
            }
            while (count-- > 0)
            {
                body1.Mul(index1, body2[index2]);
                index1 += step1;
                index2 += step2;
            }
        }

        public static void Mul(RealPointer p1, RealPointer p2, int count)
        {
            Mul(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, count);
        }

		// 7. Swap
		/// <summary>
		/// Swaps two vectors.
		/// </summary>
		public static void Swap(double[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                double e = vector1[index1];
                vector1[index1] = vector2[index2];
                vector2[index2] = e;
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Swaps two vectors.
		/// </summary>
		public static void Swap(double[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                // The double is rounded to float on its way into the float vector. The float moves
                // into the double vector exactly.
                float e = (float)vector1[index1];
                vector1[index1] = vector2[index2];
                vector2[index2] = e;
                index1 += step1;
                index2 += step2;
            }
		}
		/// <summary>
		/// Swaps two vectors.
		/// </summary>
		public static void Swap(float[] vector1, int index1, int step1, 
			double[] vector2, int index2, int step2, int count) {
            // The same swap with the arguments reversed, so the rounding rule above applies
            // unchanged.
            VectorAlgebra.Swap(vector2, index2, step2, vector1, index1, step1, count);
		}
		/// <summary>
		/// Swaps two vectors.
		/// </summary>
		public static void Swap(float[] vector1, int index1, int step1, 
			float[] vector2, int index2, int step2, int count) {
            while (count-- > 0)
            {
                float e = vector1[index1];
                vector1[index1] = vector2[index2];
                vector2[index2] = e;
                index1 += step1;
                index2 += step2;
            }
		}
        /// <summary>
        /// Swaps two vectors.
        /// </summary>
        public static void Swap(IRealData body1, int index1, int step1,
                IRealData body2, int index2, int step2, int count)
        {
            RealArray array1 = body1 as RealArray;
            if (array1 != null)
            {
                array1.Swap(index1, step1, body2, index2, step2, count);
                return;
            }
            while (count-- > 0)
            {
                // Both bodies must implement IRealArray on this path, or a cast throws.
                double e = body1[index1];
                ((IRealArray)body1)[index1] = body2[index2];
                ((IRealArray)body2)[index2] = e;
                index1 += step1;
                index2 += step2;
            }
        }

        public static void Swap(RealPointer p1, RealPointer p2, int count)
        {
            Swap(p1.Body, p1.Index, p1.Step, p2.Body, p2.Index, p2.Step, count);
        }
    }
}
