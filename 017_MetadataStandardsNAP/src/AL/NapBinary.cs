/*
 * Wraps a byte array and converts implicitly to and from byte[]. Wrapping stores the array
 * reference without copying, so the wrapper and the array share contents.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  NapBinary (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class NapBinary
    {
        private byte[] value_;
        public NapBinary(byte[] val)
		{
		    value_ = val;           
		}

        public NapBinary()
            : this(new byte[0])
        {
        }

        public byte[] Value { get { return value_; } set { value_ = value; } }

        /// <summary>
        /// Null maps to null in both directions, so a null NapBinary becomes a null array. A
        /// NapBinary made with the parameterless constructor holds an empty array instead.
        /// </summary>
        public static implicit operator byte[](NapBinary data)
        {
            return (data != null) ? data.value_ : null;
        }

        public static implicit operator NapBinary(byte[] data)
        {         
            return (data != null) ? new NapBinary(data) : null;
        }
    }
}
