/*
 * An action that moves a directory or file to To, creating To's parent first. It throws
 * SourceNotFoundException when From is neither a directory nor a file. A file move replaces an
 * existing target through ForceMoveFile, and a directory move goes through Directory.Move.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    public class Move : SimpleSetting
    {
        public Move()
            : this(string.Empty, string.Empty)
        {
        }
        public Move(string from, string to)
        {
            From = from;
            To = to;
        }
        [XmlAttribute]
        public string From { get; set; }
        [XmlAttribute]
        public string To { get; set; }
        public override void Execute()
        {
            string from = From;
            string to = To;
            if (Directory.Exists(from))
            {
                FileUtils.CheckOutputDirectoryForExist(to);
                Directory.Move(from, to);
                return;
            }
            if (File.Exists(from))
            {
                FileUtils.CheckOutputDirectoryForExist(to);
                FileUtils.ForceMoveFile(from, to);
                return;
            }
            throw new SourceNotFoundException(from);
        }
    }
}
