/*
 * Implements RealArray over a float array: reads widen to double, every stored value is rounded
 * back to float, Add and Mul return their double result, and the local loops accumulate in double.
 * Strided bulk operations hand the float array to VectorAlgebra and VectorMetrics. Mixed
 * operations pick a float or double array path by the other operand's type and otherwise fall back
 * to element access through IRealData. It also carries routines for rotations, column reflections,
 * an LDL step and a search for a cell in sorted values.
 */
using System;

namespace PelneLio {
	[Serializable]
	public sealed class SingleArray : RealArray {
		private float[] data;
		public SingleArray(int length) {
			data = new float[length];
		}
		public SingleArray(float[] data) {
			this.data = data;
		}

		public override double this[int i] {
			get { return data[i]; }
			set { data[i] = (float) value; }
		}
		/// <summary>
		/// Returns the sum in double before it is rounded for storage, so adding 1e-10 to 1 returns
		/// 1.0000000001 while the array keeps 1.
		/// </summary>
		public override double Add(int i, double val) {
			val += data[i];
			data[i] = (float) val;
			return val;
		}
		public override double Mul(int i, double val) {
			val *= data[i];
			data[i] = (float) val;
			return val;
		}

		/// <summary>
		/// The clone owns its own float array, so changes to it do not reach this one.
		/// </summary>
		public override object Clone() {
			return new SingleArray((float[]) data.Clone());
		}
		public override Array Data {
			get { return data; }
		}
		/// <summary>
		/// A shorter length drops the tail and a longer one pads with zeros; an equal length keeps
		/// the same array.
		/// </summary>
		public override void Resize(int length) {
			if (length == data.Length)
				return;
			float[] newData = new float[length];
			Array.Copy(data, newData, Math.Min(data.Length, length));
			data = newData;
		}
		public override RealArray NewArray(int length) {
			return new SingleArray(length);
		}
		/// <summary>
		/// Single.Epsilon is the smallest positive float, about 1.4e-45.
		/// </summary>
		public override double Epsilon {
			get { return Single.Epsilon; }
		}
		public override IRealData IndexedData(IIndexer indexer) {
			return new SingleIndexedData(data, indexer);
		}

		/// <summary>
		/// Both runs use unit steps, and the result is the sum of squared differences in double.
		/// </summary>
		public override double SquaredDistance(int thisPos, double[] vector, int pos, int count) {
			double distance = 0.0;
			while (count-- > 0) {
				double temp = vector[pos++] - data[thisPos++];
				distance += temp * temp;
			}
			return distance;
		}
		/// <summary>
		/// Each result entry is the vector entry minus this array's entry.
		/// </summary>
		public override void Difference(int thisPos, double[] vector, int pos, double[] result, int resultPos, int count) {
			while (count-- > 0)
				result[resultPos++] = vector[pos++] - data[thisPos++];
		}

		public override void Assign(int index, int step, double val, int count) {
			VectorAlgebra.Assign(data, index, step, val, count);
		}
		public override void Assign(int index1, int step1, int index2, int step2, int count) {
			VectorAlgebra.Assign(data, index1, step1, data, index2, step2, count);
		}
		public override void Assign(int index1, int step1, double[] vector2, int index2, int step2, int count) {
			VectorAlgebra.Assign(data, index1, step1, vector2, index2, step2, count);
		}
		public override void Assign(int index1, int step1, float[] vector2, int index2, int step2, int count) {
			VectorAlgebra.Assign(data, index1, step1, vector2, index2, step2, count);
		}
		public override void Assign(int index1, int step1, IRealData body2, int index2, int step2, int count) {
			VectorAlgebra.Assign(data, index1, step1, body2, index2, step2, count);
		}
		public override void Assign(int index1, int step1, int index2, int step2, double val, int count) {
			VectorAlgebra.Assign(data, index1, step1, data, index2, step2, val, count);
		}
		public override void Assign(int index1, int step1, IRealData body2, int index2, int step2, double val, int count) {
			VectorAlgebra.Assign(data, index1, step1, body2, index2, step2, val, count);
		}

