using System;
using PelneLio.Transformation;

namespace PelneLio.Approximation {
  /// <summary>Approximation tools for a collection of real functions or,
  /// a vector-function, of correspondingly defined number of variables</summary>
  /// <remarks>
  /// They have many common properties, and are so similar
  /// that it is reasonable to serve the collection with only one
  /// approximation engine model. The <see cref="Approximator"/> instance serves
  /// a collection of approximations simultaneously; it can also be regarded as a
  /// tool approximating a vector-function. In any case, the class includes
  /// the methods approximating each function by index or approximating
  /// in batch mode, as a vector-function; they are correspondingly overloaded.
  /// 
  /// All approximators process a set of input values 
  /// <c>x[0], x[1], ..., x[n-1]</c>.
  /// These parameters may be treated as a point <b>x</b> in a space
  /// of the vector-functions domain, or even their excesses <b>p</b>:
  /// the approximator can contain the model to reduce it to the approximated space.
  /// Such data processing may be done by the <see cref="IReduction"/>
  /// instance, which takes an argument representing an initial and produces
  /// a reduced point which is corresponding element of the (finite-dimensional)
  /// approximation space.
  /// </remarks>
  /// <seealso cref="IReduction"/>
  [Serializable]
  public class Approximator : ICloneable, Bravania.Util.IRealFunction, Bravania.Util.IRealSurface {
    ///<summary>The approximator data</summary>
    private IApproximatorInfo info;

    ///<summary>The component transformation of arguments</summary>
    private IReduction reduction;

    /// <summary>Array of doubles, containing the approximation coefficients, etc</summary>
    private double[] data;

    /// <summary>Step of indexing coefficients for different vector of <see cref="data">data</see></summary>
    private int vectorStep;

    /// <summary>Step of indexing components within vectors of coeffients of <see cref="data">data</see></summary>
    private int componentStep;

    /// <summary>Number of functions to approximate simultaneously</summary>
    private int count;

    /// <summary>The least processed component function (semantically, an index of local scalar function
    /// to apply; default value)</summary>
    private int functionIndex;

    /// <summary>Auxiliary temporary object</summary>
    [NonSerialized]
    private ApproximatorWorkspace workspace;

    #region Construction

    /// <summary>Creates an approximator by given information</summary>
    /// <param name="info">The basic information about an approximator model</param>
    public Approximator(IApproximatorInfo info) : this(info, 1) { }

    /// <summary>Creates an approximator with the given information and data</summary>
    /// <param name="info">The basic information about the approximator model</param>
    /// <param name="data">The array of data which defines the approximator</param>
    public Approximator(IApproximatorInfo info, double[] data)
      : this(info, data, 1) { }

    /// <summary>Creates an approximator with given information and required number of functions,
    /// preparing default data</summary>
    /// <param name="info">The information about the approximator model</param>
    /// <param name="count">Number of functions to approximate by this instance</param>
    public Approximator(IApproximatorInfo info, int count)
      : this(info, new double[Math.Max(count, 0) * info.DataSize], count, true) { }
    
    /// <summary>Creates an approximator with given information and required
    /// number of functions, preparing default data; by default, the data
    /// are cached for each approximated vectors by vectors</summary>
    /// <param name="info">The information about the approximator model</param>
    /// <param name="count">Number of functions to approximate by this instance</param>
    /// <param name="byVector">Determines the way to index the data structure;
    /// if byVector = false, coefficients for approximation of the same functions
    /// at different nodes, points, vectors, are indexed in contiguous cells of memory</param>
    public Approximator(IApproximatorInfo info, int count, bool byVector)
      : this(info, new double[Math.Max(count, 0) * info.DataSize], count, byVector) { }

    /// <summary>Creates an approximator with the given information, provided
    /// approximation data and the number of functions to approximate; 
    /// by default (byVector = true), the data are cached in the array for each approximated
    /// vectors by vectors</summary>
    /// <param name="info">The information about the approximator model</param>
    /// <param name="data">The array containing approximation data</param>
    /// <param name="count">Number of functions to approximate by this instance</param>
    public Approximator(IApproximatorInfo info, double[] data, int count)
      : this(info, data, count, true) { }

