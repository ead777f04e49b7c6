/*
 * An action that copies a file or a directory tree, replacing existing target files. It throws
 * SourceNotFoundException when the source is neither a directory nor a file.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    public class Copy : SimpleSetting
    {
        /// <summary>
        /// XmlSerializer needs this constructor, so a config element without a Recursive attribute
        /// keeps the value true.
        /// </summary>
        public Copy()
            : this(string.Empty, string.Empty, true)
        {
        }
        public Copy(string from, string to, bool recurcive)
        {
            From = from;
            To = to;
            Recursive = recurcive;
        }
        [XmlAttribute]
        public string From { get; set; }
        [XmlAttribute]
        public string To { get; set; }
        [XmlAttribute]
        public bool Recursive { get; set; }
        public override void Execute()
        {
            string from = From;
            string to = To;
            bool recurcive = Recursive;
            if (Directory.Exists(from))
            {
                if (!Directory.Exists(to))
                    Directory.CreateDirectory(to);
                // Only the top-level files are copied here; each subfolder is handled by a nested
                // Copy.
                foreach (string file in Directory.GetFiles(from))
                {
                    String dest = Path.Combine(to, Path.GetFileName(file));
                    FileUtils.ForceCopyFile(file, dest);
                }
                if (recurcive)
                {
                    foreach (string folder in Directory.GetDirectories(from))
                    {
                        String dest = Path.Combine(to, Path.GetFileName(folder));
                        // The nested copy is always recursive, since this branch runs only when
                        // recursion was requested.
                        new Copy(folder, dest, true).Execute();
                    }
                }
            }
            else if (File.Exists(from))
            {
                // A target that is an existing directory receives the file under its own name:
                // from "A\x.txt" to "B" gives "B\x.txt". Otherwise To is the full new file path,
                // and its parent is created first.
                if (Directory.Exists(to))
                {
                    String dest = Path.Combine(to, Path.GetFileName(from));
                    FileUtils.ForceCopyFile(from, dest);
                }
                else
                {
                    FileUtils.CheckOutputDirectoryForExist(to);
                    FileUtils.ForceCopyFile(from, to);
                }
            }
            else
                throw new SourceNotFoundException(from);
        }
    }
}