		public override void Swap(int index1, int step1, int index2, int step2, int count) {
			VectorAlgebra.Swap(data, index1, step1, data, index2, step2, count);
		}
		public override void Swap(int index1, int step1, IRealData body2, int index2, int step2, int count) {
			// A body that is not an array is swapped element by element; any other RealArray must
			// be a SingleArray or expose a double array as Data, or the cast throws.
			RealArray data2 = body2 as RealArray;
			if (data2 == null) {
				while (count-- > 0) {
					float temp = data[index1];
					data[index1] = (float) body2[index2];
					((IRealArray) body2)[index2] = temp;
					index1 += step1;
					index2 += step2;
				}
			}
			else if (data2 is SingleArray)
				VectorAlgebra.Swap(data, index1, step1, (float[]) data2.Data, index2, step2, count);
			else
				VectorAlgebra.Swap((double[]) data2.Data, index2, step2, data, index1, step1, count);
		}

		public override void Add(int index, int step, double val, int count) {
			VectorAlgebra.Add(data, index, step, val, count);
		}
		public override void Add(int index1, int step1, int index2, int step2, double val, int count) {
			VectorAlgebra.Add(data, index1, step1, data, index2, step2, val, count);
		}
		public override void Add(int index1, int step1, IRealData body2, int index2, int step2, double val, int count) {
			VectorAlgebra.Add(data, index1, step1, body2, index2, step2, val, count);
		}
		public override void Mul(int index, int step, double val, int count) {
			VectorAlgebra.Mul(data, index, step, val, count);
		}
		public override void Mul(int index1, int step1, int index2, int step2, int count) {
			VectorAlgebra.Mul(data, index1, step1, data, index2, step2, count);
		}
		public override void Mul(int index1, int step1, IRealData body2, int index2, int step2, int count) {
			VectorAlgebra.Mul(data, index1, step1, body2, index2, step2, count);
		}
		public override double InnerProduct(int index1, int step1, int index2, int step2, int count) {
			return VectorMetrics.InnerProduct(data, index1, step1, data, index2, step2, count);
		}
		public override double InnerProduct(int index1, int step1, int index2, int step2, RealPointer weight, int count) {
			return VectorMetrics.InnerProduct(data, index1, step1, data, index2, step2, weight, count);
		}
		public override double InnerProduct(int index1, int step1, IRealData body2, int index2, int step2, int count) {
			// In the mixed call the double array goes first; the product is symmetric, so the
			// order does not change the result.
			RealArray data2 = body2 as RealArray;
			if (data2 != null)
				return data2 is SingleArray ? VectorMetrics.InnerProduct(data, index1, step1, (float[]) data2.Data, index2, step2, count) : VectorMetrics.InnerProduct((double[]) data2.Data, index2, step2, data, index1, step1, count);
			double product = 0.0;
			while (count-- > 0) {
				product += data[index1] * body2[index2];
				index1 += step1;
				index2 += step2;
			}
			return product;
		}
		public override double InnerProduct(int index1, int step1, IRealData body2, int index2, int step2, RealPointer weight, int count) {
			// A null weight pointer falls back to the plain inner product.
			if (weight == RealPointer.Null)
				return InnerProduct(index1, step1, body2, index2, step2, count);
			RealArray data2 = body2 as RealArray;
			if (data2 != null)
				return data2 is SingleArray ? VectorMetrics.InnerProduct(data, index1, step1, (float[]) data2.Data, index2, step2, weight, count) : VectorMetrics.InnerProduct((double[]) data2.Data, index2, step2, data, index1, step1, weight, count);
			double product = 0.0;
			while (count-- > 0) {
				// The weight pointer is advanced once per pair, in step with both operands.
				product += data[index1] * weight.Value * body2[index2];
				index1 += step1;
				index2 += step2;
				weight.Next();
			}
			return product;
		}
		public override double Norm(int index, int step, int count) {
			return VectorMetrics.Norm(data, index, step, count);
		}
		public override double Norm(int index, int step, RealPointer weight, int count) {
			return VectorMetrics.Norm(data, index, step, weight, count);
		}
		public override double NormMax(int index, int step, int count) {
			return VectorMetrics.NormMax(data, index, step, count);
		}
		public override double NormMax(int index, int step, RealPointer weight, int count) {
			return VectorMetrics.NormMax(data, index, step, weight, count);
		}
		public override int IndexOfNormMax(int index, int step, int count) {
			return VectorMetrics.IndexOfNormMax(data, index, step, count);
		}
		public override int IndexOfNormMax(int index, int step, RealPointer weight, int count) {
			return VectorMetrics.IndexOfNormMax(data, index, step, weight, count);
		}
		public override double NormSum(int index, int step, int count) {
			return VectorMetrics.NormSum(data, index, step, count);
		}
		public override double NormSum(int index, int step, RealPointer weight, int count) {
			return VectorMetrics.NormSum(data, index, step, weight, count);
		}
		/// <summary>
		/// Scales count strided entries by val and returns the sum of the absolute scaled values
		/// after rounding to float; for example, entries 1 and -2 scaled by 0.5 give 1.5.
		/// </summary>
		public override double Normalize(int index, int step, double val, int count) {
			double factor = 0.0;
			while (count-- > 0) {
				factor += Math.Abs(data[index] = (float) (data[index] * val));
				index += step;
			}
			return factor;
		}

