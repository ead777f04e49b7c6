/*
 * Presents a strided view over any IRealData body in which element i lives at body position index
 * + i * step, and every constructor checks that the first and last positions fall inside the body.
 * Bulk arithmetic, swaps and norms pass the body, origin and step straight on to VectorAlgebra and
 * VectorMetrics. Overloads that take a count first check that each vector involved has at least
 * that many elements, and the others use this vector's full length. Subvectors and pointers share
 * the same body, so writes through them change this vector.
 */
using System;
using Bravania.Util;

namespace PelneLio {
	[Serializable]
	public sealed class RealVector : IRealData, IRealArray {
		/// <summary>
		/// Subvectors and pointers reuse this same body, so they alias its data.
		/// </summary>
		private IRealData body;
		private int length;
		private int index;
		private int step;
		public RealVector(int length)
			: this(new DoubleArray(length)) {
		}
		public RealVector(double[] data)
			: this(new DoubleArray(data)) {
		}
		public RealVector(float[] data)
			: this(new SingleArray(data)) {
		}
		public RealVector(double[] data, int index, int step, int length)
			: this(new DoubleArray(data), index, step, length) {
		}
		public RealVector(float[] data, int index, int step, int length)
			: this(new SingleArray(data), index, step, length) {
		}
		public RealVector(RealArray data, Indexer indexer)
			: this(data.IndexedData(indexer)) {
		}
		public RealVector(RealArray data, Indexer indexer, int index, int step, int length)
			: this(data.IndexedData(indexer), index, step, length) {
		}
		public RealVector(object[] bodies)
			: this(new RealData(bodies)) {
		}
		public RealVector(object[] bodies, int index, int step, int length)
			: this(new RealData(bodies), index, step, length) {
		}

		public RealVector(IRealData body)
			: this(body, 0, 1, body.Length) {
		}
		public RealVector(IRealData body, int index, int step, int length) {
			EnsureCorrectVector(body.Length, index, step, length);
			this.body = body;
			this.index = index;
			this.step = step;
			this.length = length;
		}

		/// <summary>
		/// Returns whatever the body reports; for a SingleArray body this is the double result
		/// before it is rounded to float.
		/// </summary>
		public double Add(int i, double val) {
			return body.Add(Pos(i), val);
		}
		public double Mul(int i, double val) {
			return body.Mul(Pos(i), val);
		}
		public double this[int i] {
			get { return body[Pos(i)]; }
			// Writing requires the body to implement IRealArray, otherwise the cast throws
			// InvalidCastException.
			set { ((IRealArray) body)[Pos(i)] = value; }
		}
		public int Length {
			get { return length; }
		}
		/// <summary>
		/// Wraps a whole array as a unit-step vector, so an array can be passed wherever a
		/// RealVector is expected.
		/// </summary>
		public static implicit operator RealVector(double[] data) {
			return new RealVector(data);
		}
		public static implicit operator RealVector(float[] data) {
			return new RealVector(data);
		}

		public int StartIndex {
			get { return index; }
		}
		public int IncrementStep {
			get { return step; }
		}
		public IRealData Body {
			get { return body; }
		}
		public int Pos(int i) {
			return index + i * step;
		}
		/// <summary>
		/// Turns a step measured in vector elements into a body step; for example, 2 on a vector
		/// with step 3 gives 6.
		/// </summary>
		public int Inc(int step) {
			return step * this.step;
		}
		/// <summary>
		/// Shifts this vector in place and returns it, keeping its step and length and checking the
		/// new origin against the body.
		/// </summary>
		public RealVector MoveOrigin(int index) {
			EnsureCorrectVector(body.Length, index, step, length);
			this.index = index;
			return this;
		}

