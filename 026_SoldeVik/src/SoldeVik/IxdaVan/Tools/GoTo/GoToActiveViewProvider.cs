/*
 * Wraps a document and returns its focus map as an active view only when that view passes checks.
 * It must be a map with at least one layer, or not a map at all. Its extent must be in a projected
 * or geographic coordinate system. Otherwise View returns null, so callers must test for null.
 */
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Tools.GoTo
{
  public sealed class GoToActiveViewProvider
  {
    public GoToActiveViewProvider(IMxDocument document)
    {
      Document = document;
    }

    public IMxDocument Document { get; private set; }

    public IActiveView View
    {
      get
      {
        if (Document != null)
        {
          IActiveView view = Document.FocusMap as IActiveView;
          if (IsValid(view))
          {
            return view;
          }
        }

        return null;
      }
    }

    private static bool IsValid(IActiveView view)
    {
      if (view != null)
      {
        var map = view as IMap;
        // A view that is not an IMap skips the layer test, while a map with no layers fails it.
        if (map == null || map.LayerCount > 0)
        {
          var extent = view.Extent;
          if (extent != null)
          {
            var spatialReference = extent.SpatialReference;
            // An extent with no spatial reference, or with any other kind of reference, fails
            // here.
            if ((spatialReference is IProjectedCoordinateSystem)
                || (spatialReference is IGeographicCoordinateSystem))
            {
              return true;
            }
          }
        }
      }

      return false;
    }
  }
}
