using System;
using System.Collections;
using Bravania.Matrices;
using Bravania.Matrices.Solvers;
using Bravania.Util;
using Matrices = Bravania.Matrices;

namespace PelneLio.Mining
{
	//***********************************************************
	/// <summary>
	/// Result of least squares fitting
	/// </summary>
	[Serializable]
	public sealed class LeastSquares: System.ICloneable
	{
		///<summary>Null space of the matrix being fit</summary>
		private OrthonormalBase nullSpace;
		///<summary>Computed solutions</summary>
		private RealVectors solutions;
		///<summary>Fitting errors</summary>
		private double[] errors;
		/// <summary>Number of rows in data set</summary>
		private int count;
		//..........................................................

		/// <summary>
		/// Null space of the fit matrix
		/// </summary>
		public OrthonormalBase NullSpace
		{
			get{return nullSpace;}
		}

		/// <summary>
		/// Computed solutions
		/// </summary>
		public RealVectors Solutions
		{
			get{return solutions;}
		}

		/// <summary>
		/// Square roots of fitting errors
		/// </summary>
		public double[] FittingErrors
		{
			get{return errors;}
		}

		/// <summary>
		/// Number of rows in processed data set
		/// </summary>
		public int Count
		{
			get{return count;}
		}

		//------------------------------------------------------
		/// <summary>
		/// This constructor is invoked by LeastSquares.Fitter
		/// </summary>
		private LeastSquares(OrthonormalBase nullSpace, RealVectors solutions, double[] errors, int count)
		{
			this.nullSpace = nullSpace;
			this.solutions = solutions;
			this.errors = errors;
			this.count = count;
		}

		/// <summary>
		/// Clone this object
		/// </summary>
		public object Clone()
		{
			// The arrays and bases are cloned one by one so the copy does not share the errors
			// array or the solution and null-space objects with this result. The count is already
			// copied by MemberwiseClone.
			LeastSquares c = (LeastSquares)MemberwiseClone();
			c.nullSpace = (OrthonormalBase)nullSpace.Clone();
			c.solutions = (RealVectors)solutions.Clone();
			c.errors = (double[])errors.Clone();
			return c;
		}

