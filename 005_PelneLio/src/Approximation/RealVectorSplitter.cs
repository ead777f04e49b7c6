using System;
using PelneLio.Transformation;

namespace PelneLio.Approximation
{
  /// <summary>Provides splitting of vectors into several vectors
  /// of lesser dimensions.</summary>
  [Serializable]
  public sealed class RealVectorSplitter: ICloneable
  {
    /// <summary>
    /// Each part keeps its own clone of a reduction. All parts write into the one shared "data"
    /// buffer, at the offset held in "pos".
    /// </summary>
    CompoundReduction[] reductions;
    Indexer pos;
    int dimension;
    double[] data;
    RealVector vector;

    /// <summary>Creates a new instance of RealVectorSplitter class.</summary>
    /// <param name="dimension">Dimension of a vector to split.</param>
    /// <param name="classifier">Classifies each component of a source vector.
    /// Length of that indexer must be equal to dimension. Each component must
    /// be between 0 and count-1 or negative, in that last case the component
    /// is simply skipped.</param>
    /// <param name="count">Number of splitting parts. That parts will be sets
    /// of vector components (in ascending order) sharing the same classifying
    /// number.</param>
    public RealVectorSplitter(int dimension, Indexer classifier, int count): this(dimension, count)
    {
      // In this constructor, pos serves first as a per-part counter and then as a per-part write
      // cursor. PrepareData finally overwrites it with the start offset of each part.
      pos = Indexer.NewIndexer(dimension, count);
      int classifierOfComponent;
      int reducedDimension = 0;
      // Count the components of each splitting part in indexer pos
      for (int i = 0; i < dimension; i++)
      {
        classifierOfComponent = classifier[i];
        // A classifier value outside 0..count-1 drops the component, whether it is negative or too
        // large.
        if (classifierOfComponent >= 0 && classifierOfComponent < count)
        {
          // pos[c] is the number of components of part c
          pos[classifierOfComponent]++;
          reducedDimension++;
        }
      }
      for (int i = 0; i < count; i++)
      {
        // A part that no component maps to gets a reduction of reduced dimension zero. The indices
        // are filled in by the second pass below.
        reductions[i] = new CompoundReduction((Indexer)null, dimension, pos[i]);
      }
      // Now prepare indexers of each reduction and clear pos
      pos.Clear();
      for (int i = 0; i < dimension; i++)
      {
        classifierOfComponent = classifier[i];
        if (classifierOfComponent >= 0 && classifierOfComponent < count)
        {
          // Component i is inserted into a suitable reduction
          reductions[classifierOfComponent].Indices[pos[classifierOfComponent]++] = i;
        }
      }
      // Now prepare all working data
      PrepareData(reducedDimension);
    }

    /// <summary>Creates a new instance of RealVectorSplitter class.</summary>
    /// <param name="dimension">Dimension of a vector to split.</param>
    /// <param name="indexers">Parts of splitting.  Number of an indexer in
    /// this array (starting from 0) is the corresponding classifier number.
    /// Thus, number of all splitting parts is the same as indexers.Length.
    /// Each indexer gives the numbers of selected components as
    /// <see cref="CompoundReduction.Indices"/> does.</param>
    public RealVectorSplitter(int dimension, params Indexer[] indexers): this(dimension, indexers.Length)
    {
      int count = indexers.Length;
      int reducedDimension = 0;
      int reductionDimension;
      for (int i = 0; i < count; i++)
      {
        reductionDimension = indexers[i].Length;
        reductions[i] = new CompoundReduction(indexers[i], dimension, reductionDimension);
        reducedDimension += reductionDimension;
      }
      PrepareData(reducedDimension);
    }

    /// <summary>Creates a new instance of RealVectorSplitter class.</summary>
    /// <param name="dimension">Dimension of a vector to split.</param>
    /// <param name="reductions">Parts of splitting in the form of
    /// <see cref="CompoundReduction"/>.</param>
    /// <exception cref="ArgumentException">Incorrect initial dimension of a
    /// reduction.</exception>
    public RealVectorSplitter(int dimension, params CompoundReduction[] reductions): this(dimension, reductions.Length)
    {
      int count = reductions.Length;
      int reducedDimension = 0;
      int reductionDimension;
      for (int i = 0; i < count; i++)
      {
        CompoundReduction red = reductions[i];
        if (red.InitialDimension != dimension)
        {
          throw new ArgumentException("Incorrect initial dimension of a reduction");
        }
        reductionDimension = red.ReducedDimension;
        // Clone each reduction for safety
        this.reductions[i] = (CompoundReduction)red.Clone();
        reducedDimension += reductionDimension;
      }
      PrepareData(reducedDimension);
    }

    /// <summary>
    /// Validates parameters of public constructors and initializes
    /// this.dimension and this.reductions.
    /// </summary>
    private RealVectorSplitter(int dimension, int count)
    {
      if (dimension <= 0)
      {
        throw new ArgumentException("Nonpositive dimension of vectors");
      }
      if (count <= 0)
      {
        throw new ArgumentException("Nonpositive number of splitting parts");
      }
      this.dimension = dimension;
      this.reductions = new CompoundReduction[count];
    }

