using PelneLio.Transformation;

namespace PelneLio.Approximation
{
  /// <summary>Provides information about an approximator.</summary>
  public interface IApproximatorInfo
  {
    /// <summary>Default reduction used by approximators of this info.</summary>
    /// <remarks><para>See also <see cref="IApproximationConstructor.Reduction"/>.</para></remarks>
    IReduction DefaultReduction { get; }

    /// <summary>The registered size of data sets.
    /// See also <see cref="IApproximationConstructor.DataSize"/>.</summary>
    int DataSize { get; }

    /// <summary>The registered window size. See also <see cref="IApproximationConstructor.WindowSize"/>.</summary>
    int WindowSize { get; }

    /// <summary>Prepares a workspace data object against a given dataset.</summary>
    /// <param name="reduction">Transformation of a dataset used by a projection
    /// to obtain a real value.</param>
    /// <returns>The requested accessor object.</returns>
    ApproximatorWorkspace NewWorkspace(IReduction reduction);
  }
}
