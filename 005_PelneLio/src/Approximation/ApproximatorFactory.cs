using System;
using PelneLio.Transformation;
namespace PelneLio.Approximation {
	/// <summary>
	/// <c>ApproximatorFactory</c> is an auxiliary class for evaluation multiple approximators on the same source vectors.
	/// </summary>
	/// <remarks>
	/// Multiple calculation of an approximator instance in case of different approximation coefficients setup is the most resource consuming algorithm, because the value of expansion terms must be calculated each time with new parameters. Setting up common calculated expansion terms makes the evaluation much more efficient and this is the main goal of <c>ApproximatorFactory</c>.
	/// </remarks>
	[Serializable]
	public abstract class ApproximatorFactory {

		/// <value>Information about the approximation technique supported by the factory instance.</value>
		public abstract IApproximatorInfo Info {
			get;
		}

		/// <value>The number of real numbers needed to specify an argument of calculations.</value>
		public abstract int SourceSize {
			get;
		}
		/// <value>The number of real numbers in target vectors the factory produces.</value>
		public int TargetSize {
			get {
				// Each target vector holds one value per expansion term, so its size is the
				// DataSize of Info.
				return Info.DataSize;
			}
		}

		/// <value><c>true</c> if the factory is ready for calculations.</value>
		public abstract bool Prepared {
			get;
		}
		/// <summary>
		/// Ensures the factory is ready for calculations.
		/// </summary>
		/// <remarks>
		/// If the factory is not prepared, then <c>InvalidOperationException</c> exception is thrown.
		/// </remarks>
		public void EnsurePrepared() {
			// The calculating overloads call this first, so an unprepared factory throws before
			// any approximator is allocated.
			if (!Prepared)
				throw new InvalidOperationException("The factory does not prepared for calculations");
		}

		/// <summary>
		/// Frees any resources used for calculations.
		/// </summary>
		/// <remarks>
		/// The method is useful for garbage collection after ending a sequence of evaluations.
		/// </remarks>
		public virtual void Flush() {
		}
		/// <summary>
		/// Creates a new instance of <c>Approximator</c> with the specified number of vectors.
		/// </summary>
		/// <param name="count">The number of vectors in the approximator.</param>
		/// <returns>A new instance of <c>Approximator</c> created by the factory.</returns>
		public virtual Approximator NewApproximator(int count) {
			// The base version only allocates; the overloads below fill the vectors through
			// Calculate.
			return new Approximator(Info, count);
		}
		/// <summary>
		/// Creates a new instance of <c>Approximator</c> with a single vector and initializes it by an argument vector.
		/// </summary>
		/// <param name="source">The argument vector.</param>
		/// <returns>A new instance of <c>Approximator</c> created by the factory.</returns>
		/// <remarks>
		/// Calculations are made with the specified argument <paramref name="source"></paramref> and the resulting data are stored in the only vector of the approximator.
		/// </remarks>
		public Approximator NewApproximator(RealVector source) {
			EnsurePrepared();
			var approximator = NewApproximator(1);
			// The only vector of the new approximator receives the results.
			Calculate(source, approximator.Vector(0));
			return approximator;
		}
		/// <summary>
		/// Creates a new instance of <c>Approximator</c> and initializes it by argument vectors.
		/// </summary>
		/// <param name="vectors">The vector container containing source vectors.</param>
		/// <returns>A new instance of <c>Approximator</c> created by the factory.</returns>
		/// <remarks>
		/// The number of approximator vectors is equal to the number of source vectors.
		/// Calculations are made with argument vectors in <c>vectors</c> and results are stored in the corresponding vectors of approximator.
		/// </remarks>
		public Approximator NewApproximator(RealVectorCollection vectors) {
			EnsurePrepared();
			var approximator = NewApproximator(vectors.Count);
			var a = vectors.GetEnumerator();
			var b = approximator.Vectors.GetEnumerator();
			// The loop stops at the shorter sequence, and && keeps b from advancing once a is
			// exhausted.
			while (a.MoveNext() && b.MoveNext())
				Calculate((RealVector)a.Current, (RealVector)b.Current);
			return approximator;
		}
		/// <summary>
		/// Performs calculations corresponding to specified arguments and stores them in the given vector.
		/// </summary>
		/// <param name="source">The argument vector.</param>
		/// <param name="target">The vector to store the results.</param>
		public abstract void Calculate(RealVector source, RealVector target);
	}
}
