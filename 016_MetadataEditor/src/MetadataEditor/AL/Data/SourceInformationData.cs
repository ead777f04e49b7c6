/*
 * Holds a list of Entry records as a serializable data object derived from AbstractData. Each
 * Entry has four strings plus a nested CitationFullInfoData and a nested TimePeriodData. Both
 * constructors fill every field they declare, so a new object has an empty list, empty strings and
 * fresh nested objects instead of nulls.
 */
using System;
using System.Collections.Generic;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class SourceInformationData: AbstractData
  {
    /// <summary>
    /// The constructor creates this as an empty list, and the setter stores whatever it is given,
    /// including null.
    /// </summary>
    private List<Entry> _items;
    public List<Entry> Items
    {
      get { return _items; }
      set { _items = value; }
    }

    public SourceInformationData()
    {
      _items = new List<Entry>();
    }

    /// <summary>
    /// The outer class's attribute does not carry over to nested types, so Entry needs its own to
    /// be serialized through Items.
    /// </summary>
    [Serializable]
    public class Entry
    {
		private String _srcscale;
		private String _typesrc;
		private String _srccitea;
		private String _srccontr;
		private CitationFullInfoData _citeinfo;
		private TimePeriodData _timePeriodData;
		public TimePeriodData TimePeriodData
		{
			get { return _timePeriodData; }
			set
			{
				_timePeriodData = value;
			}
		}
		
		public CitationFullInfoData Citeinfo
		{
			get { return _citeinfo; }
			set
			{
				_citeinfo = value;
			}
		}
		
		public String Srcscale
		{
			get { return _srcscale; }
			set
			{
				_srcscale = value;
			}
		}
		
		public String Typesrc
		{
			get { return _typesrc; }
			set
			{
				_typesrc = value;
			}
		}
		
		public String Srccitea
		{
			get { return _srccitea; }
			set
			{
				_srccitea = value;
			}
		}
		
		public String Srccontr
		{
			get { return _srccontr; }
			set
			{
				_srccontr = value;
			}
		}

		public Entry()
		{
			_srcscale = "";
			_typesrc = "";
			_srccitea = "";
			_srccontr = "";
			// Each Entry creates its own nested objects, so two entries share a citation or period
			// only if a setter assigns the same object to both.
			_citeinfo = new CitationFullInfoData();
			_timePeriodData = new TimePeriodData();
		}
	  
    }

  }
}
