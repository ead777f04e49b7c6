using SoldeVik.Utils;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Tools;

namespace IxdaVan
{
  /// <summary>
  ///  Creates feature dispersers configured from the interactive options.
  /// </summary>
  internal static class DisperseFactory
  {
    /// <summary>
    /// Creates a disperser for the given method and pattern, using the current tolerance and radius settings.
    /// </summary>
    public static FeatureDisperser Create(Configurator.Configs.DisperseMethod method, Configurator.Configs.DispersePattern pattern)
    {
      var options = XtSingleton<XtInteractiveOptions>.Instance.DispersePoints;
      var tolerance = options.Tolerance;
      var radius = options.Radius;
      return new FeatureDisperser(method, pattern, tolerance.Value, tolerance.Units, radius.Value, radius.Units);
    }
  }
}
