namespace PelneLio.Mining
{
   /// <summary>An outlier metric that treats the space as stationary within a
   /// near distance: a neighbour nearer than that distance weighs fully, one
   /// farther off not at all.</summary>
   public sealed class NeardistanceStationMetric: IOutlierMetric
   {
      private readonly double nearDistance;

      public NeardistanceStationMetric(double nearDistance)
      {
         this.nearDistance = nearDistance;
      }

      public double Weight(double distance)
      {
         return distance < nearDistance? 1: 0;
      }
   }
}
