using System;
using System.IO;
using System.Linq;

namespace IxdaVan
{
    /// <summary>
    /// A base abstract class for input data for the import from KML/KMZ operation.
    /// </summary>
    internal abstract class ImportSource : IDisposable, INamedDescribed
    {
        /// <summary>
        /// Path to the KML file.
        /// </summary>
        public abstract string FilePath { get; protected set; }

        /// <summary>
        /// Releases the resources held by this input data.
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Directory of the KML file.
        /// </summary>
        public string DirectoryPath { get { return Path.GetDirectoryName(this.FilePath); } }

        string INamedDescribed.DisplayName => FilePath;

        string INamedDescribed.Description => DirectoryPath;

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="inputData">Path to the input file.</param>
        internal ImportSource(string inputData)
        {
            if (inputData == null)
                throw new ArgumentNullException(@"inputData");
            if (inputData.Length == 0)
                throw new ArgumentException(BriteTra.Resources.Resource.ImportFromKmlExecutorEmptyFilePath, @"inputData");
        }
    }

    /// <summary>
    /// An object responsible for processing a KML input file.
    /// </summary>
    internal class FileImportSource : ImportSource
    {
        /// <summary>
        /// Path to the KML file.
        /// </summary>
        private string filePath;

        public sealed override string FilePath
        {
            get
            {
                return filePath;
            }
            protected set
            {
               filePath = value;
            }
        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="inputData">Path to the KML file.</param>
        internal FileImportSource(string inputData)
            : base(inputData)
        {
            this.FilePath = inputData;
        }

        public override void Dispose()
        {
            // nothing to do
        }
    }

    /// <summary>
    /// An object responsible for processing a KMZ input file.
    /// </summary>
    internal class KmzImportSource : ImportSource
    {
        private readonly string tempDirectory;

        private string filePath;

        public sealed override string FilePath
        {
            get
            {
                return filePath;
            }
            protected set
            {
                filePath = value;
            }
        }
        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="inputData">Path to the KMZ file.</param>
        internal KmzImportSource(string inputData)
            : base(inputData)
        {
            var randomFilename = Path.GetFileNameWithoutExtension(Path.GetRandomFileName());
            tempDirectory = Path.Combine(Path.GetTempPath(), randomFilename);
            if (!Directory.Exists(tempDirectory))
                Directory.CreateDirectory(tempDirectory);
            try
            {
                this.ExtractKmz(inputData);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(String.Format(BriteTra.Resources.Resource.ImportFromKmlExecutorCannotOpenKmzFile, Path.GetFileName(inputData)), ex);
            }
            this.FilePath = Directory.GetFiles(tempDirectory, @"*.kml", SearchOption.AllDirectories).FirstOrDefault();
        }

        private void ExtractKmz(string KMZFileName)
        {
            var oZip = new ESRI.ArcGIS.esriSystem.ZipArchiveClass();
            try
            {
                oZip.OpenArchive(KMZFileName);
                oZip.Extract(tempDirectory);
            }
            finally
            {
                oZip.CloseArchive();
            }
        }

        /// <summary>
        /// Deletes the temporary directory the KMZ file was extracted to.
        /// </summary>
        public override void Dispose()
        {
            if (String.IsNullOrEmpty(tempDirectory))
                return;
            try
            {
                Directory.Delete(tempDirectory, true);
            }
            catch
            {
                // No op
            }
        }
    }

    static class ImportSourceFactory
    {
        internal static INamedDescribed CreateSource(string inputData)
        {
            if (String.IsNullOrEmpty(inputData))
                throw new ArgumentException(BriteTra.Resources.Resource.ImportFromKmlExecutorInputFileNotSpecified);
            var extension = Path.GetExtension(inputData);
            if (String.Equals(extension, @".kml", StringComparison.OrdinalIgnoreCase))
                return new FileImportSource(inputData);
            if (String.Equals(extension, @".kmz", StringComparison.OrdinalIgnoreCase))
                return new KmzImportSource(inputData);
            throw new NotSupportedException(BriteTra.Resources.Resource.ImportFromKmlExecutorIncorrectFileSpecified);
        }
    }
}
