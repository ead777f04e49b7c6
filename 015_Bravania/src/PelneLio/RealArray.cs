/*
 * Abstract base for real-number storage addressed by start index, step and count, with DoubleArray
 * and SingleArray as the concrete types. The static NewArray and the implicit conversions from
 * double[] and float[] choose the concrete type, and Epsilon lets callers compare precision. The
 * RealPointer overloads unpack Body, Index and Step and forward to the abstract IRealData
 * overloads, so a subclass implements only those. Reflect has a generic body that a subclass may
 * override with a typed path.
 */
using System;

namespace PelneLio
{
    [Serializable]
    public abstract class RealArray: IRealData, IRealArray, ICloneable
    {
    
        /// <summary>
        /// An epsilon at or above float.Epsilon is coarse enough for single precision; anything
        /// smaller, such as Double.Epsilon, gets a DoubleArray.
        /// </summary>
        public static RealArray NewArray(double epsilon, int length)
        {
            return epsilon >= float.Epsilon ? 
                (RealArray) new SingleArray(length) : 
                (RealArray) new DoubleArray(length);
        }

        /// <summary>
        /// Each conversion wraps the given array in a new object; the double[] one stores the array
        /// itself without copying.
        /// </summary>
        public static implicit operator RealArray(double[] data)
        {
            return new DoubleArray(data);
        }

        public static implicit operator RealArray(float[] data)
        {
            return new SingleArray(data);
        }

        /// <summary>
        /// The size of the backing array from Data, not of any strided view over it.
        /// </summary>
        public int Length
        {
            get
            {
                return Data.Length;
            }
        }

        /// <summary>
        /// Zeroes every element of the backing array.
        /// </summary>
        public void Clear()
        {
            Array.Clear(Data, 0, Length);
        }

        public abstract double this[int i] { get; set; }
        public abstract double Add(int i, double val);
        public abstract double Mul(int i, double val);

        /// <summary>
        /// Throws when fewer than length elements are available; longer arrays pass.
        /// </summary>
        public void EnsureLength(int length)
        {
            if (Length < length)
            {
                throw new ArgumentException("Array size is less than " + 
                    length);
            }
        }

        /// <summary>
        /// Uses the smaller of this array's Epsilon and the requested one, so a DoubleArray always
        /// copies into a DoubleArray. It then copies the first min(Length, length) elements; for
        /// example, length 10 from a 4-element array copies 4.
        /// </summary>
        public RealArray Copy(double epsilon, int length)
        {
            RealArray copy = NewArray(Math.Min(Epsilon, epsilon), length);
            Array.Copy(Data, 0, copy.Data, 0, Math.Min(Length, length));
            return copy;
        }

        public abstract object Clone();

        public abstract System.Array Data { get; }

        public abstract void Resize(int length);

        public abstract RealArray NewArray(int length);

        public abstract double Epsilon { get; }

        public RealVector Vector()
        {
            return new RealVector(this);
        }

        public RealVector Vector(int index, int step, int length)
        {
            return new RealVector(this, index, step, length);
        }

        public RealPointer Pointer()
        {
            return new RealPointer(this);
        }

        /// <summary>
        /// Returns a pointer already positioned at index with the given step.
        /// </summary>
        public RealPointer Pointer(int index, int step)
        {
            return Pointer().Reset(index, step);
        }

        public abstract IRealData IndexedData(IIndexer indexer);

        /// <summary>
        /// This and the following pointer overloads read p2's Body, Index and Step and call the
        /// matching IRealData overload.
        /// </summary>
        public void Assign(int index1, int step1, RealPointer p2, int count)
        {
            Assign(index1, step1, p2.Body, p2.Index, p2.Step, count);
        }

        public void Assign(int index1, int step1, RealPointer p2, double val, 
            int count)
        {
            Assign(index1, step1, p2.Body, p2.Index, p2.Step, val, count);
        }

        public void Swap(int index1, int step1, RealPointer p2, int count)
        {
            Swap(index1, step1, p2.Body, p2.Index, p2.Step, count);
        }

        public void Add(int index1, int step1, RealPointer p2, double val, 
            int count)
        {
            Add(index1, step1, p2.Body, p2.Index, p2.Step, val, count);
        }

        public void Mul(int index1, int step1, RealPointer p2, int count)
        {
            Mul(index1, step1, p2.Body, p2.Index, p2.Step, count);
        }

        public double InnerProduct(int index1, int step1, RealPointer p2,
            int count)
        {
            return InnerProduct(index1, step1, p2.Body, p2.Index, p2.Step,
                count);
        }

