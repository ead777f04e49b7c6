/*
 * Implements RealArray on a double[], where every operation takes a start index, a step and a
 * count, so one flat array can serve strided rows, columns and vectors. Most methods forward
 * directly to VectorAlgebra or VectorMetrics. Methods that take a second IRealData choose a path
 * by its type: a DoubleArray passes its double[], any other RealArray passes its Data cast to
 * float[], and a body that is not a RealArray is handled element by element through its indexer.
 * RealArray.NewArray and Copy compare Epsilon against float.Epsilon to choose the precision.
 */
using System;

namespace PelneLio
{
    [Serializable]
    public sealed class DoubleArray: RealArray
    {
        /// <summary>
        /// Resize replaces this array, so code that took the array from Data still holds the old
        /// one afterwards.
        /// </summary>
        private double[] data;

        public DoubleArray(int length)
        {
            data = new double[length];
        }

        /// <summary>
        /// Stores the given array itself without copying, so later changes to that array show
        /// through this object; RealArray's implicit conversion from double[] uses this
        /// constructor.
        /// </summary>
        public DoubleArray(double[] data)
        {
            this.data = data;
        }

        public override double this[int i] 
        { 
            get
            {
                return data[i]; 
            }

            set
            {
                data[i] = value;
            }
        }

        /// <summary>
        /// Updates element i in place and returns its new value.
        /// </summary>
        public override double Add(int i, double val)
        {
            return data[i] += val;
        }

        public override double Mul(int i, double val)
        {
            return data[i] *= val;
        }

        /// <summary>
        /// Copies the backing array, so the clone and the original change independently.
        /// </summary>
        public override object Clone()
        {
            return new DoubleArray((double[])data.Clone());
        }

        public override System.Array Data
        {
            get
            {
                return data;
            }
        }
        
        /// <summary>
        /// When the length is unchanged, returns without allocating. Otherwise the common prefix is
        /// copied into a new array, so shrinking drops the tail and growing pads with zeros.
        /// </summary>
        public override void Resize(int length)
        {
            if (length == data.Length)
            {
                return;
            }
            double[] vector = new double[length];
            Array.Copy(data, vector, Math.Min(data.Length, length));
            data = vector;
        }

        public override RealArray NewArray(int length)
        {
            return new DoubleArray(length);
        }

        /// <summary>
        /// Double.Epsilon is the smallest positive double, below float.Epsilon, so the precision
        /// checks in RealArray always treat this array as double.
        /// </summary>
        public override double Epsilon
        {
            get
            {
                return Double.Epsilon;
            }
        }

        public override IRealData IndexedData(IIndexer indexer)
        {
            return new DoubleIndexedData(data, indexer);
        }

        /// <summary>
        /// Sums (vector[pos+k] - data[thisPos+k])^2 over count contiguous elements of both arrays;
        /// for example, data [1, 2] against vector [4, 6] gives 9 + 16 = 25.
        /// </summary>
        public override double SquaredDistance(int thisPos, double[] vector,
            int pos, int count)
        {
            double sum = 0;
            while (count-- > 0)
            {
                double d = vector[pos++] - data[thisPos++];
                sum += d * d;
            }
            return sum;
        }

        /// <summary>
        /// Writes vector minus this array into result element by element, reading all three
        /// contiguously.
        /// </summary>
        public override void Difference(int thisPos, double[] vector, int pos,
            double[] result, int resultPos, int count)
        {
            while (count-- > 0)
            {
                result[resultPos++] = vector[pos++] - data[thisPos++];
            }
        }

        public override void Assign(int index, int step, double val, int count)
        {
            VectorAlgebra.Assign(data, index, step, val, count);
        }

        public override void Assign(int index1, int step1, int index2,
            int step2, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, data, index2, step2,
                count);
        }