		/// <summary>
		/// Turns the codes from TestVectorIndices into an ArgumentException message; zero means the
		/// range is valid.
		/// </summary>
		public static void EnsureCorrectVector(int dataLength, int index, int step, int length) {
			int error = TestVectorIndices(dataLength, index, step, length);
			if (error != 0)
				throw new ArgumentException(error < 0 ? "Negative vector length"
					: error == 1 ? "Starting vector index is out of range" : "Last vector index is out of range");
		}
		/// <summary>
		/// Returns -1 for a negative length, 1 for a bad first position and 2 for a bad last one,
		/// and an empty vector passes with any origin. Example: with body length 10, index 9 and
		/// step -3, length 4 ends at 0 and passes, while length 5 ends at -3 and gives 2.
		/// </summary>
		public static int TestVectorIndices(int dataLength, int index, int step, int length) {
			if (length < 0)
				return -1;
			if (length > 0) {
				if (index < 0 || index >= dataLength)
					return 1;
				if ((index += step * (length - 1)) < 0 || index >= dataLength)
					return 2;
			}
			return 0;
		}

		/// <summary>
		/// Throws only when this vector is shorter than length; longer vectors pass, so the count
		/// overloads act on a prefix.
		/// </summary>
		public void EnsureLength(int length) {
			if (this.length < length)
				throw new ArgumentException("Vector length is less than " + length);
		}

		/// <summary>
		/// The pointer starts at this vector's origin and walks over the same body with its step.
		/// </summary>
		public RealPointer Pointer() {
			return new RealPointer(body, index, step);
		}
		public RealPointer Pointer(int index, int step) {
			return Pointer().Reset(index, step);
		}

		/// <summary>
		/// Arguments are in this vector's coordinates and are checked against its length, then
		/// mapped to the body: index 1 and step 2 on a vector with origin 2 and step 3 start at
		/// body position 5 with body step 6.
		/// </summary>
		public RealVector Subvector(int index, int step, int length) {
			EnsureCorrectVector(this.length, index, step, length);
			return new RealVector(body, Pos(index), Inc(step), length);
		}
		public RealVector Subvector(IIndexer indexer) {
			return Subvector(indexer, indexer.Length);
		}
		/// <summary>
		/// Only the first count indexer values are checked against this vector's length.
		/// </summary>
		public RealVector Subvector(IIndexer indexer, int count) {
			for (int i = 0; i < count; i++) {
				int index = indexer[i];
				if (index < 0 || index >= length)
					throw new ArgumentException("Incorrect values of indexer");
			}
			// When the vector starts at 0 with step 1 over a RealArray, vector positions equal
			// body positions, so the array builds the indexed data itself; otherwise the vector
			// itself is wrapped, because the indexer values are vector positions.
			RealArray array = body as RealArray;
			return new RealVector(array == null || index != 0 || step != 1 ? (IRealData) new RealIndexedData(this, indexer) : array.IndexedData(indexer), 0, 1, count);
		}

		public void Assign(double val) {
			VectorAlgebra.Assign(body, index, step, val, length);
		}
		public void Assign(double val, int count) {
			EnsureLength(count);
			VectorAlgebra.Assign(body, index, step, val, count);
		}
		/// <summary>
		/// Copies from the other vector, which must be at least as long as this one.
		/// </summary>
		public void Assign(RealVector vector) {
			vector.EnsureLength(length);
			VectorAlgebra.Assign(body, index, step, vector.body, vector.index, vector.step, length);
		}
		/// <summary>
		/// Checks both vectors against count, so either one may be longer than the other.
		/// </summary>
		public void Assign(RealVector vector, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			VectorAlgebra.Assign(body, index, step, vector.body, vector.index, vector.step, count);
		}
		public void Assign(RealVector vector, double val) {
			vector.EnsureLength(length);
			VectorAlgebra.Assign(body, index, step, vector.body, vector.index, vector.step, val, length);
		}
		public void Assign(RealVector vector, double val, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			VectorAlgebra.Assign(body, index, step, vector.body, vector.index, vector.step, val, count);
		}

