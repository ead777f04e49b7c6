/*
 * Polls subscribed GeoRSS feed URLs on a timer and raises an event naming the connections whose
 * feeds reported a change. Connections are grouped by URL, so several names share one subscription
 * entry and the request headers captured when that URL was first added. Each timer tick pings
 * every URL under the dictionary lock, gathers the names from successful pings, and keeps the
 * headers each ping returned for the next round. Notify is then raised outside the lock. The
 * constructor starts the timer, so polling begins as soon as an instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.Core.GeoRss
{
    public sealed class GeoRssNotifier
    {
        /// <summary>
        /// Notification parameters
        /// </summary>
        public sealed class Parameters
        {
            public Parameters()
            {
                Interval = 30000;
            }

            /// <summary>
            /// Notification interval in milliseconds
            /// </summary>
            [XmlElement("interval")]
            public int Interval
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Notification arguments
        /// </summary>
        public sealed class NotifyArgs
        {
            /// <summary>
            /// Feed names that were modified
            /// </summary>
            public IEnumerable<string> ModifiedFeeds
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Delegate for the notification event;
        /// invoked when at least one of the subscribed feeds
        /// has been modified
        /// </summary>
        public delegate void NotifyHandler(NotifyArgs args);
        /// <summary>
        /// Raised on the timer thread, not the caller's; one call carries the names from every URL
        /// whose ping succeeded in that tick.
        /// </summary>
        public event NotifyHandler Notify;

        private sealed class FeedSubscription
        {
            private IList<string> _names;
            private GeoRssFeed.RequestHeaders _headers;
            public IList<string> Names { get { return _names; } set { _names = value; } }
            public GeoRssFeed.RequestHeaders Headers { get { return _headers; } set { _headers = value; } }
        }

        /// <summary>
        /// Held in a field so the timer stays reachable as long as the notifier is.
        /// </summary>
        private Timer _timer;
        private Parameters _parameters;
        private static GeoRssNotifier _instance;

        public static GeoRssNotifier Instance
        {
            get
            {
                // Created on first access from GeoRssConnections.Instance.NotifierParameters;
                // later accesses return that same object.
                if (_instance == null)
                    _instance = new GeoRssNotifier(GeoRssConnections.Instance.NotifierParameters);
                return _instance;
            }
        }
        private Dictionary<string, FeedSubscription> _consumers = new Dictionary<string, FeedSubscription>();

        public GeoRssNotifier(Parameters parameters)
        {
            _parameters = parameters;
            // The first tick runs at once on a thread-pool thread, then every 300000 ms, which is
            // five minutes.
            _timer = new Timer(callback, null,
                0, // due immediately
                300000); // scheduled every 5 minutes
        }

        public void Reset(string connectionName = null)
        {
            // This is the same SyncRoot that AddConnection and the timer callback lock, so a reset
            // cannot interleave with a poll.
            lock (((System.Collections.ICollection)_consumers).SyncRoot)
            {
                if (!string.IsNullOrEmpty(connectionName))
                {
                    // Only the first URL whose list holds the name is changed, and List.Remove
                    // drops one occurrence; with names ["a","a"], Reset("a") leaves ["a"].
                    var consumer = _consumers.Where(x => x.Value.Names.Contains(connectionName))
                                             .Select(x => x.Key)
                                             .FirstOrDefault();
                    if (consumer == null)
                        return;

                    _consumers[consumer].Names.Remove(connectionName);
                    // A URL left with no names is dropped and is no longer pinged.
                    if (!_consumers[consumer].Names.Any())
                        _consumers.Remove(consumer);
                }
                else
                    _consumers.Clear();
            }
        }

        public void AddConnection(GeoRssConnection connection)
        {
            lock (((System.Collections.ICollection)_consumers).SyncRoot)
            {
                var name = connection.Name;
                var url = connection.Url;
                FeedSubscription goConsumer;
                // Headers are fetched only when a URL is first seen; later connections to it reuse
                // them.
                if (!_consumers.TryGetValue(url, out goConsumer))
                {
                    goConsumer = new FeedSubscription()
                    {
                        Names = new List<string>(),
                        Headers = GeoRssFeed.GetRequestHeaders(url)
                    };
                    _consumers[url] = goConsumer;
                }
                // Duplicate names are not rejected, so each needs its own Reset call.
                goConsumer.Names.Add(name);
            }
        }

        private void callback(object obj)
        {
            var modified = new List<string>();
            lock (((System.Collections.ICollection)_consumers).SyncRoot)
            {
                foreach (var pair in _consumers)
                {
                    // Pinging happens inside the lock, so AddConnection and Reset wait until the
                    // whole round ends.
                    var result = GeoRssFeed.Ping(pair.Key, pair.Value.Headers, null);
                    // A failed ping keeps the previous headers, so the next round retries with
                    // them.
                    if (!result.Ok)
                        continue;

                    modified.AddRange(pair.Value.Names);
                    pair.Value.Headers = result.Headers;
                }
            }
            if (!modified.Any())
                return;

            // Copying the delegate first keeps an unsubscribe between the null check and the call
            // from invoking null.
            var evt = Notify;
            if (evt != null)
                evt(new NotifyArgs()
                {
                    ModifiedFeeds = modified
                });
        }
    }
}
