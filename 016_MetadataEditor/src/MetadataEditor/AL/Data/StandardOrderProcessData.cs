/*
 * Keeps a list of Entry records. Each Entry has four strings, two boolean flags and a list of
 * DigitalTransferInformationData. The constructors create the lists and set the strings to empty,
 * so a new entry has blank text and an empty Digform list. No code here links IsNondig to Nondig
 * or IsDigform to Digform, so a caller has to keep each flag consistent with its matching value.
 */
using System;
using System.Collections.Generic;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class StandardOrderProcessData: AbstractData
  {
    private IList<Entry> _items;
    public IList<Entry> Items
    {
      get { return _items; }
      set { _items = value; }
    }

    public StandardOrderProcessData()
    {
      _items = new List<Entry>();
    }

    [Serializable]
    public class Entry
    {
			private String _fees;
			private String _ordering;
			private String _turnarnd;
			private String _nondig;
			/// <summary>
			/// This field is never set by the constructor, so it stays false until a caller assigns
			/// it; the same holds for _isDigform.
			/// </summary>
			private Boolean _isNondig;
			private IList<DigitalTransferInformationData> _digform;
			private Boolean _isDigform;
			public string Fees
			{
				get
				{
					return this._fees;
				}
				set
				{
					this._fees = value;
				}
			}
			public string Ordering
			{
				get
				{
					return this._ordering;
				}
				set
				{
					this._ordering = value;
				}
			}
			public string Turnarnd
			{
				get
				{
					return this._turnarnd;
				}
				set
				{
					this._turnarnd = value;
				}
			}
			public string Nondig
			{
				get
				{
					return this._nondig;
				}
				set
				{
					this._nondig = value;
				}
			}
			public bool IsNondig
			{
				get
				{
					return this._isNondig;
				}
				set
				{
					this._isNondig = value;
				}
			}
			public bool IsDigform
			{
				get
				{
					return this._isDigform;
				}
				set
				{
					this._isDigform = value;
				}
			}
			public IList<DigitalTransferInformationData> Digform
			{
				get
				{
					return this._digform;
				}
				set
				{
					this._digform = value;
				}
			}
			public Entry()
			{
				this._fees = "";
				this._ordering = "";
				this._turnarnd = "";
				this._nondig = "";
				// Only the list is created here, so Digform is empty rather than null, while both
				// flags keep their default of false.
				this._digform = new List<DigitalTransferInformationData>();
			}
	  
    }

  }
}