    /// <summary>Prepares "data" array, "vector" object and "pos" indexer if
    /// it hadn't been prepared by constructor.
    /// </summary>
    private void PrepareData(int length)
    {
      data = new double[length];
      vector = new RealVector(data);
      // Validate pos as default indexer if it wasn't prepared in constructor
      int count = reductions.Length;
      // pos is non-null here only when the classifier constructor has already created it.
      if (pos == null)
      {
        pos = Indexer.NewIndexer(length, count);
      }
      // Prepare indexer pos for getting resulting data from the "data" array.
      length = 0;
      // Example: part dimensions 1 and 2 give offsets 0 and 1, and data has length 3.
      for (int i = 0; i < count; i++)
      {
        pos[i] = length;
        length += reductions[i].ReducedDimension;
      }
    }

    /// <summary>Splits a given vector.</summary>
    /// <param name="vector">Vector to be split. It must have the length equal
    /// to <see cref="InitialDimension"/> (and 1 increment).</param>
    public void Split(RealVector vector)
    {
      // Only this overload checks the length. The pointer overload trusts the caller.
      vector.EnsureLength(dimension);
      Split(vector.Pointer());
    }

    /// <summary>Splits a vector through a given pointer.</summary>
    /// <param name="p">Pointer on a source vector. Dimension of the vector
    /// must not be less than <see cref="InitialDimension"/>.</param>
    public void Split(RealPointer p)
    {
      int count = reductions.Length;
      for (int i = 0; i < count; i++)
      {
        // Every call overwrites the shared buffer, so vectors and pointers from Vector and Pointer
        // always show the latest split.
        reductions[i].ReduceVector(p, data, pos[i]);
      }
    }

    /// <summary>Gets dimension of vectors to be splitted.</summary>
    public int InitialDimension
    {
      get
      {
        return dimension;
      }
    }

    /// <summary>Gets the total number of splitting parts.</summary>
    public int Count
    {
      get
      {
        return reductions.Length;
      }
    }

    /// <summary>Gets the reduction used to get a given splitting part.
    /// </summary>
    /// <param name="i">The number of splitting part in the range between 0
    /// and <see cref="Count"/>-1.</param>
    /// <returns>The reduction used to get the same splitting part by the
    /// <see cref="Split"/> method.</returns>
    public CompoundReduction Reduction(int i)
    {
      return reductions[i];
    }

    /// <summary>Gets dimension of a splitting part with a given number.
    /// </summary>
    /// <param name="i">The number of splitting part in the range between 0
    /// and <see cref="Count"/>-1.</param>
    /// <returns>The dimension of the same splitting part as obtained by the
    /// <see cref="Split"/> method. If <paramref name="i"/> is greater or
    /// equal to <see cref="Count"/>, zero is returned.</returns>
    public int Dimension(int i)
    {
      // Only the upper bound is checked. A negative i still indexes the array directly.
      if (i >= reductions.Length)
      {
        return 0;
      }
      return reductions[i].ReducedDimension;
    }
    
    /// <summary>Gets a pointer to a splitting part with a given number.
    /// </summary>
    /// <param name="i">The number of splitting part in the range between 0
    /// and <see cref="Count"/>. Note that in the last case the pointer is
    /// formed to the end of the split data.</param>
    /// <returns>A pointer to the same splitting part.</returns>
    public RealPointer Pointer(int i)
    {
      // With i equal to Count, the pointer is placed just past the last part, at data.Length.
      return vector.Pointer((i < reductions.Length) ? pos[i] : data.Length, 1);
    }

    /// <summary>Gets a vector corresponding to a splitting part with the
    /// given number.
    /// </summary>
    /// <param name="i">The number of splitting part in the range between 0
    /// and <see cref="Count"/>. Note that in the last case an empty vector
    /// is returned.</param>
    /// <returns>A vector of the same splitting part.</returns>
    public RealVector Vector(int i)
    {
      return vector.Subvector((i < reductions.Length) ? pos[i] : data.Length, 1, Dimension(i));
    }

    /// <summary>Returns a deep copy of this instance.
    /// </summary>
    public object Clone()
    {
      // pos is shared with the original. It is only read after construction.
      RealVectorSplitter clone = (RealVectorSplitter)MemberwiseClone();
      clone.reductions = (CompoundReduction[])reductions.Clone();
      // We need deep copies of the reductions
      for (int i = 0, n = reductions.Length; i < n; i++)
      {
        clone.reductions[i] = (CompoundReduction)reductions[i].Clone();
      }
      // The clone needs its own buffer and view so that its Split does not write into the
      // original's data.
      clone.data = (double[])data.Clone();
      clone.vector = new RealVector(clone.data);
      return clone;
    }
  }
}
