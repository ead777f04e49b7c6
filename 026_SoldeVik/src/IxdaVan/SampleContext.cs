/*
 * Holds a mutable bundle of an envelope, a ContourSortMode state, a point and a validity flag,
 * with each property reading and writing its backing field directly and no checks.
 */
using ESRI.ArcGIS.Geometry;

using SoldeVik.Common.Converters;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik;

namespace IxdaVan
{
  class SampleContext
  {
    private IEnvelope m_Extent;

    private ContourSortMode m_State;

    private IPoint m_Point;

    private bool m_Valid;

    public IEnvelope Extent
    {
      get { return m_Extent; }
      set { m_Extent = value; }
    }

    public ContourSortMode State
    {
      get { return m_State; }
      set { m_State = value; }
    }

    public IPoint Point
    {
      get { return m_Point; }
      set { m_Point = value; }
    }

    public bool Valid
    {
      get { return m_Valid; }
      set { m_Valid = value; }
    }
  }
}
