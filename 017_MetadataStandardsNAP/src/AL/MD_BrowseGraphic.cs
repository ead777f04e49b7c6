/*
 * Describes a preview image by three NapString parts: file name, description and file type. No
 * constructor is defined, so all three read null until set, and nothing compares the name with the
 * type.
 */
namespace Metadata.Standards.NAP.AL
{
    /// <summary>
    ///  MD_BrowseGraphic (identificatie.md)
    /// </summary>
    [System.Serializable]
    public class MD_BrowseGraphic
    {
        private NapString _fileName;
        private NapString _fileDescription;
        private NapString _fileType;

        public NapString FileName { get { return _fileName; } set { _fileName = value; } }
        public NapString FileDescription { get { return _fileDescription; } set { _fileDescription = value; } }
        public NapString FileType { get { return _fileType; } set { _fileType = value; } }
    }
}
