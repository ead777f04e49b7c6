using System;
using System.IO;

namespace IxdaVan
{
    internal class OutputFolder
    {
        private bool? ris;

        internal string FullPath
        {
            get; private set;
        }

        #region Fields
        internal string Name
        {
            get; private set;
        }

        #endregion

        /// <exception cref="ArgumentNullException">If <paramref name="fullPath"/> is 'null'/empty.</exception>
        internal OutputFolder(string fullPath)
        {
            if (string.IsNullOrEmpty(fullPath))
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_674}");

            string containerId = Path.GetFileName(fullPath);
            Name = containerId;
            FullPath = fullPath;
            ris = null;
        }

        /// <summary>
        /// Returns a value that indicates if the directory exists.
        /// </summary>
        /// <returns>
        /// <code>true</code> if the directory exists.
        /// </returns>
        internal bool Exists
        {
            get
            {
                if (ris == null)
                    ris = Directory.Exists(FullPath);
                return ris.Value;
            }
        }

        #region Public methods
        internal void CreateDirectory()
        {
            Directory.CreateDirectory(FullPath);
            ris = true;
        }
        public void DeleteDirectory()
        {
            if (Exists) // If enclosure already exists ...
            {
                // ... then delete it together with all its files.
                Directory.Delete(FullPath, true);
            }
        }
        #endregion

        internal class OutputLocation
        {
            #region Constructors

            /// <exception cref="ArgumentNullException">If <paramref name="primaryEnclosure"/> is 'null', or if <paramref name="fileName"/> is 'null' or empty.</exception>
            internal OutputLocation(OutputFolder primaryEnclosure, string fileName)
            {
                if (primaryEnclosure == null)
                    throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_675}");

                if (string.IsNullOrEmpty(fileName))
                    throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_670}");

                EntryName = fileName;
                EntryFullPath = Path.Combine(primaryEnclosure.FullPath, fileName); // EntryFullPath equals FullPath + FileName.
                EntryRelativePath = Path.Combine(primaryEnclosure.Name, fileName);  // EntryRelativePath equals Name + FileName.
            }
            #endregion

            #region Fields
            // Name of the image file.
            internal string EntryName
            {
                get; private set;
            }

            // Path to the image file. Intended for the caller to save the image, or copy the file, using this absolute path.
            internal string EntryFullPath
            {
                get; private set;
            }

            // Path to the image file relative to the parent of the enclosure.
            internal string EntryRelativePath
            {
                get; private set;
            }
            #endregion
        }
    }
}
