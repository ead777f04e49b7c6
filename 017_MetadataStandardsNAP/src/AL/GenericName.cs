/*
 * Defines an abstract name type that holds one string. Its two concrete kinds, LocalName and
 * ScopedName, have identical code and differ only in type. Their parameterless constructors start
 * the value as an empty string.
 */
namespace Metadata.Standards.NAP.AL
{
	/// <summary>
	/// Summary description for shared elements.
	/// </summary>

	#region GenericName
	[System.Serializable]
	public abstract class GenericName
	{
		protected string _value;

		public string Value
		{
			set { _value = value; }
			get { return _value; }
		}

	    /// <summary>
	    /// Returns the raw value, so the result is null if Value was set to null.
	    /// </summary>
	    public override string ToString()
	    {
	        return _value;
	    }

	    #region Constructor
		protected GenericName()
		{
		}
		#endregion
	}
	#endregion

	#region LocalName
   	[System.Serializable]
   	public class LocalName : GenericName
	{
        #region Constructors
        public LocalName()
			: this(string.Empty)
		{
		}

		public LocalName(string value)
		{
			_value = value;
		}
        #endregion
	}
	#endregion

	#region ScopedName
   	[System.Serializable]
   	public class ScopedName : GenericName
   	{
        #region Constructors
        public ScopedName()
			: this(string.Empty)
		{
		}

		public ScopedName(string value)
		{
			_value = value;
		}
        #endregion
	}
	#endregion
}
