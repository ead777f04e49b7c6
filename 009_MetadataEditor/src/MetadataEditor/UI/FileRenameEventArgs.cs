/*
 * Carries the old and new names of a file rename to event handlers, with a settable flag for
 * whether the rename succeeded; the flag starts false in both constructors.
 */
using System;

namespace MetadataEditor.UI
{
    [Serializable]
    public class FileRenameEventArgs : EventArgs
    {
        #region Fields

        private bool _successed;
        private string _oldName;
        private string _newName;

        #endregion

        #region Public Properties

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

        #endregion

        /// <summary>
        /// The parameterless constructor sets both names to empty strings rather than null.
        /// </summary>
        public FileRenameEventArgs() : this(string.Empty, string.Empty)
        {
            
        }
        public FileRenameEventArgs(string oldName, string newName)
        {
            _oldName = oldName;
            _newName = newName;
        }
    }
}
