namespace IxdaVan
{
    using System;
    using System.Threading;

    internal sealed class LoadCancellationSource : IDisposable
    {
        private CancellationTokenSource tokenSource = new CancellationTokenSource();

        /// <summary>
        /// Cancels the current token source and replaces it with a new one.
        /// </summary>
        public void RenewSource()
        {
            lock (tokenSource)
            {
                tokenSource.Cancel();
                tokenSource.Dispose();
                tokenSource = new CancellationTokenSource();
            }
        }

        public void Dispose()
        {
            tokenSource.Dispose();
        }

        public CancellationToken Token
        {
            get
            {
                lock (tokenSource)
                {
                    return tokenSource.Token;
                }
            }
        }
    }
}

namespace IxdaVan
{
    using System;
    using System.IO;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Xps.Packaging;
    using SoldeVik.IxdaVan.Logging;
    using ConfigurationManager = SoldeVik.Utils.AL.ConfigurationManager;

    internal sealed class HelpRtfProvider
    {
        private static string _applicationDocumentsDirectory;

        /// <summary>
        /// Gets where the Documents are located.
        /// </summary>
        public static string LocalizedDirectory { get { return _applicationDocumentsDirectory; } }

        /// <summary>
        /// Gets Documentation from file and returns RTF value.
        /// </summary>
        /// <param name="resourceName">Name of the Document.</param>
        /// <param name="toolId">document type.</param>
        /// <returns>Returns the loaded flow document, or null.</returns>
        public static object LoadFlowDocument(string resourceName, int toolId)
        {
            object flowdoc = null;
            string rtfPath = Path.ChangeExtension(resourceName + "_" + toolId.ToString(), ".rtf");

            var path = StringLookup.Decrypt("", 58348);
            var filePath = Path.Combine(Path.Combine(ConfigurationManager.AppDirectory, string.Format(path, ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName)), rtfPath);

            if (!File.Exists(filePath))
            {
                Logger.Warning("FileNotFound", filePath);
                return flowdoc;
            }

            try
            {
                flowdoc = new FlowDocument();
                TextRange range = new TextRange(((FlowDocument)flowdoc).ContentStart, ((FlowDocument)flowdoc).ContentEnd);

                using (var stream =
                    File.Open(filePath, FileMode.Open, FileAccess.Read,
                        FileShare.Read | FileShare.Write | FileShare.Delete))
                {
                    range.Load(stream, DataFormats.Rtf);
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to load documentation from file {0}.", filePath);
            }

            return flowdoc;
        }

        /// <summary>
        /// Gets documentation from file and returns its text.
        /// </summary>
        /// <param name="resourceName">Name of the Document.</param>
        /// <param name="toolId">Document Type.</param>
        /// <returns>Returns the documentation content.</returns>
        public static string GetDocumentTextByName(string resourceName, int toolId)
        {
            string xpsPath = Path.ChangeExtension(resourceName + "_" + toolId.ToString(), ".xps");

            return _loadXpsFromFile(xpsPath);
        }

        /// <summary>
        /// Gets the documentation from a XPS file in the localized directory.
        /// </summary>
        /// <param name="path">Name of the file inside the localized directory.</param>
        /// <returns>Returns documentation content value.</returns>
        private static string _loadXpsFromFile(string path)
        {
            var directoryFormat = StringLookup.Decrypt("", 61121);
            _applicationDocumentsDirectory = Path.Combine(ConfigurationManager.AppDirectory, string.Format(directoryFormat, ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName));

            string filepath = Path.Combine(_applicationDocumentsDirectory, path);
            string documentation = String.Empty;

            if (!File.Exists(filepath))
            {
                Logger.Warning("FileNotFound", filepath);
                return documentation;
            }

            try
            {
                using (XpsDocument xpsDocument = new XpsDocument(filepath, FileAccess.Read))
                {
                    xpsDocument.GetFixedDocumentSequence();
                }

                documentation = File.ReadAllText(filepath);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Unable to load documentation from file {0}.", filepath);
            }

            return documentation;
        }
    }
}
