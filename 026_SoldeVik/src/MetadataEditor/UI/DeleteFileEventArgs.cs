/*
 * Mutable event data naming a file and whether its deletion succeeded. Successed starts false and
 * is set by whoever handles the event.
 */
using System;

namespace MetadataEditor.UI
{
    /// <summary>
    /// Event data for a file deletion.
    /// </summary>
    [Serializable]
    public class DeleteFileEventArgs : EventArgs
    {
        private bool _successed;
        private string _fileName;

        public bool Successed
        {
            get { return _successed; }
            set { _successed = value; }
        }

        public string FileName
        {
            get { return _fileName; }
            set { _fileName = value; }
        }

        /// <summary>
        /// Without an argument, FileName is the empty string rather than null.
        /// </summary>
        public DeleteFileEventArgs()
            : this(string.Empty)
        {
        }

        public DeleteFileEventArgs(string fileName)
        {
            _fileName = fileName;
        }
    }
}
