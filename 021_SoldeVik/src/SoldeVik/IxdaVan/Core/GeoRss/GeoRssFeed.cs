using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    /// <summary>
    /// Holds a GeoRSS feed
    /// </summary>
    public sealed partial class GeoRssFeed : SyndicationFeed
    {
        // http header keys
        private const string _eTag = "ETag";
        private const string _ifNoneMatch = "If-None-Match";
        private const string _lastModified = "Last-Modified";

        // atom tag names
        private const string _nameTag = "title";

        private static Dictionary<string, GeoRssFeed> _feeds = new Dictionary<string, GeoRssFeed>();

        private static Dictionary<string, ConnectionState> _feedsStateDictionary = new Dictionary<string, ConnectionState>();

        private XtEnvelope _envelope;

        // Overridden methods from base class

        /// <summary>
        /// Writes attributes to the underlying XmlWriter
        /// </summary>
        /// <param name="writer">The writer</param>
        /// <param name="version">The feed version</param>
        protected override void WriteAttributeExtensions(XmlWriter writer, string version)
        {
            base.WriteAttributeExtensions(writer, version);

            writer.WriteAttributeString(XmlNames.NamespaceNames.Prefixes.XmlnsPrefix, _xt, null, _xtNamespace);
            writer.WriteAttributeString(XmlNames.NamespaceNames.Prefixes.XmlnsPrefix, _gml, null, _gmlNamespace);
            writer.WriteAttributeString(XmlNames.NamespaceNames.Prefixes.XmlnsPrefix, _georss, null, _georssNamespace);
        }

        /// <summary>
        /// Creates a new Atom entry document
        /// </summary>
        /// <returns>The created atom entry</returns>
        protected override SyndicationItem CreateItem()
        {
            return new GeoRssEntry();
        }

        /// <summary>
        /// Gets an IEnumerable that represents the geometry collection of the feed
        /// </summary>
        public IEnumerable<GeoRssGeometry> Geometries
        {
            get { return Items.Cast<GeoRssEntry>().SelectMany(entry => entry.Geometries); }
        }

        /// <summary>
        /// Gets the coordinate system of the feed
        /// </summary>
        public GeoRssCoordinateSystem CoordinateSystem
        {
            get
            {
                IEnumerable<GeoRssEntry> entries = Items.Cast<GeoRssEntry>();
                return !entries.Any() ? GeoRssCoordinateSystem.Default : entries.First().CoordinateSystem;
            }
        }

        /// <summary>
        /// Gets the reference system of the feed
        /// </summary>
        public IXtSpatialReference SpatialReference
        {
            get
            {
                IEnumerable<GeoRssEntry> entries = Items.Cast<GeoRssEntry>();
                return !entries.Any() ? GeoRssEntry.DefaultSpatialReference : entries.First(e => e.SpatialReference != null).SpatialReference;
            }
        }

        /// <summary>
        /// Gets the extent of the feed
        /// </summary>
        public XtEnvelope Extent
        {
            get
            {
                if (_envelope != null) return _envelope;

                GeoRssGeometry.SimpleExtent extent = GeoRssGeometry.SimpleExtent.GetTotalExtent(Items.OfType<GeoRssEntry>().Where(entry => entry.Geometries.Any()).Select(entry => entry.Extent));
                _envelope = new XtEnvelope
                {
                    SpatialReference = SpatialReference,
                    XMin = extent.XMin,
                    XMax = extent.XMax,
                    YMin = extent.YMin,
                    YMax = extent.YMax
                };
                return _envelope;
            }
        }

        /// <summary>
        /// Gets an IDictionary that represents the ActiveFeeds collection
        /// </summary>
        public static IDictionary<string, GeoRssFeed> ActiveFeeds { get { return _feeds; } }

        /// <summary>
        /// Gets an IDictionary that represents a mapping from feed names to their <see cref="ConnectionState"/>
        /// </summary>
        public static IDictionary<string, ConnectionState> FeedsStates { get { return _feedsStateDictionary; } }

        /// <summary>
        /// Represents the format of the feed
        /// </summary>
        public GeoRssFeedFormat? Format
        {
            get
            {
                GeoRssEntry entry = Items.Cast<GeoRssEntry>().FirstOrDefault();
                return entry == null ? (GeoRssFeedFormat?)null : entry.Format;
            }
        }

        /// <summary>
        /// Saves the current GeoRssFeed as an Atom 1.0 feed using the specified format to the given file
        /// </summary>
        /// <param name="format">The georss format</param>
        /// <param name="fileName">The file name</param>
        public void Save(GeoRssFeedFormat format, string fileName)
        {
            GeoRssEntry.SaveFormat = format;
            using (XmlWriter writer = XmlWriter.Create(fileName)) SaveAsAtom10(writer);
        }

        /// <summary>
        /// Reads a feed via the given uri
        /// </summary>
        /// <param name="uri">The requested uri</param>
        /// <returns>An initialized GeoRssFeed via the given uri</returns>
        public static GeoRssFeed Read(string uri)
        {
            try
            {
                string url = UriUtilities.Normalize(uri);

                if (string.IsNullOrEmpty(url))
                    return null;

                using (XmlReader xmlReader = new DateTimeXmlReader(url))
                    return Load<GeoRssFeed>(xmlReader);
            }
            catch
            {
                Logger.Error("The given url could not be downloaded or loaded because it is not supported or is incorrect.");
                return null;
            }
        }

        /// <summary>
        /// Determines whether the given uri contains a valid GeoRSS feed
        /// </summary>
        /// <param name="uri">The requested uri</param>
        /// <returns>True if the given uri contains a valid GeoRSS feed</returns>
        public static bool IsGeoRss(string uri)
        {
            try
            {
                string url = UriUtilities.Normalize(uri);

                if (string.IsNullOrEmpty(url))
                    return false;

                using (XmlReader xmlReader = XmlReader.Create(url))
                    return IsGeoRss(xmlReader);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the <see cref="RequestHeaders"/> of the current feed
        /// </summary>
        /// <param name="uri">The uri</param>
        /// <returns>The <see cref="RequestHeaders"/> of the current feed at the given uri</returns>
        internal static RequestHeaders GetRequestHeaders(string uri)
        {
            if (!UriUtilities.IsValid(uri)) return null;

            string url = UriUtilities.Normalize(uri);
            if (string.IsNullOrEmpty(url)) return null;

            // local feed -> lastModified = Now, etag = null
            if (UriUtilities.IsLocal(url)) return new RequestHeaders { LastModified = DateTime.Now, ETag = null };

            // remote feed -> fetch headers
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)GetRequest(url).GetResponse())
                    return GetRequestHeaders(response);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Pings the GeoRSS feed on the given uri
        /// </summary>
        /// <param name="uri">The requested uri to ping</param>
        /// <param name="currentFeedHeaders">The current headers describing the feed</param>
        /// <param name="actionWithResponseStream">The action to execute with the response</param>
        /// <returns>Whether ping was successful</returns>
        public static PingResult Ping(string uri, RequestHeaders currentFeedHeaders, Action<Stream> actionWithResponseStream)
        {
            if (!UriUtilities.IsValid(uri)) return PingResult.Fail;

            string url = UriUtilities.Normalize(uri);
            if (string.IsNullOrEmpty(url)) return PingResult.Fail;

            return UriUtilities.IsLocal(url) ?
                PingLocal(url, currentFeedHeaders, actionWithResponseStream) :
                PingRemote(url, currentFeedHeaders, actionWithResponseStream);
        }

        /// <summary>
        /// Gets the name of the feed on the given <paramref name="uri"/>
        /// </summary>
        /// <param name="uri">The uri</param>
        /// <returns>The name of the feed on the given uri</returns>
        public static string GetName(string uri)
        {
            string name = null;
            return Ping(uri, null, stream => name = GetName(stream)).Ok ? name : null;
        }

        /// <summary>
        /// Invalidates the feed for the given feed name
        /// </summary>
        /// <param name="feedName">The name of the feed to invalidate</param>
        public static void InvalidateFeed(string feedName)
        {
            _feeds[feedName] = null;

            if (!_feedsStateDictionary.ContainsKey(feedName))
                _feedsStateDictionary.Add(feedName, ConnectionState.Normal);
        }

        /// <summary>
        /// Creates georss connection files to the specified location and returns whether all
        /// requested connections were created. Only grouped georss files are handled in one
        /// pass, so that editing feeds would not cause unexpected behaviour.
        /// </summary>
        /// <param name="connections">The connections to create</param>
        /// <returns>The combined result of all created connections</returns>
        public static CreateConnectionsResult CreateConnections(params GeoRssConnection[] connections)
        {
            Logger.Info("Starting to create georss connections...");
            var result = new CreateConnectionsResult(true);
            foreach (CreateConnectionsResult createConnectionsResult in connections.GroupBy(c => c.Url).Select(CreateConnections))
            {
                result.Ok &= createConnectionsResult.Ok;
                foreach (var error in createConnectionsResult.Errors)
                    result.Errors.Add(error);
            }

            // return operation status
            Logger.Info("Operation completed successfully.");
            return result;
        }

        /// <summary>
        /// Deletes the georss connection for the given feed name
        /// </summary>
        /// <param name="feedName">The name of the feed that should be deleted</param>
        public static void DeleteConnection(string feedName)
        {
            File.Delete(GetFilePath(feedName));
            GeoRssConnections.Instance.DeleteConnection(feedName);
            GeoRssNotifier.Instance.Reset(feedName);
            _feeds.Remove(feedName);
            _feedsStateDictionary.Remove(feedName);
        }

        /// <summary>
        /// Gets the georss connection file path for the given feed name
        /// </summary>
        /// <param name="feedName">The feed name</param>
        /// <returns>The georss connection file path</returns>
        public static string GetFilePath(string feedName)
        {
            return Path.Combine(GeoRssConnections.GeoRssConnectionsFolderPath,
                string.Format("{0}.{1}", feedName, GeoRssConnections.ConnectionFileExtension));
        }

        /// <summary>
        /// Determines whether the given xml connects to a GeoRSS feed
        /// </summary>
        /// <param name="reader">The requested xml representation of a feed</param>
        private static bool IsGeoRss(XmlReader reader)
        {
            try
            {
                reader.MoveToContent();
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string xtValue = reader.GetAttribute(_xt, _xmlns);
                    string georssValue = reader.GetAttribute(_georss, _xmlns);

                    return xtValue == _xtNamespace || georssValue == _georssNamespace;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Processes a <see cref="IGrouping{TKey,TElement}"/> of <see cref="GeoRssConnection"/> entries structure
        /// </summary>
        /// <param name="connectionGroup">The <see cref="IGrouping{TKey,TElement}"/> of georss connections</param>
        private static CreateConnectionsResult CreateConnections(IGrouping<string, GeoRssConnection> connectionGroup)
        {
            Logger.Info("Connection to {0} latest service feed information...", connectionGroup.Key);
            if (!connectionGroup.Any())
            {
                Logger.Info("No new georss files to create. Skipping this feed...");
                return new CreateConnectionsResult(true);
            }

            // Ensure feed is valid. If not, don't create any connections
            if (!Ping(connectionGroup.Key, null, null).Ok)
            {
                Logger.Error("Feed was invalid. No georss files are created.");
                return new CreateConnectionsResult(false)
                {
                    Errors = connectionGroup.ToDictionary(c => c.Name, c => "Feed was invalid.")
                };
            }

            string featuresFile = null;
            try
            {
                XDocument xDoc = null;
                using (XmlReader reader = XmlReader.Create(UriUtilities.Normalize(connectionGroup.Key)))
                {
                    xDoc = XDocument.Load(reader);
                    featuresFile = Path.GetTempFileName();
                    xDoc.Save(featuresFile);
                }
                Logger.Info("Service transported into temp file sucessfully.");

                // Feed could not be loaded
                if (xDoc == null)
                {
                    Logger.Error("Feed could not be loaded. No georss files are created.");
                    return new CreateConnectionsResult(false)
                    {
                        Errors = connectionGroup.ToDictionary(c => c.Name, c => "Feed was invalid.")
                    };
                }

                // Create a file for each connection
                foreach (GeoRssConnection connection in connectionGroup)
                {
                    Logger.Info("Creating georss file for {0} -> {1}...", connection.Url, connection.Name);
                    GeoRssNotifier.Instance.Reset(connection.Name); // Set out of sync for refresh
                    File.Copy(featuresFile, GetFilePath(connection.Name), true);

                    // invalidate feed, such that memory and file system are synchronised
                    InvalidateFeed(connection.Name);

                    GeoRssNotifier.Instance.AddConnection(connection);
                    Logger.Info("Creation completed.");
                }

                Logger.Info("GeoRSS file creation completed.");
                return new CreateConnectionsResult(true);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Creating georss files failed completely.");
                return new CreateConnectionsResult(false)
                {
                    Errors = connectionGroup.ToDictionary(c => c.Name, c => ex.Message)
                };
            }
            finally
            {
                // cleanup
                if (!string.IsNullOrEmpty(featuresFile))
                    File.Delete(featuresFile);
            }
        }

        /// <summary>
        /// Pings a local GeoRSS feed at the given uri
        /// </summary>
        /// <param name="uri">The requested uri to ping</param>
        /// <param name="currentFeedHeaders">The current headers describing the feed</param>
        /// <param name="actionWithResponseStream">The action to execute with the response</param>
        private static PingResult PingLocal(string uri, RequestHeaders currentFeedHeaders, Action<Stream> actionWithResponseStream)
        {
            var result = new PingResult { Ok = currentFeedHeaders == null };
            try
            {
                if (actionWithResponseStream != null)
                    using (FileStream stream = File.OpenRead(uri))
                        actionWithResponseStream(stream);
                return result;
            }
            catch
            {
                result.Ok = false;
                return result;
            }
        }

        /// <summary>
        /// Pings a remote GeoRSS feed at the given uri
        /// </summary>
        /// <param name="uri">The uri</param>
        /// <param name="currentFeedHeaders">The current headers describing the feed</param>
        /// <param name="actionWithResponseStream">The action to execute with the response</param>
        /// <returns>Whether the ping was successful</returns>
        private static PingResult PingRemote(string uri, RequestHeaders currentFeedHeaders, Action<Stream> actionWithResponseStream)
        {
            var result = new PingResult { Ok = false, Headers = currentFeedHeaders };
            try
            {
                HttpWebRequest request = GetRequest(uri);
                if (request == null) return result;

                // if headers provided -> ping conditionally
                if (currentFeedHeaders != null)
                {
                    request.IfModifiedSince = currentFeedHeaders.LastModified;
                    request.Headers.Set(_ifNoneMatch, currentFeedHeaders.ETag);
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode != HttpStatusCode.OK) // cannot contain new information
                    {
                        response.Close();
                        return result;
                    }

                    result.Headers = GetRequestHeaders(response); // update the result headers to the new feed

                    using (Stream stream = response.GetResponseStream())
                    {
                        if (actionWithResponseStream != null)
                            actionWithResponseStream(stream);
                        stream.Close();
                    }
                    response.Close();
                }

                result.Ok = true;
                return result;
            }
            catch
            {
                result.Ok = false;
                return result;
            }
        }

        /// <summary>
        /// Gets the name from the given GeoRSS feed stream
        /// </summary>
        /// <param name="stream">The GeoRSS feed stream</param>
        private static string GetName(Stream stream)
        {
            try
            {
                using (XmlReader reader = XmlReader.Create(stream))
                {
                    return reader.ReadToFollowing(_nameTag) ? reader.ReadElementString() : null;
                }
            }
            catch
            {
                // stream contained bad xml, ignore and return null
                return null;
            }
        }

        /// <summary>
        /// Gets an initialized <see cref="HttpWebRequest"/>
        /// </summary>
        /// <param name="url">The url to get an <see cref="HttpWebRequest"/> for</param>
        private static HttpWebRequest GetRequest(string url)
        {
            var request = WebRequest.Create(url) as HttpWebRequest;
            if (request == null) return null;

            // prompt
            request.Timeout = 10000;

            // else hang
            request.KeepAlive = false;
            request.CachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);
            request.Pipelined = false;
            request.ServicePoint.MaxIdleTime = 0;
            request.ServicePoint.ConnectionLeaseTimeout = 0;

            return request;
        }

        /// <summary>
        /// Gets the <see cref="RequestHeaders"/> of the given <see cref="HttpWebResponse"/>
        /// </summary>
        /// <param name="response">The <see cref="HttpWebResponse"/> to retrieve the and initialize the request headers for</param>
        /// <returns>An initialised <see cref="RequestHeaders"/> containing the request headers of the <see cref="HttpWebResponse"/></returns>
        private static RequestHeaders GetRequestHeaders(HttpWebResponse response)
        {
            DateTime lastModified;
            return !DateTime.TryParse(response.Headers.Get(_lastModified), out lastModified) ?
                null : new RequestHeaders { LastModified = lastModified, ETag = response.Headers.Get(_eTag) };
        }

        public sealed class RequestHeaders
        {
            public DateTime LastModified { get; set; }
            public string ETag { get; set; }
        }

        public sealed class PingResult
        {
            public bool Ok { get; set; }
            public RequestHeaders Headers { get; set; }

            public static readonly PingResult Fail = new PingResult();
        }
        public sealed class CreateConnectionsResult
        {
            public CreateConnectionsResult(bool ok)
            {
                Errors = new Dictionary<string, string>();
                Ok = ok;
            }

            public bool Ok { get; set; }

            public IDictionary<string, string> Errors { get; set; }
        }

        public sealed class FeedInfo
        {
            private IEnumerable<string> _links = Enumerable.Empty<string>();

            private IEnumerable<string> _authors = Enumerable.Empty<string>();

            /// <summary>
            /// The feed's title
            /// </summary>
            public string Title { get; set; }

            /// <summary>
            /// The feed's identifier
            /// </summary>
            public string Id { get; set; }

            /// <summary>
            /// The feed's sources
            /// </summary>
            public IEnumerable<string> Links { get { return _links; } set { _links = value; } }

            /// <summary>
            /// The feed's authors
            /// </summary>
            public IEnumerable<string> Authors { get { return _authors; } set { _authors = value; } }
        }
        public enum ConnectionState { Normal, NewData, Invalid }
    }
}
