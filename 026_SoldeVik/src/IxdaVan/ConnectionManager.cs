using System;
using System.Collections.Generic;
using ESRI.ArcGIS.SystemUI;


namespace IxdaVan
{
     internal class ConnectionManager
        {
            private static ConnectionManager instance;
            private const string DefaultPortalUrl = "https://www.arcgis.com";

            /// <summary>Provides access to the <see cref="T:ArcGISOnline.PortalService" /> class.</summary>
            /// <returns>The <see cref="T:ArcGISOnline.PortalService" /> class.</returns>
            public static ConnectionManager Instance
            {
                get
                {
                    if (instance == null) instance = new ConnectionManager();
                    return ConnectionManager.instance;
                }
            }

            private readonly object syncRoot = new object();
            private Dictionary<string, ArcGisSession> connections = new Dictionary<string, ArcGisSession>(new UrlComparer());

            private ConnectionManager()
            {
            }

            /// <summary>
            /// Brings the URI provided into the form used for ArcGIS Online portal addresses.
            /// </summary>
            /// <returns>The normalized URI.</returns>
            /// <param name="uri">The URI to be checked.</param>
            /// <exception cref="T:System.ArgumentException">URI is invalid.</exception>
            private Uri NormalizeUri(Uri uri)
            {var text = uri.ToString();
              string normalized = text.TrimEnd(new char[1] { '/' }) + StringLookup.Decrypt("", 62845);
              try
              {
                uri = new Uri(normalized);
                return uri;
              }
              catch
              {
                throw new ArgumentException(StringLookup.Decrypt("", 58730));
              }
            }

        /// <summary>
        /// Fetches a <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGIS.Portal" /> instance within the same
        /// logged-in session in ArcMap, ArcCatalog, or ArcGlobe.
        /// </summary>
        /// <returns>
        /// A <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGIS.Portal" /> instance within the same
        /// logged-in session in ArcMap, ArcCatalog, or ArcGlobe, or null.
        /// </returns>
        public ArcGisSession GetCurrentConnection()
            {
                try
                {
                  var url = GetSignOnUrl();
                  if (string.IsNullOrEmpty(url)) return null;
                  return GetOrAddConnection(new Uri(url));
                }
                catch
                {
                  return null;
                }
            }

        /// <summary>Gets a list of portals in use by this machine.</summary>
        /// <returns>A list of <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGIS.Portal" /> objects.</returns>
        public IEnumerable<ArcGisSession> GetAllConnections()
        {
          return (IEnumerable<ArcGisSession>) new List<ArcGisSession>((IEnumerable<ArcGisSession>) connections.Values);
        }

        /// <summary>
        /// Creates or fetches a <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGIS.Portal" /> instance
        /// given a URI address.
        /// </summary>
        /// <returns>
        /// A <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGIS.Portal" /> instance.
        /// </returns>
        /// <param name="uri">The URI address of the portal.</param>
        /// <exception cref="T:System.ArgumentException">URI is invalid.</exception>
        public ArcGisSession GetOrAddConnection(Uri uri)
            {              
              uri = this.NormalizeUri(uri);
              foreach (ArcGisSession existing in connections.Values)
              {
                if (Uri.Compare(uri, existing.PortalUri, UriComponents.Host | UriComponents.Path | UriComponents.Query, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0)
                  return existing;
              }
              lock (syncRoot)
              {
                  ArcGisSession created = new ArcGisSession(uri);
                  connections.Add(uri.ToString(), created);
                  return created;
              }
            }


        private string GetSignOnUrl()
        {
          string url = StringLookup.Decrypt("", 59456);
          try
          {
            ArcGISSingleSignonClass ArcGISSingleSignonClass = new ArcGISSingleSignonClass();
            esriArcGISUri getUri = default(esriArcGISUri);
            ArcGISSingleSignonClass.GetURI(getUri, ref url);
            if (!string.IsNullOrEmpty(url))
            {
              if (url[url.Length - 1] == '/')              
              {
                url = url.Substring(0, url.Length - 1);                
              }
            }
            else
              url = StringLookup.Decrypt("", 59456);
          }
          catch{ }
          return url;
        }
}

}