    /// <summary>Creates an approximator with the given information, provided
    /// approximation data and the number of functions to approximate; if byVector = false,
    /// the data are cached in the array for each approximated functions one-by-one</summary>
    /// <param name="info">The information about the approximator model</param>
    /// <param name="data">The array containing approximation data</param>
    /// <param name="count">Number of functions to approximate by this instance</param>
    /// <param name="byVector">Determines the way to index the data structure;
    /// if byVector = false, coefficients for approximation of the same functions
    /// at different nodes, points, vectors, are indexed in contiguous cells of memory</param>
    public Approximator(IApproximatorInfo info, double[] data, int count, bool byVector)
      : this(info, info.DefaultReduction, data, count, byVector) { }

    /// <summary>Creates an approximator with the standard information about an approximator model,
    /// a reduction, an array of provided coefficients for approximation,
    /// a number of simultaneously approximated functions and specified way
    /// for indexing the coefficients</summary>
    /// <param name="info">Information about an approximator model</param>
    /// <param name="reduction">The model of reduction</param>
    /// <param name="data">The provided array of coefficients</param>
    /// <param name="count">Number of functions to approximate by this instance</param>
    /// <param name="byVector">A flag, if true, then coefficients are indexed for
    /// vectors, and for functions, otherwise</param>
    public Approximator(IApproximatorInfo info, IReduction reduction, double[] data,
    int count, bool byVector) {
      // info is assigned before SetReduction, which compares against info.DefaultReduction.
      this.info = info;
      this.data = data;
      this.count = count;
      SetReduction(reduction);
      int dataSize = info.DataSize;
      // The constructors taking a count clamp it to 0 when sizing the array, so a negative count
      // is reported here and not by the array allocation.
      if(count < 1)
        throw new ArgumentException("Nonpositive number of approximations");
      // data may be longer than required; only the first count * DataSize cells are addressed.
      if(count * dataSize > data.Length)
        throw new ArgumentException("Insufficient length of data array");
      // Layout example with count 3 and DataSize 4. By vector, element (2, 1) sits at 2 * 4 + 1 =
      // 9. By function, it sits at 2 + 1 * 3 = 5.
      vectorStep = byVector ? dataSize : 1;
      componentStep = byVector ? 1 : count;
    }
    #endregion

    /// <summary>Sets the reduction of arguments, checking its reduced dimension</summary>
    /// <param name="reduction">The model of reduction</param>
    private void SetReduction(IReduction reduction) {
      // Only the reduced dimension must match the default, and the initial dimension may differ.
      // The coefficients and the workspace point are both sized in reduced space.
      if(reduction.ReducedDimension != info.DefaultReduction.ReducedDimension)
        throw new ArgumentException("Incorrect reduced dimension");
      this.reduction = reduction;
    }

    /// <summary>The model of transforming initial to reduced arguments</summary>
    /// <remarks>This value can be changed without changing <b>this</b> instance</remarks>
    public IReduction Reduction { get { return reduction; } }

    /// <summary>Initial dimension of problems</summary>
    public int Dimension { get { return reduction.InitialDimension; } }

    /// <summary>Number of elements per signal</summary>
    public int DataSize { get { return info.DataSize; } }

    /// <summary>Number of functions to approximate simultaneously</summary>
    public int Count { get { return count; } }

    /// <summary>The approximator model information</summary>
    public IApproximatorInfo Info { get { return info; } }

    /// <summary>The auxiliary object associated with this instance</summary>
    /// <remarks>Though the workspaces are safely sharable between clones, they are volatile
    /// and can be lost while serialization/deserialization, etc</remarks>
    public ApproximatorWorkspace Workspace {
      get {
        // The workspace is not serialized and is dropped by Flush. It is rebuilt lazily from the
        // current reduction.
        if(workspace == null)
          workspace = info.NewWorkspace(reduction);
        return workspace;
      }
    }

    /// <summary>The array of data defining the approximation </summary>
    /// <remarks>This array is not a clone, so, any modifications of it elements may
    /// change the state of <b>this</b>; however, usually, this array is not modified,
    /// it is initialized by specific constructors</remarks>
    public double[] Data { get { return data; } }

    /// <summary>The <see cref="VectorStep"/> and
    /// <see cref="ComponentStep"/> properties allow to know how
    /// the elements of the <see cref="Data"/> array are logically indexed</summary>
    /// <value>Step of indexing different vectors (may be 1)</value>
    public int VectorStep { get { return vectorStep; } }