		//..........................................................
		///<summary>
		///Accumulator of series of least squares to be solved
		///</summary>
		///<remarks>
		///The assumption is that the fit matrix should be the same for all
		///fitting problems of this series, but fits the right-hand sides.
		///
		/// The fitter can be dynamically reconfigured (applied to another
		/// part of data set being fit).
		///
		///This class is targeted at the case of data sets not fit to memory.
		///The user must handle I/O of data to the fitter in advance (with
		///reference to managing the number of needed mapped pages).
		/// <para>
		/// The work of LSF is done as follows:
		/// <list type="number">
		/// <item>
		///		Create an instance of Fitter.
		///</item>
		///<item>
		///		Call ApplyConstraints once, if needed (not mandatory).
		///</item>
		///<item>
		///		Load the first fit row of numbers into the NextRow() collection.
		///</item>
		///<item>
		///		Call ProcessRow()
		///		(processing the next fit row requires its own call of NextRow()).
		///</item>
		///<item>
		///		Call Fit to obtain the result.
		///</item>
		/// </list>
		///</para>
		///<para>
		/// The step 2. is used to apply a set of linear constraints of same
		/// type as the fitted data. In this case the fitter actually fits the
		/// problem
		///		{xA = b; xC = d}
		/// by the problem reduced according to constraints
		///		{XAR = y}
		///instead of initial
		///		{xA = b}
		/// Here C = R<sup>t</sup>S<sup>t</sup>(I,0)<sup>t</sup> is the
		/// factor of QR-decomposition of the matrix of constraint, Q, R, S
		/// being the orthonormal, (upper) triangular and eliminating square
		/// matrices. Given a row xC = d to process fitter computes
		///		Y = dC<sup>+</sup> = d(S<sup>t</sup>)<sup>-1</sup>R<sup>-1</sup>
		///		XAR = b - yD = (b - d(S<sup>t</sup>)<sup>-1</sup>D)R<sup>-1</sup>
		///			= yR, where D  = C<sup>t</sup>A.
		///and reduces this row returning transpose of vector y.
		/// </para>
		///<para>
		/// Step 3. enables to process the next reduced problem. Matrix AR
		/// currently collected in the internal array is updated by the new
		/// row, after which matrix AR is reduced by orthogonal transformation
		/// to the upper-triangle matrix which is kept in the same array.
		///</para>
		///<para>
		/// Note that the number of columns in the collected data set is
		/// always k + l, since matrix A has k columns (as specified in the
		/// constructor), and the constraint matrix C has l columns.
		/// The reduced LSF result X' is to be reduced to initial data set of
		/// k columns by the following formulas:
		/// <code>
		///		X = X'R + dS<sup>-1</sup> - yD.
		///		Obviously CF = d - yD = const, and actual number of rows in the
		///		solution set is k - rank(C)
		/// </code>
		///Class RealTransformer implements Transform() method to get y from
		///x = xC, and the reverse TransformT() method returning xC by yD.
		///So, given C and A, the equivalent set of solutions X to the set of
		///solutions X' by the following formula:
		/// <code>
		///		X.Assign(X')
		///		RealTransformer.TransformT(X);
		///		X.SubAssign(RealTransformer.TransfromT(vB))
		///		X.MulAssign(scale)
		///		NullSpace.Add(X)
		/// </code>
		///</para>
		///<para>
		///	Step 5. returns the LSF result object incorporating solution of the
		///initial (not reduced) problem {xA=b}.
		///</para>
		///<para>
		/// As specified, the LeastSquares object contains null space orthonormal
		/// base for the LSF result of same size as the number of used
		/// constraints.
		///</para>
		///</remarks>
		[Serializable]
		public sealed class Fitter
		{
			private OrthonormalBase nullSpace;

			private double[] errors;

			// LSF data is represented in a single real array of doubles.
			// This enables to ask the array to allocate the needed amount of
			// memory in advance, so the work of the fitter could be made
			// independent of the reallocation failure.

			///<summary>Collected entries of the LSF problem</summary>
			private RealArray entries;
			///<summary>Entries passed at construction, 
			///to be transferred to the array</summary>
			private double[] passedEntries;

			///<summary>Manages the constraints</summary>
			private RealTransformer transformer;
			///<summary>Value D of the constraints (xC = d)</summary>
			private DenseMatrix affinePart;

			///<summary>Array for assigning the next input row</summary>
			private double[] nextRow;

			///<summary>Number of columns <c>k + l</c></summary>
			private int nColumns;
			///<summary>Number of solutions in the LSF set</summary>
			private int nSolutions;

			///<summary>Compute size of the entry array</summary>
			private int size;
			///<summary>Number of applied constraints</summary>
			private int nConstraints;
			///<summary>Number of processed rows in the array</summary>
			private int count;
			///<summary>Index of the next row in entries to be loaded</summary>
			private int row;

			/// <summary>
			/// Row of entries (nextRow array represents the whole of them)
			/// </summary>
			private RealVector rowVector;

			/// <summary>
			/// Associated with transform of the solution right side
			/// </summary>
			private RealVector sideVector;

			///<summary>Accuracy to be used in rotations</summary>
			private double accuracy;
			///<summary>Current range of reduced part</summary>
			private int range;
			///<summary>Flag of initialization</summary>
			private bool started;
			///<summary>Flag of applied constraints</summary>
			private bool hasConstraints;
			///<summary>Flag of completiton</summary>
			private bool finished;

			//..........................................................


			public Fitter(int nColumns, int nSolutions)
				:this(nColumns, nSolutions, null)
			{
			}