		public void Swap(RealVector vector) {
			vector.EnsureLength(length);
			VectorAlgebra.Swap(body, index, step, vector.body, vector.index, vector.step, length);
		}
		public void Swap(RealVector vector, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			VectorAlgebra.Swap(body, index, step, vector.body, vector.index, vector.step, count);
		}
		/// <summary>
		/// Both indices are vector positions and are converted to body positions before the
		/// exchange.
		/// </summary>
		public void Swap(int i, int j) {
			i = Pos(i);
			j = Pos(j);
			double temp = body[i];
			((IRealArray) body)[i] = body[j];
			((IRealArray) body)[j] = temp;
		}
		public void Add(double val) {
			VectorAlgebra.Add(body, index, step, val, length);
		}
		public void Add(double val, int count) {
			EnsureLength(count);
			VectorAlgebra.Add(body, index, step, val, count);
		}
		public void Mul(double val) {
			VectorAlgebra.Mul(body, index, step, val, length);
		}
		public void Mul(double val, int count) {
			EnsureLength(count);
			VectorAlgebra.Mul(body, index, step, val, count);
		}
		public void Add(RealVector vector, double val) {
			vector.EnsureLength(length);
			VectorAlgebra.Add(body, index, step, vector.body, vector.index, vector.step, val, length);
		}
		public void Add(RealVector vector, double val, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			VectorAlgebra.Add(body, index, step, vector.body, vector.index, vector.step, val, count);
		}
		public void Mul(RealVector vector) {
			vector.EnsureLength(length);
			VectorAlgebra.Mul(body, index, step, vector.body, vector.index, vector.step, length);
		}
		public void Mul(RealVector vector, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			VectorAlgebra.Mul(body, index, step, vector.body, vector.index, vector.step, count);
		}
		public double InnerProduct(RealVector vector) {
			vector.EnsureLength(length);
			return VectorMetrics.InnerProduct(body, index, step, vector.body, vector.index, vector.step, length);
		}
		public double InnerProduct(RealVector vector, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			return VectorMetrics.InnerProduct(body, index, step, vector.body, vector.index, vector.step, count);
		}
		public double InnerProduct(RealVector vector, RealPointer weight) {
			vector.EnsureLength(length);
			return VectorMetrics.InnerProduct(body, index, step, vector.body, vector.index, vector.step, weight, length);
		}
		public double InnerProduct(RealVector vector, RealPointer weight, int count) {
			EnsureLength(count);
			vector.EnsureLength(count);
			return VectorMetrics.InnerProduct(body, index, step, vector.body, vector.index, vector.step, weight, count);
		}

		/// <summary>
		/// These norms cover the full length; the count overloads first check that count fits.
		/// </summary>
		public double Norm() {
			return VectorMetrics.Norm(body, index, step, length);
		}
		public double Norm(int count) {
			EnsureLength(count);
			return VectorMetrics.Norm(body, index, step, count);
		}
		public double Norm(RealPointer weight) {
			return VectorMetrics.Norm(body, index, step, weight, length);
		}
		public double Norm(RealPointer weight, int count) {
			EnsureLength(count);
			return VectorMetrics.Norm(body, index, step, weight, count);
		}
		public double NormMax() {
			return VectorMetrics.NormMax(body, index, step, length);
		}
		public double NormMax(int count) {
			EnsureLength(count);
			return VectorMetrics.NormMax(body, index, step, count);
		}
		public double NormMax(RealPointer weight) {
			return VectorMetrics.NormMax(body, index, step, weight, length);
		}
		public double NormMax(RealPointer weight, int count) {
			EnsureLength(count);
			return VectorMetrics.NormMax(body, index, step, weight, count);
		}
		public int IndexOfNormMax() {
			return VectorMetrics.IndexOfNormMax(body, index, step, length);
		}
		public int IndexOfNormMax(int count) {
			EnsureLength(count);
			return VectorMetrics.IndexOfNormMax(body, index, step, count);
		}
		public int IndexOfNormMax(RealPointer weight) {
			return VectorMetrics.IndexOfNormMax(body, index, step, weight, length);
		}
		public int IndexOfNormMax(RealPointer weight, int count) {
			EnsureLength(count);
			return VectorMetrics.IndexOfNormMax(body, index, step, weight, count);
		}
		public double NormSum() {
			return VectorMetrics.NormSum(body, index, step, length);
		}
		public double NormSum(int count) {
			EnsureLength(count);
			return VectorMetrics.NormSum(body, index, step, count);
		}
		public double NormSum(RealPointer weight) {
			return VectorMetrics.NormSum(body, index, step, weight, length);
		}
		public double NormSum(RealPointer weight, int count) {
			EnsureLength(count);
			return VectorMetrics.NormSum(body, index, step, weight, count);
		}
	}
}
