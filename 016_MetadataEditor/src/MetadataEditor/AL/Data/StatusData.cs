/*
 * Holds the two strings Progress and Update in a serializable data object; the constructor sets
 * both to empty so neither reads as null.
 */
using System;

using MetadataEditor.Common.AL.Data;

namespace MetadataEditor.AL.Data
{
  [Serializable]
  public class StatusData: AbstractData
  {
	private String _progress;

	public String Progress
	{
		get { return _progress; }
		set
		{
			_progress = value;
		}
	}
	
	private String _update;

	public String Update
	{
		get { return _update; }
		set
		{
			_update = value;
		}
	}

	public StatusData()
	{
		_progress = "";
		_update = "";
	}
	
  }
}