			///<param name="nColumns">Number of columns in the data matrix</param>
			///<param name="nSolutions">Number of columns in the RHS matrix</param>
			///<param name="entries">
			/// Memory preallocated (e.g. as a part of another array) to work with fitter.
			///</param>
			public Fitter(int nColumns, int nSolutions, double[] entries)
			{
				this.nColumns = nColumns;
				this.nSolutions = nSolutions;

				if (nColumns < 0)
					throw new ArgumentException
						("Negative number of columns");
				if (nSolutions < 0)
					throw new ArgumentException
						("Negative number of solutions");

				// Accumulates the sum of squared residuals for each solution. Fit turns it into a
				// root mean square over the processed rows.
				errors = new double [nSolutions];
				passedEntries = entries;
			}


			/// <summary>
			/// Accuracy to be used in orthogonal rotations
			/// </summary>
			public double ReductionAccuracy
			{
				get{return accuracy;}
				// Negative accuracies are clamped to zero. Factorize uses the square of this value
				// as an extra dependence tolerance.
				set{accuracy = Math.Max(value, 0.0);}
			}

			/// <summary>
			/// The full number of columns in data matrix (without constraints)
			/// </summary>
			public int NColumns
			{
				get{return nColumns;}
			}

			/// <summary>
			/// The number of solutions obtained by fitter
			/// </summary>
			public int NSolutions
			{
				get{return nSolutions;}
			}

			/// <summary>
			/// The current number of processed rows
			/// </summary>
			public int NRows
			{
				get{return count;}
			}

			/// <summary>
			/// Indicates whether the fit process has been started
			/// </summary>
			public bool Started
			{
				get{return started;}
			}

			/// <summary>
			/// Indicates whether the fit process has been completed
			/// </summary>
			public bool Finished
			{
				get{return finished;}
			}


			//---------------------------------------------------
			/// <summary>
			/// Apply the linear constraints just to forget about them
			/// </summary>
			public void ApplyConstraints(DenseMatrix matrix, double reductionAccuracy)
			{
				RealTransformer transformer = new Matrices.Solvers.ReflectionSolver();
				transformer.ReductionAccuracy = reductionAccuracy;
				PrepareConstraints(matrix, transformer);
			}

			/// <summary>
			/// Apply the given constraints
			/// </summary>
			/// <param name="matrix">
			/// A matrix giving the law of constraints. If null passed, updates
			/// the problem formulation completely
			/// </param>
			/// <param name="transformer">
			/// The transform of the constraints decomposition
			/// </param>			
			public void ApplyConstraints(DenseMatrix matrix, RealTransformer transformer)
			{
				// The transformer is cloned before PrepareConstraints factorizes it, so the
				// caller's instance keeps its own matrix. It must be a RealDirectSolver, or the
				// cast throws.
				PrepareConstraints(matrix,
					(RealTransformer)
					((Matrices.Solvers.RealDirectSolver)transformer).Clone());
			}

			//..........................................................
			/// <summary>
			/// Verify whether the number of columns is correct, and make inference
			/// whether the constraints are given
			/// </summary>
			/// <param name="nRows">Number of rows in the constraint matrix</param>
			/// <param name="nColumns">Number of columns in the constraint matrix</param>
			/// <returns>True if the number of columns is bigger than already known</returns>
			public bool EnsureValidConstraints(int nRows, int nColumns)
			{
				if (nRows < 0 || nColumns < 0)
					throw new ArgumentException
						("Negative size of constraint matrix requested");

				// A constraint matrix with exactly nColumns columns means xC = 0. A wider one must
				// carry nSolutions extra right-hand columns d. For example, with nColumns 4 and
				// nSolutions 2, it needs 4 or 6 columns.
				bool hasConstraints = (nColumns > this.nColumns);
				if (hasConstraints && nColumns != this.nColumns + nSolutions)
					throw new ArgumentException
						("Incorrect number of columns in constraint matrix");
				return hasConstraints;
			}