    /// <summary>Step of indexing components of vectors inside the <see cref="Data"/> array</summary>
    /// <remarks>If both <see cref="VectorStep"/> and <see cref="ComponentStep"/> are 1, the elements of
    /// <see cref="Data"/> represents the vector components in the natural order</remarks>
    public int ComponentStep { get { return componentStep; } }

    /// <summary>The vectors, represented by the data of this approximator</summary>
    /// <remarks>The returned objects is a new instance, which can be safely discarded
    /// after use</remarks>
    public RealDataVectors Vectors {
      get {
        // Uses the same stepping as Pos: vector i starts at i * vectorStep, and its components
        // follow componentStep apart.
        return new RealDataVectors((RealArray)data, 0, componentStep, vectorStep, info.DataSize, count);
      }
    }

    /// <summary>Returns the <b>i</b>-th vector, represented by the data of this approximator</summary>
    /// <remarks>The returned objects is a new instance, which can be safely discarded
    /// after use</remarks>
    public RealVector Vector(int i) {
      // Vector i starts at Pos(i, 0) and has DataSize components spaced componentStep apart.
      return new RealVector(data, Pos(i, 0), componentStep, info.DataSize);
    }

    /// <summary>Position of <b>i</b>, <b>j</b>-th element of the <see cref="Data"/> array</summary>
    /// <value>The point <b>x(i,j)</b>; the result must be less than the number of elements in the <b>Data</b> array</value>
    public int Pos(int i, int j) { return i * vectorStep + j * componentStep; }

    /// <summary>Releases some internal caches</summary>
    public virtual void Flush() { workspace = null; }

    /// <summary>The least index of the function to approximate</summary>
    /// <remarks>The inherited instance "keeps" the index, it may be used for
    /// consequent calculations. By default, it equals 0 (first function).</remarks>
    public int FunctionIndex {
      get { return functionIndex; }
      set {
        // Valid indexes are 0 through count - 1.
        if(value < 0 || value >= count) throw
          new ArgumentException("Function index is out of range");
        functionIndex = value;
      }
    }

    /// <summary>Creates new instance, copies the data and decouples the <see cref="Workspace"/></summary>
    public virtual object Clone() {
      // MemberwiseClone leaves data, info and reduction referenced by both instances. Flush clears
      // the copied workspace reference, so the clone builds its own.
      Approximator clone = (Approximator)MemberwiseClone();
      clone.Flush();
      return clone;
    }

    /// <summary>Creates a modified reduction by the given decorator,
    /// and creates a clone of <b>this</b> object with the replaced reduction; 
    /// already approximated <see cref="Data"/> are reused</summary>
    /// <param name="decorator">The model of decorating a reduction</param>
    /// <returns>A clone of <b>this</b> approximator with the modified reduction</returns>
    public Approximator Decorate(IDecorateReduction decorator) {
      Approximator clone = (Approximator)Clone();
      // The decorator is applied to the default reduction, not the current one, so decorating an
      // already decorated approximator does not stack. The clone's workspace was flushed, so it is
      // rebuilt with the new reduction on first use.
      clone.SetReduction(decorator.Decorate(info.DefaultReduction));
      return clone;
    }

    /// <summary>Calculates the value of function or results the approximation by an argument</summary>
    /// <param name="x">Argument of the approximator</param>
    /// <returns>The value of the approximator by the argument</returns>
    public double Value(double x) {
      // The order matters: the point is reduced first, then the workspace is prepared for one
      // function, then it is evaluated at FunctionIndex. The workspace is a per-instance buffer,
      // so this sequence must not interleave with another evaluation on the same instance.
      var workspace = Workspace;
      workspace.PreparePoint(x);
      workspace.Prepare(1);
      return Calculate(workspace, functionIndex);
    }

    /// <summary>Results the value of function or computes the approximation by two arguments</summary>
    /// <param name="x">First argument of the approximator</param>
    /// <param name="y">Second argument of the approximator</param>
    /// <returns>Value of the approximator by arguments</returns>
    public double Value(double x, double y) {
      var workspace = Workspace;
      workspace.PreparePoint(x, y);
      workspace.Prepare(1);
      return Calculate(workspace, functionIndex);
    }
    