        public double InnerProduct(int index1, int step1, RealPointer p2,
            RealPointer weight, int count)
        {
            return InnerProduct(index1, step1, p2.Body, p2.Index, p2.Step,
                weight, count);
        }

        /// <summary>
        /// Inner product that skips the first element of each run, since both start one step in;
        /// index1 = 0, step1 = 1 and count 3 uses positions 1 to 3.
        /// </summary>
        public double PreProduct(int index1, int step1, int index2, int step2,
            int count)
        {
            return InnerProduct(index1 + step1, step1, index2 + step2, step2, 
                count);
        }

        /// <summary>
        /// Moves p2 one step with Next before reading its Index, matching the step added to index1.
        /// </summary>
        public double PreProduct(int index1, int step1, RealPointer p2,
            int count)
        {
            index1 += step1;
            p2.Next();
            return InnerProduct(index1, step1, p2.Body, p2.Index, p2.Step, 
                count);
        }

        /// <summary>
        /// SquaredDistance and Difference take no steps and read this array and the double[]
        /// contiguously.
        /// </summary>
        public abstract double SquaredDistance(int thisPos, double[] vector,
            int pos, int count);

        public abstract void Difference(int thisPos, double[] vector, int pos, 
            double[] result, int resultPos, int count);

        public abstract void Assign(int index, int step, double val, int count);
        public abstract void Assign(int index1, int step1, int index2,
            int step2, int count);
        public abstract void Assign(int index1, int step1, double[] vector2,
            int index2, int step2, int count);
        public abstract void Assign(int index1, int step1, float[] vector2,
            int index2, int step2, int count);
        public abstract void Assign(int index1, int step1, IRealData body2,
            int index2, int step2, int count);
        public abstract void Assign(int index1, int step1, int index2, 
            int step2, double val, int count);
        public abstract void Assign(int index1, int step1, IRealData body2, 
            int index2, int step2, double val, int count);
        public abstract void Swap(int index1, int step1, int index2, int step2,
            int count);
        public abstract void Swap(int index1, int step1, IRealData body2, 
            int index2, int step2, int count);
        public abstract void Add(int index, int step, double val, int count);
        public abstract void Add(int index1, int step1, int index2, int step2,
            double val, int count);
        public abstract void Add(int index1, int step1, IRealData body2,
            int index2, int step2, double val, int count);
        public abstract void Mul(int index, int step, double val, int count);
        public abstract void Mul(int index1, int step1, int index2, int step2,
            int count);
        public abstract void Mul(int index1, int step1, IRealData body2,
            int index2, int step2, int count);
        public abstract double InnerProduct(int index1, int step1, int index2,
            int step2, int count);
        public abstract double InnerProduct(int index1, int step1, int index2, 
            int step2, RealPointer weight, int count);
        public abstract double InnerProduct(int index1, int step1, 
            IRealData body2, int index2, int step2, int count);
        public abstract double InnerProduct(int index1, int step1, 
            IRealData body2, int index2, int step2, RealPointer weight, 
            int count);
        public abstract double Norm(int index, int step, int count);
        public abstract double Norm(int index, int step, RealPointer weight, 
            int count);
        public abstract double NormMax(int index, int step, int count);
        public abstract double NormMax(int index, int step, RealPointer weight, 
            int count);
        public abstract int IndexOfNormMax(int index, int step, int count);
        public abstract int IndexOfNormMax(int index, int step, 
            RealPointer weight, int count);
        public abstract double NormSum(int index, int step, int count);
        public abstract double NormSum(int index, int step, RealPointer weight,
            int count);
        public abstract double Normalize(int index, int step, double val, 
            int count);
        public abstract void Rotate(double cos, double sin, int index1, 
            int step1, int index2, int step2, int count);

        /// <summary>
        /// Generic form of the block reflection: for each column it subtracts gamma times the
        /// column's inner product with u, times u. It uses only the virtual Add and InnerProduct,
        /// so any IRealData u works.
        /// </summary>
        public virtual void Reflect(RealPointer p, double gamma,
            int startIndex, int rowStep, int columnStep, int nRows, 
            int nColumns)
        {
            IRealData u = p.Body;
            int uIndex = p.Index;
            int uStep = p.Step;
            while (nColumns-- > 0)
            {
                Add(startIndex, rowStep, u, uIndex, uStep,
                    -gamma * InnerProduct(startIndex, rowStep, u, uIndex,
                    uStep, nRows), nRows);
                startIndex += columnStep;
            }
        }

        public abstract double LDLProduct(int index, int diagStep, int rowStep,
            int count);
        public abstract double FindCell(double t, ref int cellIndex, int index,
            int count);
        public abstract double Distance(int i, int j);
    }
}