			/// <summary>
			/// Prepare the constraints decomposition and reduce the problem
			/// </summary>
			private void PrepareConstraints(DenseMatrix matrix,
										RealTransformer transformer)
			{
				// Constraints can only be set before the first row. NextRow, Fit and PartialFit
				// call PrepareFitter on their own and set started.
				if (started)
					throw new InvalidOperationException
						("Cannot apply constraints to already prepared fitter");

				// A null matrix just prepares the fitter with no constraints.
				if (matrix == null)
					PrepareFitter();
				else
				{
					int nRows = matrix.NRows;
					bool hasConstraints =
						EnsureValidConstraints(nRows, matrix.NColumns);

					((Matrices.Solvers.RealDenseSolver)transformer).Matrix =
						(hasConstraints
							? matrix.Submatrix(0, 0, nRows, nColumns)
							: matrix
						).Transpose();
					((Matrices.Solvers.RealDirectSolver)transformer).Factorize();
					// Range is the number of independent constraints found by the factorization.
					// The reduced problem has that many fewer columns.
					nConstraints = transformer.Range;
					this.hasConstraints = (nConstraints != 0);

					// If the constraints have rank zero, they are dropped and the fitter works as
					// unconstrained.
					if (!this.hasConstraints)
						PrepareFitter();
					else
					{
						this.transformer = transformer;
						if (hasConstraints)
						{
							// The right-hand columns d are back-substituted through the factor, so
							// they can later be subtracted from each row's right side.
							affinePart = matrix.Submatrix(0, nColumns,
								nRows, nSolutions);
							foreach(RealVector v in affinePart.Columns)
								transformer.BackSubstitutionT(v, v);

							// Only the first nConstraints rows are kept when some constraint rows
							// turned out dependent.
							if (nConstraints != nRows)
								affinePart = affinePart.Submatrix(0, 0,
									nConstraints, nSolutions);
						}
						// With constraints, the caller fills a full-length row of k data values
						// followed by nSolutions right-hand values. sideVector views that tail.
						nextRow = new double[nColumns + nSolutions];
						rowVector = new RealVector(nextRow);
						sideVector = new RealVector(nextRow, nColumns, 1, nSolutions);

						PrepareFitter();
					}
				}
			}


			private void PrepareFitter()
			{
				// size is the number of columns left after the constraints eliminate nConstraints
				// of them.
				size = nColumns - nConstraints;

				// The storage holds size triangle rows plus one slot for the incoming row, each of
				// size + nSolutions entries. For example, size 3 and nSolutions 2 need 4*5 = 20
				// doubles.
				int needed = (size + 1)*(size + nSolutions);
				if (passedEntries != null)
				{
					if (passedEntries.Length < needed)
						throw new ArgumentException
							("Not enough memory in the array passed while construction the fitter");
					entries = new DoubleArray(passedEntries);
					// The passed array is used once. Any later preparation allocates its own
					// array.
					passedEntries = null;
				}
				else
					entries = new DoubleArray(needed);

				started = true;
			}

			private void EnsureInProgress()
			{
				// The first call lazily prepares an unconstrained fitter. After Fit, every call
				// throws.
				if (!started)
					PrepareFitter();
				else
				if(finished)
					throw new InvalidOperationException
						("Fitting is already completed");
			}
			//..........................................................

			/// <returns>Vector y of constraint-related values of the row</returns>
			public RealVector NextRow()
			{
				EnsureInProgress();
				prepared = false;

				// With constraints, the caller writes into nextRow. ProcessRow transforms it and
				// copies the reduced part into entries.
				if (hasConstraints)
					return rowVector;

				// Without constraints, the returned vector is a view straight into the entries
				// slot of the next row, so the caller's values are stored in place.
				int restCount = size + nSolutions;
				if (rowVector == null)
					rowVector = entries.Vector(row*restCount, 1, restCount);
				else
					rowVector.MoveOrigin(row*restCount);
				return rowVector;
			}

			/// <summary>
			/// Starts as true so that ProcessRow fails unless NextRow was called first.
			/// </summary>
			private bool prepared = true;