    /// <summary>Calculates the value of function or results the approximation by its multiply arguments</summary>
    /// <param name="p">An array of arguments</param>
    /// <returns>The value of the approximator calculated by given arguments</returns>
    public double Value(params double[] p) {
      var workspace = Workspace;
      workspace.PreparePoint(p);
      workspace.Prepare(1);
      return Calculate(workspace, functionIndex);
    }

    /// <summary>Calculates the value of function or computes the approximation by its argument</summary>
    /// <param name="p">A pointer to the argument</param>
    /// <returns>The value of the approximator calculated by given argument</returns>
    public double Value(RealPointer p) {
      var workspace = Workspace;
      workspace.PreparePoint(p);
      workspace.Prepare(1);
      return Calculate(workspace, functionIndex);
    }

    /// <summary>Internal helper calculating the value of a sub-function by i-th index of function to approximate</summary>
    /// <param name="workspace">Auxiliary work space, prepared by point, functional, etc</param>
    /// <param name="i">The index of function to approximate</param>
    /// <returns>The value of the approximation which has been prepared to this state by <paramref name="workspace"/></returns>
    private double Calculate(ApproximatorWorkspace workspace, int i) {
      // An empty significant area yields 0 without reading any coefficients.
      if(workspace.Size <= 0) return 0d;
      // Coefficients below StartIndex cannot affect the result, so reading starts at that
      // component of function i.
      return workspace.Calculate(data, Pos(i, workspace.StartIndex), componentStep);
    }

    /// <summary>Evaluates the approximator by given argument to several different approximated functions</summary>
    /// <param name="x">An argument of the approximations</param>
    /// <param name="target">An object to result the values: i-th coordinate will be filled by the i-th
    /// value of the approximations by the given argument</param>
    /// <returns>The pointer referencing values, that is <paramref name="target"/></returns>
    public RealPointer Values(double x, RealPointer target) {
      var workspace = Workspace;
      workspace.PreparePoint(x);
      // Prepared for all count functions, unlike Value, which prepares for one.
      workspace.Prepare(count);
      Calculate(workspace, target);
      return target;
    }

    /// <summary>Evaluates the approximations by an argument to many
    /// simultaneously approximated functions</summary>
    /// <param name="p">A point in the field of arguments of approximator</param>
    /// <param name="target">An object to result the approximat in, i-th point will
    /// be filled by the i-th value of the approximations by the given point</param>
    /// <returns>The instance of the <see cref="RealPointer"/>, referencing target, was given before, so, <b>target</b> object</returns>
    public RealPointer Values(RealPointer p, RealPointer target) {
      var workspace = Workspace;
      workspace.PreparePoint(p);
      workspace.Prepare(count);
      Calculate(workspace, target);
      return target;
    }

    /// <summary>Internal helper calculating all values by the prepared workspace</summary>
    /// <param name="workspace">The ready workspace to start calculation from</param>
    /// <param name="target">The referenced target for calculation in the default order</param>
    private void Calculate(ApproximatorWorkspace workspace, RealPointer target) {
      // Values are written in function order, and target is advanced once per function.
      for(int i = 0; i < count; ++i) {
        target.Value = Calculate(workspace, i);
        target.Next();
      }
    }

    /// <summary>Calculates the approximator under a given functional to the approximated functions</summary>
    /// <remarks>If the given functional is <see cref="RealPointer"/>, an argument in the domain is passed</remarks>
    /// <param name="f">The functional to apply to the local approximations</param>
    /// <returns>The result of the functional itself</returns>
    public double Functional(object f) {
      // A RealPointer is taken as an evaluation point, not a functional.
      if(f is RealPointer) return Value((RealPointer)f);
      var workspace = Workspace;
      // Other functionals go to the workspace. The base workspace throws NotSupportedException for
      // all of them.
      workspace.Prepare(f, 1);
      return Calculate(workspace, functionIndex);
    }

    /// <summary>Calculates the approximator under a given functional to the approximated functions</summary>
    /// <param name="f">The functional to apply to the local approximations</param>
    /// <param name="target">An object the values of calculation</param>
    /// <returns>The filled <paramref name="target"/> object, as a pointer</returns>
    public RealPointer Functionals(object f, RealPointer target) {
      // As in Functional, a RealPointer is evaluated as a point, here for all functions.
      if(f is RealPointer) return Values((RealPointer)f, target);
      var workspace = Workspace;
      workspace.Prepare(f, count);
      Calculate(workspace, target);
      return target;
    }
  }
}
