/*
 * Stores minimum altitude, maximum altitude and altitude units, together with a nested Bounding
 * object that holds four edge values, all as strings. The constructors set every string to empty
 * and create the Bounding, so a new object can be read without null checks. Nothing here parses or
 * compares the values, so any text is stored exactly as given.
 */
using System;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class SpatialDomainGeneralData: AbstractData
  {
    private String _minalti;
    public String Minalti
    {
      get { return _minalti; }
      set { _minalti = value; }
    }

    private String _maxalti;
    public String Maxalti
    {
      get { return _maxalti; }
      set { _maxalti = value; }
    }

    private String _altunits;
    public String Altunits
    {
      get { return _altunits; }
      set { _altunits = value; }
    }

    /// <summary>
    /// The property is named BoundingData because a member named Bounding would clash with the
    /// nested type of that name in this class.
    /// </summary>
    private Bounding _bounding;
    public Bounding BoundingData
    {
      get { return _bounding; }
      set { _bounding = value; }
    }

    public SpatialDomainGeneralData()
    {
      _minalti = "";
      _maxalti = "";
      _altunits = "";
      _bounding = new Bounding();
    }

    [Serializable]
    public class Bounding
    {
			private String _westbc;
			private String _eastbc;
			private String _northbc;
			private String _southbc;
		public String Westbc
		{
			get { return _westbc; }
			set
			{
				_westbc = value;
			}
		}
		
		public String Eastbc
		{
			get { return _eastbc; }
			set
			{
				_eastbc = value;
			}
		}
		
		public String Northbc
		{
			get { return _northbc; }
			set
			{
				_northbc = value;
			}
		}
		
		public String Southbc
		{
			get { return _southbc; }
			set
			{
				_southbc = value;
			}
		}

		/// <summary>
		/// All four edges start as empty strings rather than null, so a caller can tell an unset
		/// edge by an empty value.
		/// </summary>
		public Bounding()
		{
			_westbc = "";
			_eastbc = "";
			_northbc = "";
			_southbc = "";
		}
	  
    }
  }
}