			/// <summary>
			/// Reduce input data array by the new input row
			/// </summary>
			public void ProcessRow()
			{
				if (prepared)
					throw new InvalidOperationException(
						"You should call NextRow() before ProcessRow()");

				int restCount = size + nSolutions;

				int n = 0;
				int b = row*restCount;
				if (hasConstraints)
				{
					// Maps the row to reduced coordinates and removes the contribution of the
					// constraint right sides from the row's right-hand values.
					transformer.Transform(rowVector);
					if (affinePart != null)
						affinePart.AddMulT(-1.0, rowVector, sideVector);
					// Copies the row, skipping its first nConstraints entries, into the slot at b.
					entries.Assign(b, 1, nextRow, nConstraints, 1, restCount);
				}

				Rotation rotation = new Rotation();

				// Givens rotations zero the new row's leading entries against the diagonal of the
				// triangle collected so far.
				for(int i = 0; i < row; ++i)
				{
					entries[n] = rotation.Construct(entries[n], entries[b]);
					rotation.Rotate(entries, n + 1, 1, b + 1, 1, restCount - i - 1);
					// n steps to the next diagonal element (stride restCount + 1), and b steps to
					// the next entry of the new row.
					++n; n += restCount; ++b;
				}
				// Until size rows are collected, the new row becomes part of the triangle. After
				// that, what is left in its right-hand part is the residual. For example, with
				// size 2 and nSolutions 1, the third row starts at 6 and entries[8] is squared
				// into errors.
				if (row < size)
					++row;
				else
				{
					for(int i = 0; i < nSolutions;)
					{
						double e = entries[b++];
						errors[i++] += e*e;
					}
				}

				// Counts every processed row, including those that formed the triangle.
				++count;
				prepared = true;
			}


			public LeastSquares PartialFit(int j)
			{
				// Fits solution j alone and keeps it in this fitter.
				return PartialFit((Indexer)new int[] {j}, false);
			}


			/// <summary>
			/// Compute the fitting data from the data collected so far;
			/// and remove malfitted columns from the problem
			/// </summary>
			public LeastSquares PartialFit
				(Indexer ind, bool remove)
			{
				EnsureInProgress();

				bool[] used = new bool[nSolutions];
				int L = ind.Length;
				int count = 0;
				while( L-- > 0)
				{
					int i = ind[L];
					// Repeated indices are counted once. An index outside 0..nSolutions-1 throws
					// on the used array.
					if (!used[i])
					{
						used [i] = true; ++count;
					}
				}

				// The shallow clone shares arrays with this fitter. PrepareEntries gives the clone
				// its own entries, errors and affine part before it is fitted.
				Fitter partialFitter = (Fitter)MemberwiseClone();
				partialFitter.nSolutions = count;
				partialFitter.PrepareEntries
					(entries, errors, affinePart, row, used, true);
				if (remove)
				{
					// Must be reduced before PrepareEntries, which sizes the new rows by
					// this.nSolutions.
					nSolutions -= count;
					PrepareEntries(entries, errors, affinePart,
						size + 1, used, false);

					if (hasConstraints)
					{
						// The constrained input row shrinks along with the number of solutions.
						nextRow = new double[nColumns + nSolutions];
						rowVector = new RealVector(nextRow);
						sideVector = new RealVector(nextRow, nColumns, 1, nSolutions);
					}
				}

				return partialFitter.Fit();
			}


