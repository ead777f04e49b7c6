/*
 * Resolves a video link for a given file name from a URL table that is loaded once per process and
 * then kept in memory. The first call to GetLocalizedUrlAsync runs UpdateOnlineUrls under an async
 * lock. At most once a day, tracked by a registry timestamp, that step downloads the JSON table.
 * It then chooses between the download, a JSON cache file under application data and an embedded
 * default, and writes the download to the cache file only when it replaces the cached copy. Errors
 * are caught and end as a null result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.Common;

namespace IxdaVan
{
    internal static class VideoUrlCache
    {
        /// <summary>
        /// Each language table maps a file name to a dictionary of version-like keys, each holding
        /// one URL.
        /// </summary>
        [Serializable]
        [DataContract]
        public sealed class VideoUrls
        {
            /// <summary>
            /// Compared ordinally against the cached copy's value to decide whether a download
            /// replaces the cache file.
            /// </summary>
            [DataMember(Order = 1)]
            public string FileVersion = "1.0.0.0";

            [DataMember(Name = "en", Order = 2)]
            public Dictionary<string, Dictionary<string, string>> EnglishUrls { get; set; }
                = new Dictionary<string, Dictionary<string, string>>();

            [DataMember(Name = "ru", Order = 3)]
            public Dictionary<string, Dictionary<string, string>> RussianUrls { get; set; }
                = new Dictionary<string, Dictionary<string, string>>();

            /// <summary>
            /// Only the English table is checked, so a table with no Russian entries still counts
            /// as usable.
            /// </summary>
            public bool IsValid() => EnglishUrls != null && EnglishUrls.Any();
        }

        private static readonly AsyncLock _lock = new AsyncLock();
        private static readonly string _urlCacheFilePath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            Constants.VENDOR_NAME, Constants.PRODUCT_NAME, "Cache/VideoUrls.json");

        /// <summary>
        /// Simple dictionary format reads and writes dictionaries as plain JSON objects keyed by
        /// name rather than as arrays of Key/Value pairs.
        /// </summary>
        private static readonly DataContractJsonSerializerSettings
            _json = new DataContractJsonSerializerSettings
                { EmitTypeInformation = EmitTypeInformation.Never, UseSimpleDictionaryFormat = true };

        private static readonly RegistryTime LastCheckDate
            = new RegistryTime(AppPaths.RegistryPaths.CustomDataKey, "LastOnlineCheckDate", TimeSettings.Default);

        /// <summary>
        /// Null means not yet resolved, and UpdateOnlineUrls tries again on the next call; once
        /// set, later calls skip all loading.
        /// </summary>
        public static VideoUrls CurrentUrls { get; set; }

        public static async Task<string> GetLocalizedUrlAsync(string filename)
        {
            // Awaited on every call, but after the first success it only takes the lock and
            // returns.
            await UpdateOnlineUrls();

            if (CurrentUrls == null)
                return null;

            try
            {
                var culture = SoldeVik.Utils.AL.ConfigurationManager.CurrentUiCulture;
                var source = CurrentUrls.EnglishUrls;

                // A Russian UI culture selects the Russian table, falling back to English when
                // that table is null.
                if (string.Equals(culture.TwoLetterISOLanguageName, Constants.LANG_RU, StringComparison.OrdinalIgnoreCase))
                    source = CurrentUrls.RussianUrls ?? CurrentUrls.EnglishUrls;

                if (source == null)
                    return null;

                Dictionary<string, string> products;

                if (!source.TryGetValue(filename, out products))
                    return null;

                var productCode = String.Format("{0}.{1}", 25, 0);

                // The highest key at or below productCode wins. With keys "24.0", "25.0" and
                // "26.0" the result is "25.0". With only "26.0" the result is null and the method
                // returns null.
                string er = products.Keys.OrderBy(x => x).LastOrDefault(x => String.Compare(x, productCode, StringComparison.OrdinalIgnoreCase) <= 0);

                if (er != null)
                {
                    return products[er];
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        private static async Task UpdateOnlineUrls()
        {
            using (await _lock.AcquireAsync())
            {
                if (CurrentUrls != null)
                    return;

                try
                {
                    VideoUrls newUrls = null;

                    // A check two days ago triggers a download. A check one hour ago uses only the
                    // cache file and the default.
                    if (LastCheckDate.Value.AddDays(1) < DateTime.UtcNow)
                    {
                        newUrls = await GetVideoUrls();

                        // Stamped even when the download yields nothing, so the next download
                        // attempt waits another day.
                        LastCheckDate.Value = DateTime.UtcNow;
                    }

                    var onlineUrlsFromFile = GetUrlsFromCacheFile();

                    if (newUrls != null && newUrls.IsValid())
                    {
                        if (onlineUrlsFromFile == null ||
                            !onlineUrlsFromFile.IsValid() ||
                            string.Compare(newUrls.FileVersion, onlineUrlsFromFile.FileVersion,
                                    StringComparison.OrdinalIgnoreCase) > 0)
                        {
                            UpdateUrlsCacheFile(JsonExtensions.ToJson(newUrls, _json));

                            CurrentUrls = newUrls;
                        }
                        else
                        {
                            CurrentUrls = onlineUrlsFromFile;
                        }
                    }
                    else if (onlineUrlsFromFile != null && onlineUrlsFromFile.IsValid())
                    {
                        CurrentUrls = onlineUrlsFromFile;
                    }
                    else
                    {
                        // The embedded default is never written to the cache file. If it fails to
                        // parse, CurrentUrls stays null.
                        CurrentUrls = DefaultOnlineVideoUrls;
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Network or parse failures surface as null, which makes UpdateOnlineUrls fall back to the
        /// cache file.
        /// </summary>
        private static async Task<VideoUrls> GetVideoUrls()
        {
            try
            {
                var jsonString = await DownloadString();

                return JsonExtensions.FromJson<VideoUrls>(jsonString, _json);
            }
            catch (Exception)
            {
            }

            return null;
        }

        private static VideoUrls DefaultOnlineVideoUrls
        {
            get
            {
                try
                {
                    return JsonExtensions.FromJson<VideoUrls>(ToolVideoLinks.VideoLinkText130, _json);
                }
                catch (Exception)
                {
                }

                return null;
            }
        }

        private static async Task<string> DownloadString()
        {
            var url = Constants.DOWNLOAD_VIDEO_JSON_URL;

            try
            {
                using (var webClient = new WebClient())
                {
                    // ConfigureAwait(false) lets the rest of the method run without returning to
                    // the caller's context.
                    return await webClient.DownloadStringTaskAsync(url)
                            .ConfigureAwait(false);
                }
            }
            catch (Exception er)
            {
                Logger.Error(er, "Support.DownloadString()");
            }

            return null;
        }

        private static void UpdateUrlsCacheFile(string fileString)
        {
            try
            {
                var dir = Path.GetDirectoryName(_urlCacheFilePath);

                // CreateDirectory also creates any missing parent folders under application data.
                if (!Directory.Exists(dir))
                    Directory.CreateDirectory(dir);

                // Overwrites any previous cache file in full.
                File.WriteAllText(_urlCacheFilePath, fileString);
            }
            catch (Exception)
            {
            }
        }

        private static VideoUrls GetUrlsFromCacheFile()
        {
            try
            {
                // A missing file returns null, and an unreadable or malformed file also ends in
                // null through the catch.
                if (File.Exists(_urlCacheFilePath))
                    return JsonExtensions.FromJson<VideoUrls>(File.ReadAllText(_urlCacheFilePath), _json);
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
