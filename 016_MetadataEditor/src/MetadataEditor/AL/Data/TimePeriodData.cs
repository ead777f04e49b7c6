/*
 * Holds a string Current and three ways to record dates: a single nullable date, a list of dates,
 * and a nullable begin date with a nullable end date. The constructor sets only Current, so every
 * date starts null.
 */
using System;
using System.Collections.Generic;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class TimePeriodData : AbstractData
  {
		private String _current;
		private Nullable<DateTime> _sngdate;
		/// <summary>
		/// The constructor does not create this list, so it is null until a caller assigns one, and
		/// adding to it first throws NullReferenceException.
		/// </summary>
		private IList<DateTime> _mdattim;
		private Nullable<DateTime> _rngdates_begdate;
		private Nullable<DateTime> _rngdates_enddate;
		
	public String Current
	{
		get { return _current; }
		set
		{
			_current = value;
		}
	}
	
	public Nullable<DateTime> Sngdate
	{
		get { return _sngdate; }
		set
		{
			_sngdate = value;
		}
	}
	
	public IList<DateTime> Mdattim
	{
		get { return _mdattim; }
		set
		{
			_mdattim = value;
		}
	}
	
	public Nullable<DateTime> Rngdates_begdate
	{
		get { return _rngdates_begdate; }
		set
		{
			_rngdates_begdate = value;
		}
	}
	
	public Nullable<DateTime> Rngdates_enddate
	{
		get { return _rngdates_enddate; }
		set
		{
			_rngdates_enddate = value;
		}
	}

	public TimePeriodData()
	{
			_current = "";
	}
	  
  }
}
