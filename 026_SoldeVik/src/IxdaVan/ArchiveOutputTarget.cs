/*
 * Writes a KML document into a folder and bundles it, along with the image folder when one exists,
 * into an archive through a writer from ArchiveWriterFactory. ApplyDocument creates the Directory
 * folder if needed, saves the XML there without formatting, adds that file and then the Output
 * folder, and disposes the writer even when adding fails. Images rendered into Output before
 * ApplyDocument are included because Output.Exists is checked at that point. Dispose removes
 * Output and then Directory, each only if it exists.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace IxdaVan
{
    internal class ArchiveOutputTarget : OutputTargetBase
    {
        #region Constants

        private const string k_folderName = "doc";
        private const string k_subFolderName = "doc_files";
        #endregion

        /// <summary>
        /// Built once from the save path, so "C:\out\a.kmz" becomes "C:\out\a.kmzdoc_files\", and
        /// passed as the first argument to the archive writer.
        /// </summary>
        private readonly string k_pathToFilesDir;

        #region Constructors

        public override void ApplyDocument(XDocument docKml)
        {
            #region Input validation
            if (docKml == null)
                throw new ArgumentNullException($@"Internal error {CodesForInternalErrors.INT_ERR_673}");
            #endregion

            bool reuseEnclosure = Directory.Exists;
            if (!reuseEnclosure)
                Directory.CreateDirectory();

            var xmlFilename = Path.ChangeExtension(InexistentTempFileEnclosure.k_tempKml, KmlFileHelper.KmlExtension);
            string path = Path.Combine(Directory.FullPath, xmlFilename);
            docKml.Save(path, SaveOptions.DisableFormatting);

            ArchiveWriterBase kmz = ArchiveWriterFactory.CreateWriter(k_pathToFilesDir, Directory.FullPath);
            try
            {
                kmz.AddFile(path);
                if (Output.Exists)
                    kmz.AddDirectory(Output.FullPath);
            }
            finally
            {
                kmz?.Dispose();
            }
        }

        /// <summary>
        /// Creates an instance of <see cref="ArchiveOutputTarget"/>.
        /// </summary>
        /// <param name="pathToSave">Full path to the main KML file produced by an exporter
        /// (<see cref="KmlExporter"/> or <see cref="ExporterKmlContents"/>)</param>
        /// <exception cref="ArgumentNullException"/>
        /// <exception cref="ArgumentException">If <paramref name="pathToSave"/> is <code>null</code> or empty.</exception>
        internal ArchiveOutputTarget(string pathToSave) : base(pathToSave)
        {
            k_pathToFilesDir = pathToSave + k_subFolderName + "\\";
        }
        #endregion

        /// <inheritdoc/>
        public override void Dispose()
        {
            if (Output != null)
                Output.DeleteDirectory();
            if (Directory != null)
                Directory.DeleteDirectory();
        }
    }
}
