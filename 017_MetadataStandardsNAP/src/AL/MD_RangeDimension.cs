/*
 * Describes one range dimension by a plain-string sequence identifier and a NapString descriptor.
 * The constructor sets them to an empty string and a new NapString, so neither is null unless a
 * caller assigns null.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_RangeDimension (inhoud.md)
    /// </summary>
    [System.Serializable]
    public class MD_RangeDimension
    {
        private string _sequenceIdentifier;
        private NapString _descriptor;

        public MD_RangeDimension()
        {
            _sequenceIdentifier = string.Empty;
            _descriptor = new NapString();
        }

	    public string SequenceIdentifier { get { return _sequenceIdentifier; } set { _sequenceIdentifier = value; } }
        public NapString Descriptor { get { return _descriptor; } set { _descriptor = value; } }
    }
}
