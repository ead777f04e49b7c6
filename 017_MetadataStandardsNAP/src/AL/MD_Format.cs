/*
 * Names a data format through five NapString parts: name, version, amendment number, specification
 * and decompression technique. Each part is set on its own, and nothing ties one part to another.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_Format (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_Format
    {
        private NapString _name;
        private NapString _version;
        private NapString _amendmentNumber;
        private NapString _specification;
        private NapString _fileDecompressionTechnique;

        /// <summary>
        /// Sets each part to null explicitly, which matches the field defaults. A new format
        /// therefore has every part empty, and readers must check each one for null.
        /// </summary>
        public MD_Format()
        {
            _name = null;
            _version = null;
            _amendmentNumber = null;
            _specification = null;
            _fileDecompressionTechnique = null;
        }

	    public NapString Name { get { return _name; } set { _name = value; } }
        public NapString Version { get { return _version; } set { _version = value; } }
        public NapString AmendmentNumber { get { return _amendmentNumber; } set { _amendmentNumber = value; } }
        public NapString Specification { get { return _specification; } set { _specification = value; } }
        public NapString FileDecompressionTechnique { get { return _fileDecompressionTechnique; } set { _fileDecompressionTechnique = value; } }
    }
}
