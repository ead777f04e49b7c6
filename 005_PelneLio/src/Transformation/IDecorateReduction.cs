namespace PelneLio.Transformation
{
  /// <summary><para>Provides creation of a decorator reduction. A new
  /// decorator reduction contains a given reduction and
  /// provides its self-tuning.</para></summary>
  public interface IDecorateReduction
  {
    /// <summary>Creates a new decorator reduction containing a given reduction
    /// as the inner one.</summary>
    /// <param name="reduction">The reduction to decorate.</param>
    IReduction Decorate(IReduction reduction);
  }
}
