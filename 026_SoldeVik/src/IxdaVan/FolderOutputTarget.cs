using System;
using System.IO;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    /// Object that encapsulates the logic required to save a .kml file and possibly a folder with images, associated.
    /// </summary>
    internal class FolderOutputTarget : OutputTargetBase
    {
        #region Constants

        private const int MaxDirectoryPathLength = 247;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of <see cref="FolderOutputTarget"/>.
        /// </summary>
        /// <param name="pathToSave">Full path to the main KML file produced by an exporter
        /// (<see cref="KmlExporter"/> or <see cref="ExporterKmlContents"/>)</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException">If <paramref name="pathToSave"/> is <code>null</code> or empty.</exception>
        internal FolderOutputTarget(string pathToSave) : base(pathToSave)
        {
            string enclosureFolderParent = Path.GetDirectoryName(pathToSave);
            if (!string.IsNullOrEmpty(enclosureFolderParent))
            {
                Directory = new OutputFolder(enclosureFolderParent);
                Output = new OutputFolder(GetDirForImages(Directory.FullPath, pathToSave));
                return;
            }

            throw new ArgumentException($@"Internal error {CodesForInternalErrors.INT_ERR_671}", CodesForLabels.KmlError_003);
        }
        #endregion

        #region Public Methods

        public override void ApplyDocument(XDocument docKml)
        {
            #region Input validation
            if (docKml == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_672}");
             #endregion

            docKml.Save(Path.Combine(Directory.FullPath, FileName), SaveOptions.DisableFormatting);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns the full path of the folder for the image files.
        /// </summary>
        /// <param name="primaryImagesEnclosure">Full path to the folder holding the KML file.</param>
        /// <param name="pathToSave">The path where the <see cref="KmlExporter"/> is about to save the KML file.</param>
        private static string GetDirForImages(string primaryImagesEnclosure, string pathToSave)
        {
            var fileNameUnderKml = Path.GetFileNameWithoutExtension(pathToSave);

            string subFolderUnderKmz = GetDirNameFromKmlFileName(fileNameUnderKml);
            string dirForImages = Path.Combine(primaryImagesEnclosure, subFolderUnderKmz);

            // The name of a directory is limited. We're adopting a conservative approach here.
            if (dirForImages.Length > MaxDirectoryPathLength)
            {
                int excessLength = dirForImages.Length - MaxDirectoryPathLength;

                int desiredLength = fileNameUnderKml.Length - excessLength;
                subFolderUnderKmz = desiredLength >= 0 ? GetDirNameFromKmlFileName(fileNameUnderKml.Substring(0, desiredLength)) : subFolderUnderKmz.Substring(0, MaxDirectoryPathLength);
                return Path.Combine(primaryImagesEnclosure, subFolderUnderKmz);
            }
            return dirForImages;
        }

        private static string GetDirNameFromKmlFileName(string fileNameUnderKml)
        {
            return string.Format(FilesFolderPattern, fileNameUnderKml);
        }
      #endregion
    }
}
