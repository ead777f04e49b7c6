/*
 * Groups two strings with a RastinfoData section and a SpdoinfoGeneralData section. The general
 * section holds SDTS and VPF flags, a Vpflevel string, a list of TermDescriptionEntry objects and
 * two lists of key/value string pairs. The SpdoinfoData constructor sets its two strings to empty
 * and creates both sections, and RastinfoData and TermDescriptionEntry set every string to empty.
 * SpdoinfoGeneralData declares no constructor, so its flags start false and its string and lists
 * start null until they are assigned. Within these types, TermDescriptionEntry is used only as the
 * element type of TermDescriptions.
 */
using System;
using System.Collections.Generic;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class SpdoinfoData: AbstractData
  {
	private String _indsprdf;

	public String Indsprdf
	{
		get { return _indsprdf; }
		set
		{
			_indsprdf = value;
		}
	}
	
	private String _direct;

	public String Direct
	{
		get { return _direct; }
		set
		{
			_direct = value;
		}
	}
	
	private RastinfoData _rastinfo;

	public RastinfoData Rastinfo
	{
		get { return _rastinfo; }
		set
		{
			_rastinfo = value;
		}
	}
	
	private SpdoinfoGeneralData _spdoinfoGeneral;

	public SpdoinfoGeneralData SpdoinfoGeneral
	{
		get { return _spdoinfoGeneral; }
		set
		{
			_spdoinfoGeneral = value;
		}
	}

	public SpdoinfoData()
	{
		_indsprdf = "";
		_direct = "";
		// This creates both sections, so Rastinfo and SpdoinfoGeneral are non-null on a new
		// object, but the lists inside SpdoinfoGeneral are still null.
		_rastinfo = new RastinfoData();
		_spdoinfoGeneral = new SpdoinfoGeneralData();
	}
	
	/// <summary>
	/// It is serializable so that entries stored in TermDescriptions can be serialized with the
	/// rest of the object graph; all six fields are strings.
	/// </summary>
	[Serializable]
	public class TermDescriptionEntry
	{
		private String _efeatyp;
		private String _esritopo;
		private String _efeacnt;
		private String _spindex;
		private String _linrefer;
		private String _featdesc;
		
	public String Efeatyp
	{
		get { return _efeatyp; }
		set
		{
			_efeatyp = value;
		}
	}
	
	public String Esritopo
	{
		get { return _esritopo; }
		set
		{
			_esritopo = value;
		}
	}
	
	public String Efeacnt
	{
		get { return _efeacnt; }
		set
		{
			_efeacnt = value;
		}
	}
	
	public String Spindex
	{
		get { return _spindex; }
		set
		{
			_spindex = value;
		}
	}
	
	public String Linrefer
	{
		get { return _linrefer; }
		set
		{
			_linrefer = value;
		}
	}
	
	public String Featdesc
	{
		get { return _featdesc; }
		set
		{
			_featdesc = value;
		}
	}

	/// <summary>
	/// Every field starts as an empty string, so a new entry added to TermDescriptions reads as
	/// blank rather than null.
	/// </summary>
	public TermDescriptionEntry()
	{
			_efeatyp = "";
			_esritopo = "";
			_efeacnt = "";
			_spindex = "";
			_linrefer = "";
			_featdesc = "";
	}
  }
    /// <summary>
    /// With no constructor, IsSDTS and IsVPF default to false, and Vpflevel, TermDescriptions,
    /// TermSDTS and TermVPF default to null. Code that adds items must first assign a list, for
    /// example TermSDTS = new List&lt;KeyValuePair&lt;string,string&gt;&gt;().
    /// </summary>
    [Serializable]
	public class SpdoinfoGeneralData 
	{
		private Boolean _isSDTS;
		private Boolean _isVPF;
		private String _vpflevel;
		private IList<TermDescriptionEntry> _termDescriptions;
		/// <summary>
		/// KeyValuePair is a struct whose Key and Value are read-only, so changing a pair in these
		/// lists means replacing the whole list element.
		/// </summary>
		private IList<KeyValuePair<string,string>> _termSDTS;
		private IList<KeyValuePair<string,string>> _termVPF;

		public bool IsSDTS
		{
			get { return _isSDTS; }
			set
			{
				_isSDTS = value;
			}
		}

		public bool IsVPF
		{
			get { return _isVPF; }
			set
			{
				_isVPF = value;
			}
		}

		public String Vpflevel
		{
			get { return _vpflevel; }
			set
			{
				_vpflevel = value;
			}
		}

		public IList<TermDescriptionEntry> TermDescriptions
		{
			get { return _termDescriptions; }
			set
			{
				_termDescriptions = value;
			}
		}

		public IList<KeyValuePair<string, string>> TermSDTS
		{
			get { return _termSDTS; }
			set
			{
				_termSDTS = value;
			}
		}

		public IList<KeyValuePair<string, string>> TermVPF
		{
			get { return _termVPF; }
			set
			{
				_termVPF = value;
			}
		}
	};
	/// <summary>
	/// Holds eighteen raster properties, all stored as strings, including Rowcount and Colcount.
	/// Nothing here parses them, so a caller that needs a number must convert text such as "512"
	/// itself.
	/// </summary>
	[Serializable]
	public class RastinfoData
	{
		private String _rasttype;
		private String _rowcount;
		private String _colcount;
		private String _rastxsz;
		private String _rastysz;
		private String _rastbpp;
		private String _vrtcount;
		private String _rastorig;
		private String _rastcmap;
		private String _rastcomp;
		private String _rastband;
		private String _rastdtyp;
		private String _rastifor;
		private String _rastplyr;
		private String _rastxu;
		private String _rastyu;
		private String _rastnodt;
		private String _rastityp;
		
	public String Rasttype
	{
		get { return _rasttype; }
		set
		{
			_rasttype = value;
		}
	}
	
	public String Rowcount
	{
		get { return _rowcount; }
		set
		{
			_rowcount = value;
		}
	}
	
	public String Colcount
	{
		get { return _colcount; }
		set
		{
			_colcount = value;
		}
	}
	
	public String Rastxsz
	{
		get { return _rastxsz; }
		set
		{
			_rastxsz = value;
		}
	}
	
	public String Rastysz
	{
		get { return _rastysz; }
		set
		{
			_rastysz = value;
		}
	}
	
	public String Rastbpp
	{
		get { return _rastbpp; }
		set
		{
			_rastbpp = value;
		}
	}
	
	public String Vrtcount
	{
		get { return _vrtcount; }
		set
		{
			_vrtcount = value;
		}
	}
	
	public String Rastorig
	{
		get { return _rastorig; }
		set
		{
			_rastorig = value;
		}
	}
	
	public String Rastcmap
	{
		get { return _rastcmap; }
		set
		{
			_rastcmap = value;
		}
	}
	
	public String Rastcomp
	{
		get { return _rastcomp; }
		set
		{
			_rastcomp = value;
		}
	}
	
	public String Rastband
	{
		get { return _rastband; }
		set
		{
			_rastband = value;
		}
	}
	
	public String Rastdtyp
	{
		get { return _rastdtyp; }
		set
		{
			_rastdtyp = value;
		}
	}
	
	public String Rastifor
	{
		get { return _rastifor; }
		set
		{
			_rastifor = value;
		}
	}
	
	public String Rastplyr
	{
		get { return _rastplyr; }
		set
		{
			_rastplyr = value;
		}
	}
	
	public String Rastxu
	{
		get { return _rastxu; }
		set
		{
			_rastxu = value;
		}
	}
	
	public String Rastyu
	{
		get { return _rastyu; }
		set
		{
			_rastyu = value;
		}
	}
	
	public String Rastnodt
	{
		get { return _rastnodt; }
		set
		{
			_rastnodt = value;
		}
	}
	
	public String Rastityp
	{
		get { return _rastityp; }
		set
		{
			_rastityp = value;
		}
	}

	/// <summary>
	/// All eighteen strings start empty, so an unset raster field reads as "" rather than null.
	/// </summary>
	public RastinfoData()
	{
			_rasttype = "";
			_rowcount = "";
			_colcount = "";
			_rastxsz = "";
			_rastysz = "";
			_rastbpp = "";
			_vrtcount = "";
			_rastorig = "";
			_rastcmap = "";
			_rastcomp = "";
			_rastband = "";
			_rastdtyp = "";
			_rastifor = "";
			_rastplyr = "";
			_rastxu = "";
			_rastyu = "";
			_rastnodt = "";
			_rastityp = "";
	}
	}
  }
}
