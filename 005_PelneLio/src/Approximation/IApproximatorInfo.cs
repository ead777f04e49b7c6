using PelneLio.Transformation;

namespace PelneLio.Approximation
{
  /// <summary>Provides information about an approximator.</summary>
  public partial interface IApproximatorInfo
  {
    /// <summary>The registered window size. See also <see cref="IApproximationConstructor.WindowSize"/>.</summary>
    int WindowSize { get; }
  }
}