        public override void Assign(int index1, int step1, double[] vector2,
            int index2, int step2, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, vector2, index2, step2, 
                count);
        }

        public override void Assign(int index1, int step1, float[] vector2,
            int index2, int step2, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, vector2, index2, step2, 
                count);
        }

        public override void Assign(int index1, int step1, IRealData body2,
            int index2, int step2, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, body2, index2, step2,
                count);
        }

        public override void Assign(int index1, int step1, int index2,
            int step2, double val, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, data, index2, step2,
                val, count);
        }

        public override void Assign(int index1, int step1, IRealData body2,
            int index2, int step2, double val, int count)
        {
            VectorAlgebra.Assign(data, index1, step1, body2, index2, step2,
                val, count);
        }

        public override void Swap(int index1, int step1, int index2, int step2,
            int count)
        {
            VectorAlgebra.Swap(data, index1, step1, data, index2, step2, count);
        }

        /// <summary>
        /// A body that is not a RealArray is swapped through its indexer and written back through
        /// IRealArray, so it must implement that interface. A RealArray that is not a DoubleArray
        /// must expose float[] Data for the cast.
        /// </summary>
        public override void Swap(int index1, int step1, IRealData body2,
            int index2, int step2, int count)
        {
            RealArray arr2 = body2 as RealArray;
            if (arr2 == null)
            {
                while (count-- > 0)
                {
                    double temp = data[index1];
                    data[index1] = body2[index2];
                    ((IRealArray)body2)[index2] = temp;
                    index1 += step1;
                    index2 += step2;
                }
            }
            else if (arr2 is DoubleArray)
                VectorAlgebra.Swap(data, index1, step1, (double[])arr2.Data,
                    index2, step2, count);
            else
                VectorAlgebra.Swap(data, index1, step1, (float[])arr2.Data,
                    index2, step2, count);
        }

        public override void Add(int index, int step, double val, int count)
        {
            VectorAlgebra.Add(data, index, step, val, count);
        }

        public override void Add(int index1, int step1, int index2, int step2,
            double val, int count)
        {
            VectorAlgebra.Add(data, index1, step1, data, index2, step2, val, 
                count);
        }

        public override void Add(int index1, int step1, IRealData body2,
            int index2, int step2, double val, int count)
        {
            VectorAlgebra.Add(data, index1, step1, body2, index2, step2, val, 
                count);
        }

        public override void Mul(int index, int step, double val, int count)
        {
            VectorAlgebra.Mul(data, index, step, val, count);
        }

        public override void Mul(int index1, int step1, int index2, int step2, 
            int count)
        {
            VectorAlgebra.Mul(data, index1, step1, data, index2, step2, count);
        }

        public override void Mul(int index1, int step1, IRealData body2, 
            int index2, int step2, int count)
        {
            VectorAlgebra.Mul(data, index1, step1, body2, index2, step2, count);
        }

        public override double InnerProduct(int index1, int step1, int index2,
            int step2, int count)
        {
            return VectorMetrics.InnerProduct(data, index1, step1, data, index2,
                step2, count);
        }

        public override double InnerProduct(int index1, int step1, int index2,
            int step2, RealPointer weight, int count)
        {
            return VectorMetrics.InnerProduct(data, index1, step1, data, index2,
                step2, weight, count);
        }

        /// <summary>
        /// Uses the same type dispatch as Swap: typed paths for double[] or float[] Data, otherwise
        /// a strided loop that reads body2 through its indexer.
        /// </summary>
        public override double InnerProduct(int index1, int step1, 
            IRealData body2, int index2, int step2, int count)
        {
            RealArray arr2 = body2 as RealArray;
            if (arr2 != null)
            {
                return arr2 is DoubleArray ?
                    VectorMetrics.InnerProduct(data, index1, step1,
                    (double[])arr2.Data, index2, step2, count) :
                    VectorMetrics.InnerProduct(data, index1, step1,
                    (float[])arr2.Data, index2, step2, count);
            }
            double sum = 0;
            while (count-- > 0)
            {
                sum += data[index1] * body2[index2];
                index1 += step1;
                index2 += step2;
            }
            return sum;
        }

        public override double InnerProduct(int index1, int step1, 
            IRealData body2, int index2, int step2, RealPointer weight, 
            int count)
        {
            // RealPointer.Null means no weights, and the unweighted overload handles that case.
            // Otherwise each term is data * weight * body2, and in the element loop the weight
            // pointer advances once per element.
            if (weight == RealPointer.Null)
            {
                return InnerProduct(index1, step1, body2, index2, step2, count);
            }
            RealArray arr2 = body2 as RealArray;
            if (arr2 != null)
            {
                return arr2 is DoubleArray ?
                    VectorMetrics.InnerProduct(data, index1, step1,
                    (double[])arr2.Data, index2, step2, weight, count) :
                    VectorMetrics.InnerProduct(data, index1, step1,
                    (float[])arr2.Data, index2, step2, weight, count);
            }
            double sum = 0;
            while (count-- > 0)
            {
                sum += data[index1] * weight.Value * body2[index2];
                index1 += step1;
                index2 += step2;
                weight.Next();
            }
            return sum;
        }

        public override double Norm(int index, int step, int count)
        {
            return VectorMetrics.Norm(data, index, step, count);
        }

        public override double Norm(int index, int step, RealPointer weight, 
            int count)
        {
            return VectorMetrics.Norm(data, index, step, weight, count);
        }

        public override double NormMax(int index, int step, int count)
        {
            return VectorMetrics.NormMax(data, index, step, count);
        }

        public override double NormMax(int index, int step, RealPointer weight, 
            int count)
        {
            return VectorMetrics.NormMax(data, index, step, weight, count);
        }

        public override int IndexOfNormMax(int index, int step, int count)
        {
            return VectorMetrics.IndexOfNormMax(data, index, step, count);
        }

        public override int IndexOfNormMax(int index, int step, 
            RealPointer weight, int count)
        {
            return VectorMetrics.IndexOfNormMax(data, index, step, weight, 
                count);
        }

        public override double NormSum(int index, int step, int count)
        {
            return VectorMetrics.NormSum(data, index, step, count);
        }

        public override double NormSum(int index, int step, RealPointer weight,
            int count)
        {
            return VectorMetrics.NormSum(data, index, step, weight, count);
        }

        /// <summary>
        /// Scales each strided element in place by val and returns the sum of the absolute scaled
        /// values; for example, [1, -2] with val 2 becomes [2, -4] and returns 6.
        /// </summary>
        public override double Normalize(int index, int step, double val, 
            int count)
        {
            double res = 0;
            while (count-- > 0)
            {
                res += Math.Abs(data[index] *= val);
                index += step;
            }
            return res;
        }

        /// <summary>
        /// Applies the plane rotation (x, y) -&gt; (x cos - y sin, x sin + y cos) to two strided
        /// runs, reading both old values before writing either. With cos 0 and sin 1, the pair (1,
        /// 2) becomes (-2, 1).
        /// </summary>
        public override void Rotate(double cos, double sin, int index1, 
            int step1, int index2, int step2, int count)
        {
            while (count-- > 0)
            {
                double d1 = data[index1];
                double d2 = data[index2];
                data[index1] = d1 * cos - d2 * sin;
                data[index2] = d1 * sin + d2 * cos;
                index1 += step1;
                index2 += step2;
            }
        }

        /// <summary>
        /// For each of nColumns columns (elements rowStep apart, columns columnStep apart),
        /// subtracts gamma * (u . column) * u, which applies I - gamma u u^T to the block. When u
        /// is a DoubleArray its double[] is used directly; other bodies go to the base
        /// implementation.
        /// </summary>
        public override void Reflect(RealPointer p, double gamma, 
            int startIndex, int rowStep, int columnStep, int nRows, 
            int nColumns)
        {
            if (!(p.Body is DoubleArray))
            {
                base.Reflect(p, gamma, startIndex, rowStep, columnStep, nRows, 
                    nColumns);
                return;
            }
            double[] u = ((DoubleArray)p.Body).data;
            int uIndex = p.Index;
            int uStep = p.Step;
            while (nColumns-- > 0)
            {
                VectorAlgebra.Add(data, startIndex, rowStep, u, uIndex, uStep,
                    -gamma * VectorMetrics.InnerProduct(data, startIndex, 
                    rowStep, u, uIndex, uStep, nRows), nRows);
                startIndex += columnStep;
            }
        }

        /// <summary>
        /// Begins one step past index. Reads row elements r_k at index + k*rowStep and diagonal
        /// values d_k at index + k*diagStep for k = 1..count, replaces each r_k with d_k * r_k, and
        /// returns the sum of d_k * r_k^2. For example, r_1 = 2 and d_1 = 5 stores 10 and adds 20.
        /// </summary>
        public override double LDLProduct(int index, int diagStep, int rowStep, 
            int count)
        {
            int i = index;
            double res = 0;
            while (count-- > 0)
            {
                i += rowStep;
                index += diagStep;
                double temp = data[i];
                double temp2 = data[index] * temp;
                data[i] = temp2;
                res += temp * temp2;
            }
            return res;
        }

        /// <summary>
        /// Locates t among count ascending breakpoints at data[index..], with count at least 1.
        /// cellIndex is a start hint clamped into range; on return it holds the number of
        /// breakpoints not above t. The return value is t minus the breakpoint just below t, or
        /// minus the first breakpoint when t lies before all of them. For example, data [0, 1, 2,
        /// 3] with hint 1 and t 2.5 gives cellIndex 3 and returns 0.5.
        /// </summary>
        public override double FindCell(double t, ref int cellIndex,
            int index, int count)
        {
            int i = cellIndex;
            if (i < 0)
            {
                i = 0;
            }
            else if (i >= count)
            {
                i = count - 1;
            }
            i += index;
            count += index;
            int b, e;
            if (t < data[i])
            {
                // When t is also below the breakpoint before the hint, the search runs from the
                // start up to i - 1; otherwise the hint's own position is the answer.
                if (i != index && t < data[i - 1])
                {
                    b = index;
                    e = i - 1;
                }
                else
                {
                    b = e = i;
                }
            }
            else
            {
                // The hint's breakpoint is at or below t, so the answer lies after it: directly
                // after when the next breakpoint exceeds t or the end is reached, otherwise
                // searched from two positions on.
                int ib = i + 1;
                i = ib;
                if (ib == count || t < data[i])
                {
                    b = e = i;
                }
                else
                {
                    b = i + 1;
                    e = count;
                }
            }
            // Binary search over [b, e) for the first breakpoint greater than t; b ending at the
            // end position means t is at or above every breakpoint.
            while (b != e)
            {
                i = (b + e) / 2;
                if (t < data[i])
                {
                    e = i;
                }
                else
                {
                    b = i + 1;
                }
            }
            cellIndex = b - index;
            return t - data[b == index ? b : b - 1];
        }

        /// <summary>
        /// Signed difference data[i] - data[j], not an absolute distance.
        /// </summary>
        public override double Distance(int i, int j)
        {
            return data[i] - data[j];
        }
    }
}