			private void PrepareEntries(RealArray entries, double[] errors,
				DenseMatrix affinePart, int nRows, bool[] tags, bool tagValue)
			{
				// tags.Length is the old number of solutions, so solutionPos is the old row
				// stride. restSize is the new one.
				int nSolutions = tags.Length;
				int solutionPos = size + nSolutions;
				int restSize = size + this.nSolutions;

				RealArray newEntries = entries.NewArray(nRows * restSize);
				int i;
				for(i = 0; i < size; i++)
					newEntries.Assign(i, restSize, entries, i, solutionPos, nRows);

				int j;
				double[] newErrors = new double [this.nSolutions];
				DenseMatrix newAffinePart = (affinePart == null)
					? null
					: new DenseMatrix(nConstraints, this.nSolutions);

				// The solution columns whose tag matches are compacted to the front, keeping their
				// order.
				for(i = j = 0; i < nSolutions; i++)
					if (tags[i] == tagValue)
					{
						newEntries.Assign(size + j, restSize,
							entries, size + i, solutionPos, nRows);
						if (newAffinePart != null)
							newAffinePart.Column(j).Assign(affinePart.Column(i));
						newErrors[j++] = errors[i];
					}

				this.entries = newEntries;
				this.affinePart = newAffinePart;
				this.errors = newErrors;

				// Dropping the view makes NextRow rebuild it over the new entries array.
				if (!hasConstraints)
					rowVector = null;
				// A new NextRow call is required before the next ProcessRow.
				prepared = true;
			}


			/// <summary>
			/// Compute the fitting data from the data collected so far
			/// </summary>
			public LeastSquares Fit()
			{
				bool[] master = Factorize();

				RealVectors solutions = new RealVectors(nColumns, nSolutions);

				if (nSolutions != 0)
				{
					int restSize = size + nSolutions;
					// Views the right-hand columns of the first range rows of the triangle.
					RealDataVectors rhs = new RealDataVectors(entries,
						size, restSize, 1, range, nSolutions);

					IEnumerator r = rhs.GetEnumerator();
					IEnumerator s = solutions.GetEnumerator();
					IEnumerator a = (affinePart == null)
						? null
						: affinePart.Columns.GetEnumerator();

					for(int j = 0; r.MoveNext() && s.MoveNext(); ++j)
					{
						RealVector solution = (RealVector)s.Current;
						// With constraints, the reduced solution fills the positions after the
						// first nConstraints. Those first positions receive the affine part, and
						// TransformT maps the whole vector back to the original k coordinates.
						BackSubstitution((RealVector)r.Current, 
							hasConstraints? solution.Subvector(nConstraints, 1, size)
								: solution, master);
						if (a != null)
						{
							a.MoveNext();
							solution.Assign((RealVector)a.Current, nConstraints);
						}

						if (hasConstraints)
							transformer.TransformT(solution);
						// With no processed rows, the error is reported as zero instead of
						// dividing by zero.
						errors[j] = (count == 0)? 0.0: Math.Sqrt(errors[j]/count);
					}
				}

				if (hasConstraints)
					PrepareNullSpace();

				LeastSquares result = new LeastSquares(
					this.nullSpace, solutions, this.errors, count);

				// Release references in advance to free memory
				finished = true;
				nullSpace = null;
				errors = null;
				entries = null;
				rowVector = null;
				transformer = null;
				affinePart = null;
				nextRow = null;
				sideVector = null;

				return result;
			}


			private bool[] Factorize()
			{
				EnsureInProgress();

				// A column tag == true means that the column participates in the decomposition
				bool[] columnTags = new bool[size];

				nullSpace = new OrthonormalBase(entries.Epsilon, size, size - row);
				if (size == 0)
					return columnTags;

				double epsilon = entries.Epsilon;
				// Both tolerances are squared because they are compared against the squared
				// diagonal entry.
				epsilon *= epsilon;
				double reductionAccuracy = ReductionAccuracy;
				reductionAccuracy *= reductionAccuracy;

				int restSize = size + nSolutions;
				int position = 0;

				range = 0;
				for(int i = 0; i < size; i++, position++)
				{
					// Condition of linear dependence of the column on the preceding ones
					if (	(range == count) || (entries.PreProduct(
								position, -restSize, position, -restSize, range)
						* ((count + range)*epsilon + reductionAccuracy)
						>= entries[position]*entries[position])
					)
						ReduceColumn(i, columnTags);
					else
					{
						// Moves an independent column left to position range, so the triangle
						// stays compact over the independent columns.
						if (i != range)
							entries.Assign(range, restSize, i, restSize, range + 1);

						// position moves one row down here, and one column right in the loop
						// header, to stay on the diagonal.
						position += restSize; ++range; columnTags [i] = true;
					}
				}
				return columnTags;
			}


