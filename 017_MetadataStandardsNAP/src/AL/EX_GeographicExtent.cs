/*
 * Base of the geographic extent types, carrying one NapBoolean ExtentTypeCode. The constructor
 * sets it to a new instance, so every shown subtype starts with it set.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  EX_GeographicExtent (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class EX_GeographicExtent
    {
        private NapBoolean _extentTypeCode;
        public NapBoolean ExtentTypeCode { get { return _extentTypeCode; } set { _extentTypeCode = value; } }

        public EX_GeographicExtent()
        {
            _extentTypeCode = new NapBoolean();
        }
    }
}
