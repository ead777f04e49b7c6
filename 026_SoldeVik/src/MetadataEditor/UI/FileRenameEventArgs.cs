/*
 * Mutable event data holding a file's old and new names and whether the rename succeeded.
 * Successed starts false until a handler sets it.
 */
using System;

namespace MetadataEditor.UI
{
    /// <summary>
    /// Event data for a file rename.
    /// </summary>
    [Serializable]
    public class FileRenameEventArgs : EventArgs
    {
        private bool _successed;
        private string _oldName;
        private string _newName;

        public bool Successed
        {
            get { return _successed; }
            set { _successed = value; }
        }

        public string OldName
        {
            get { return _oldName; }
            set { _oldName = value; }
        }

        public string NewName
        {
            get { return _newName; }
            set { _newName = value; }
        }

        /// <summary>
        /// Without arguments, both names are empty strings and not null.
        /// </summary>
        public FileRenameEventArgs()
            : this(string.Empty, string.Empty)
        {
        }

        public FileRenameEventArgs(string oldName, string newName)
        {
            _oldName = oldName;
            _newName = newName;
        }
    }
}