			/// <summary>
			/// Squeeze i-th column to the current upper triangular matrix
			/// </summary>
			/// <param name="i">Number of a column in the matrix</param>
			/// <param name="columnTags">Column tags repository</param>
			private void ReduceColumn(int i, bool[] columnTags)
			{
				int restSize = size + nSolutions;
				// Solves for column i in terms of the independent columns. With l[i] = -1, the
				// vector l combines the columns to zero and goes into the null-space base.
				RealVector l = nullSpace.NewVector();
				BackSubstitution(entries.Vector(i, restSize, range), l, columnTags);
				l[i] = -1.0;
				nullSpace.Add(l, i + 1);

				Rotation rotation = new Rotation();

				// Rotate the column in the elimination position
				int column = i + 1;
				// Rotations from row range downward restore the triangular form of the remaining
				// columns. They run only while a row below exists among the processed rows.
				int p = range*restSize + column;
				// Do not reassign the data of already known part of the null-space base
				for(i = range; column < size; ++i)
				{
					if (i < count - 1)
					{
						entries[p] = rotation.Construct(entries[p], entries[p+restSize]);
						rotation.Rotate(entries, p+1, 1, p+restSize+1, 1, restSize-column-1);
					}
					++column; ++p; p += restSize;
				}
				// The row left below the triangle now holds only residuals, and their squares are
				// added to errors.
				if (i < count)
				{
					for(column = 0; column < nSolutions;)
					{
						double e = entries[p++];
						errors[column++] += e*e;
					}
				}
			}


			/// <summary>
			/// Do backsubstitution on new columns of the matrix
			/// </summary>
			/// <param name="source">Data to reduce</param>
			/// <param name="target">Destination</param>
			/// <param name="columnTags">Column tags repository</param>
			private void BackSubstitution(RealVector source,
				RealVector target, bool[] columnTags)
			{
				if (range > 0)
				{
					int restSize = size + nSolutions;
					// Starts at the last diagonal element, because the substitution runs backward
					// through the triangle.
					int position = (range - 1)*restSize + range - 1;
					Matrices.Solvers.RealDenseSolver.ForwardSubstitution
						(
						entries, position, -restSize, -1,
						entries.Pointer(position, -restSize - 1),
						source.Pointer(range - 1, -1),
						target.Pointer(range - 1, -1),
						range
						);
				}

				if (nullSpace.Count == 0)
					return;

				// Spreads the range compact values out to size positions, with zeros for dependent
				// columns. Walking from the end keeps each source value unread-over, since its
				// index never exceeds its destination.
				RealPointer src = target.Pointer(range, -1);
				RealPointer dest = target.Pointer(size - 1, -1);
				int i = size;
				while(i-- > 0)
				{
					dest.Value = columnTags[i]? src.Next().Value: 0.0;
					dest.Next();
				}
				nullSpace.Orthogonalize(target);
			}

			//..........................................................

			private void PrepareNullSpace()
			{
				RealVectors b = nullSpace.Vectors;

				// The reduced null vectors have length size. Each one is placed after nConstraints
				// leading positions, mapped back to nColumns coordinates, and orthogonalized again
				// against the vectors already added.
				nullSpace = new OrthonormalBase(
					entries.Epsilon, nColumns, b.Count);

				foreach(RealVector v in b)
				{
					RealVector baseVector = nullSpace.NewVector();
					VectorAlgebra.Assign(baseVector.Body, baseVector.Pos(nConstraints),
						1, v.Body, v.StartIndex, 1, size);
					transformer.TransformT(baseVector);
					nullSpace.Orthogonalize(baseVector);
					nullSpace.Add(baseVector);
				}
			}
		}
	}
}
