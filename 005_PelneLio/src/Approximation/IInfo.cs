namespace PelneLio.Approximation {
  /// <summary>Marks a description of a model; the base of <see cref="IApproximatorInfo"/>.</summary>
  public interface IInfo {
  }
}