		public override void Rotate(double cos, double sin, int index1, int step1, int index2, int step2, int count) {
			while (count-- > 0) {
				// Both inputs are read before either is written, so the second output still uses
				// the original x.
				float x = data[index1];
				float y = data[index2];
				data[index1] = (float) (x * cos - y * sin);
				data[index2] = (float) (x * sin + y * cos);
				index1 += step1;
				index2 += step2;
			}
		}

		/// <summary>
		/// Each of nColumns columns c, starting at startIndex and spaced columnStep apart, becomes
		/// c - gamma * (v . c) * v, where v is the nRows entries read through p; a pointer over
		/// another kind of array goes to the base implementation.
		/// </summary>
		public override void Reflect(RealPointer p, double gamma, int startIndex, int rowStep, int columnStep, int nRows, int nColumns) {
			SingleArray array = p.Body as SingleArray;
			if (array == null)
				base.Reflect(p, gamma, startIndex, rowStep, columnStep, nRows, nColumns);
			else {
				float[] data2 = array.data;
				int index2 = p.Index;
				int step2 = p.Step;
				while (nColumns-- > 0) {
					VectorAlgebra.Add(data, startIndex, rowStep, data2, index2, step2, -gamma * VectorMetrics.InnerProduct(data, startIndex, rowStep, data2, index2, step2, nRows), nRows);
					startIndex += columnStep;
				}
			}
		}

		/// <summary>
		/// Walks the diagonal and a row together, starting one step past index, replacing each row
		/// entry l by d*l and summing l*d*l; l values 2 and 3 with d values 4 and 5 store 8 and 15
		/// and return 61.
		/// </summary>
		public override double LDLProduct(int index, int diagStep, int rowStep, int count) {
			int index2 = index;
			double sum = 0.0;
			while (count-- > 0) {
				index2 += rowStep;
				index += diagStep;
				double temp = data[index2];
				double product = data[index] * temp;
				data[index2] = (float) product;
				sum += temp * product;
			}
			return sum;
		}

		/// <summary>
		/// Expects data[index..index+count) to be sorted ascending and finds k with data[k-1] &lt;=
		/// t &lt; data[k], using cellIndex as a starting guess and returning k through it, from 0
		/// up to count.
		/// </summary>
		public override double FindCell(double t, ref int cellIndex, int index, int count) {
			// The guess is clamped into the range, so a stale or negative value still works.
			int currentIndex = cellIndex;
			if (currentIndex < 0)
				currentIndex = 0;
			else if (currentIndex >= count)
				currentIndex = count - 1;
			currentIndex += index;
			count += index;
			int leftIndex;
			int rightIndex;
			// Checks the guessed cell and its neighbour first, so a guess that is right or one
			// cell low needs no binary search.
			if (t < data[currentIndex]) {
				if (currentIndex == index || t >= data[currentIndex - 1])
					leftIndex = rightIndex = currentIndex;
				else {
					leftIndex = index;
					rightIndex = currentIndex - 1;
				}
			}
			else if (++currentIndex == count || t < data[currentIndex]) {
				leftIndex = rightIndex = currentIndex;
			}
			else {
				leftIndex = currentIndex + 1;
				rightIndex = count;
			}
			// Binary search for the first entry greater than t between leftIndex and rightIndex,
			// where rightIndex may be the end of the range.
			while (leftIndex != rightIndex) {
				currentIndex = (leftIndex + rightIndex) / 2;
				if (t < data[currentIndex])
					rightIndex = currentIndex;
				else
					leftIndex = currentIndex + 1;
			}
			cellIndex = leftIndex - index;
			// Returns t minus the cell's left edge, or minus the first entry when t lies below it;
			// for example, data 0, 1, 2, 3 with guess 1 and t 2.5 gives cellIndex 3 and returns
			// 0.5.
			return t - data[leftIndex == index ? leftIndex : leftIndex - 1];
		}

		/// <summary>
		/// The result is a signed difference, not an absolute distance.
		/// </summary>
		public override double Distance(int i, int j) {
			return data[i] - data[j];
		}
	}
}
