/*
 * Names a geographic extent by an MD_Identifier instead of coordinates. The constructor creates a
 * fresh identifier, so GeographicIdentifier is non-null until a caller replaces it.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_GeographicDescription (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_GeographicDescription : EX_GeographicExtent
    {
        private MD_Identifier _geographicIdentifier;
	    public MD_Identifier GeographicIdentifier { get { return _geographicIdentifier; } set { _geographicIdentifier = value; } }

        public EX_GeographicDescription()
        {
            _geographicIdentifier = new MD_Identifier();
        }
    }
}
