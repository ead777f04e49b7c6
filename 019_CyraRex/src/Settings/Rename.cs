/*
 * An action that renames within the same folder: it builds the target from Path's directory plus
 * NewName and runs a Move. For example, "C:\DATA\A.TXT" with "b.txt" becomes "C:\DATA\b.txt".
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    public class Rename : SimpleSetting
    {
        public Rename()
            : this(string.Empty, string.Empty)
        {
        }
        public Rename(string path, string newName)
        {
            Path = path;
            NewName = newName;
        }
        [XmlAttribute]
        public string Path { get; set; }
        [XmlAttribute]
        public string NewName { get; set; }
        public override void Execute()
        {
            string from = Path;
            string to = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path), NewName);
            new Move(from, to).Execute();
        }
    }
}
