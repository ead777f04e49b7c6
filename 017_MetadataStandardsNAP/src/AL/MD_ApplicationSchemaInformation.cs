/*
 * Describes an application schema used with the data: its citation, the schema and constraint
 * languages, the schema as ASCII text, two binary files and the format of the software development
 * file. No constructor sets a field, so all seven start null and must be assigned before they are
 * read.
 */
namespace Metadata.Standards.NAP.AL
{
    using Metadata.Standards.NAP.General;
    using System;

    [Serializable]
    public class MD_ApplicationSchemaInformation
    {
        #region Private Fields

        private CI_Citation _name;
        private NapString _schemaLanguage;
        private NapString _constraintLanguage;
        private NapString _schemaAscii;
        /// <summary>
        /// The graphics file and the software development file are held as NapBinary values, but a
        /// format is recorded only for the software development file, in the NapString below.
        /// </summary>
        private NapBinary _graphicsFile;
        private NapBinary _softwareDevelopmentFile;
        private NapString _softwareDevelopmentFileFormat;

        #endregion Private Fields

        #region Public Properties

        public CI_Citation Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public NapString SchemaLanguage
        {
            get { return _schemaLanguage; }
            set { _schemaLanguage = value; }
        }

        public NapString ConstraintLanguage
        {
            get { return _constraintLanguage; }
            set { _constraintLanguage = value; }
        }

        public NapString SchemaAscii
        {
            get { return _schemaAscii; }
            set { _schemaAscii = value; }
        }

        public NapBinary GraphicsFile
        {
            get { return _graphicsFile; }
            set { _graphicsFile = value; }
        }

        public NapBinary SoftwareDevelopmentFile
        {
            get { return _softwareDevelopmentFile; }
            set { _softwareDevelopmentFile = value; }
        }

        public NapString SoftwareDevelopmentFileFormat
        {
            get { return _softwareDevelopmentFileFormat; }
            set { _softwareDevelopmentFileFormat = value; }
        }

        #endregion Public Properties
    }
}
