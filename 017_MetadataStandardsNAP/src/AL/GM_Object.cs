/*
 * Carries a geometry as raw inner text, with no parsing. The parameterless constructor starts the
 * text as an empty string rather than null.
 */
namespace Metadata.Standards.NAP.AL
{
	/// <summary>
	/// GM_Object
	/// </summary>
	[System.Serializable]
	public class GM_Object
	{
        private string _innerText;
	    public string InnerText
	    {
	        get { return _innerText; }
	        set { _innerText = value; }
	    }

	    public GM_Object()
	        : this(string.Empty)
	    {
	    }

	    public GM_Object(string innerText)
	    {
	        _innerText = innerText;
	    }
	}
}
