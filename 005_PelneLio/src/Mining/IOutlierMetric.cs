namespace PelneLio.Mining
{
  /// <summary>Provides information about uneven "viscosity" of space under
  /// study.</summary>
  /// <remarks><para>Having implemented that interface it is possible to
  /// consider space under study as if it were a free space, but
  /// having provided a numerical mapping for distances to account
  /// non-uniformity of it.</para>
  /// <para>Purposes and usage of such approach are described in details
  /// in the manual for <see cref="PelneLio.Mining.Feature.Outlier"/> data
  /// mining feature.</para></remarks>
  public interface IOutlierMetric
  {
    /// <summary>Calculate weight of a given distance according to the local
    /// weight function.</summary>
    /// <param name="distance">Distance to be weighted.</param>
    /// <returns>Calculated weight that is non-negative and non-greater than
    /// <paramref name="distance"/>.</returns>
    double Weight(double distance);
  }
}
