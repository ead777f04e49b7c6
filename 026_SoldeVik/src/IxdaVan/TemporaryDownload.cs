/*
 * Resolves a path to a local file for the life of the object. Paths matching either of two
 * prefixes are downloaded into the temp directory, rooted paths are used as given, and relative
 * paths are combined with baseUrl. Anything else yields an empty FilePath. Dispose deletes the
 * file only when this instance downloaded it, so local files passed in are never removed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace IxdaVan
{
    internal class TemporaryDownload : IDisposable
    {
        /// <summary>
        /// Set only after a finished download; this is the one condition under which Dispose
        /// deletes FilePath.
        /// </summary>
        private bool isDownloaded;

        private string filePath;

        internal TemporaryDownload(string path, string baseUrl)
        {
            Initialize(path, baseUrl);
        }

        private void Initialize(string path, string baseUrl)
        {
            if (path.StartsWith(StringLookup.Decrypt("", 58454)) || path.StartsWith(StringLookup.Decrypt("", 61966)))
            {
                var uri = new Uri(path);
                var query = FindQueryParameter(uri);
                // Uses the matching query parameter with its first seven characters dropped,
                // otherwise the path's own extension; a null result from FindQueryParameter is
                // covered by IsNullOrEmpty.
                var extension = !string.IsNullOrEmpty(query) ? query.Substring(7) : Path.GetExtension(path);
                var localFileName = Path.GetFileNameWithoutExtension(path) + extension;
                localFileName = Path.Combine(Path.GetTempPath(), localFileName);
                // ServicePointManager settings are static, so they affect every later request in
                // the process, not only this download.
                ServicePointManager.Expect100Continue = true;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12
                                                       | SecurityProtocolType.Tls11
                                                       | SecurityProtocolType.Tls
                                                       | SecurityProtocolType.Ssl3;
                using (var client = new WebClient())
                {
                    // A failed download throws out of the constructor before isDownloaded or
                    // FilePath is set.
                    client.DownloadFile(path, localFileName);
                }

                isDownloaded = true;
                FilePath = localFileName;
                return;
            }

            isDownloaded = false;
            if (Path.IsPathRooted(path))
            {
                FilePath = path;
                return;
            }

            // baseUrl is joined with Path.Combine as a file-system path, not as a URI.
            if (!string.IsNullOrEmpty(baseUrl))
            {
                var fullPath = Path.Combine(baseUrl, path);
                FilePath = fullPath;
                return;
            }

            FilePath = string.Empty;
        }

        internal string FilePath
        {
            get
            {
                return filePath;
            }

            private set
            {
                filePath = value;
            }
        }

        public void Dispose()
        {
            if (isDownloaded
                && !string.IsNullOrEmpty(FilePath)
                && File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }
        }

        private string FindQueryParameter(Uri uri)
        {
            var query = uri.Query.TrimStart('?');

            if (string.IsNullOrEmpty(query))
            {
                return string.Empty;
            }

            // Only the first parameter with the looked-up prefix is returned, and FirstOrDefault
            // gives null when none matches.
            string[] parameters = query.Split('&');
            var lookupLength = new Func<string, bool>(p => p.StartsWith(StringLookup.Decrypt("", 59224)));
            return parameters.FirstOrDefault(lookupLength);
        }
    }
}
