/*
 * An action that deletes the target first as a directory and then as a file. Each helper returns
 * when the path is not of its kind, so a missing path does nothing. A directory failure throws
 * before the file step runs.
 */
using System;
using System.Xml.Serialization;

namespace CyraRex.Settings
{
    [Serializable]
    public class Delete : SimpleSetting
    {
        public Delete()
            : this(string.Empty, false)
        {
        }
        public Delete(string path, bool recursive)
        {
            Path = path;
            Recursive = recursive;
        }
        [XmlAttribute]
        public string Path { get; set; }
        [XmlAttribute]
        public bool Recursive { get; set; }
        public override void Execute()
        {
            string path = Path;
            bool recursive = Recursive;
            FileUtils.ForceDeleteDirectory(path, recursive);
            FileUtils.ForceDeleteFile(path);
        }
    }
}
