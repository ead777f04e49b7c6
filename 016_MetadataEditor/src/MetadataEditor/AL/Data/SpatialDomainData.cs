/*
 * Models a spatial domain as a list of polygons. Each polygon holds one ring in Dsgpolyo and a
 * list of further rings in Dsgpolyx, and each ring is a list of CoordinateData points. Every
 * constructor creates its lists, and the polygon constructor also creates its single ring, so a
 * new tree has empty lists rather than nulls all the way down to the points.
 */
using System;
using System.Collections.Generic;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class SpatialDomainData: AbstractData
  {
    private IList<SpatialDomainPolygonData> _dsgpoly;
    public IList<SpatialDomainPolygonData> Dsgpoly
    {
      get { return _dsgpoly; }
      set { _dsgpoly = value; }
    }

    public SpatialDomainData()
    {
      _dsgpoly = new List<SpatialDomainPolygonData>();
    }

    [Serializable]
    public class SpatialDomainPolygonData
    {
			private SpatialDomainGRingData _dsgpolyo;
			private IList<SpatialDomainGRingData> _dsgpolyx;
			
		public SpatialDomainGRingData Dsgpolyo
		{
			get { return _dsgpolyo; }
			set
			{
				_dsgpolyo = value;
			}
		}
		
		public IList<SpatialDomainGRingData> Dsgpolyx
		{
			get { return _dsgpolyx; }
			set
			{
				_dsgpolyx = value;
			}
		}

		/// <summary>
		/// A new polygon has an empty Dsgpolyo ring and no Dsgpolyx rings.
		/// </summary>
		public SpatialDomainPolygonData()
		{
			_dsgpolyo = new SpatialDomainGRingData();
			_dsgpolyx = new List<SpatialDomainGRingData>();
		}
	  
    }

    [Serializable]
    public class SpatialDomainGRingData
    {
			private IList<CoordinateData> _grngpoins;
			
		public IList<CoordinateData> Grngpoins
		{
			get { return _grngpoins; }
			set
			{
				_grngpoins = value;
			}
		}

		public SpatialDomainGRingData()
		{
			_grngpoins = new List<CoordinateData>();
		}
	  
    }

  }
}
