/*
 * Connects the current portal connection to the GoTo tool system: it reads connection details and
 * the organization ID, turns fetched portal items into ArcGISOnlineItem records, and builds a link
 * that opens a portal item framed on the map's current extent. GetExtentUrlAsync takes the active
 * view's extent and asks the portal for the item's spatial reference. It then projects the extent
 * into that coordinate system and writes its bounds into a query string chosen by item type. The
 * only shared state is a lazily created active view provider that later calls reuse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json.Linq;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.GoTo;
using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;

using static IxdaVan.StringLookup;

namespace IxdaVan
{
    internal static class PortalService
    {
        #region fields

        /// <summary>
        /// Created on the first GetExtentUrlAsync call from the ArcMap document and reused
        /// afterwards; creation is not synchronized.
        /// </summary>
        private static GoToActiveViewProvider activeViewProvider;

        #endregion // fields

        #region methods

        public static string GetPortalUrl()
        {
            ArcGisSession current = ConnectionManager.Instance.GetCurrentConnection();

            ArcGisSession credential = current;
            // Yields null when there is no current connection, otherwise whatever GetAccessToken
            // returns.
            return credential == null ? null : credential.GetAccessToken();
        }

        /// <summary>
        /// Gets the organization ID of the current portal connection.
        /// </summary>
        /// <returns>Organization ID, or null when there is no usable connection.</returns>
        public static async Task<string> GetOrganizationIdAsync()
        {
            ArcGisSession current = ConnectionManager.Instance.GetCurrentConnection();

            ArcGisSession credential = current;
            if (credential == null)
                return null;

            // RequestToken runs only when the session is not signed in, because of short-circuit
            // evaluation; the method gives up only when that request's arep is false.
            if (!credential.IsSignedIn() && !credential.RequestToken().arep)
                return null;

            return (await AsyncPortalExtensions.GetPortalInfoAsync(credential)).OrganizationId;
        }

        /// <summary>
        /// startIndex and maxItems go straight to the fetch, so the result is one page of the
        /// user's content, at most maxItems long.
        /// </summary>
        public static async Task<ArcGISOnlineItem[]> QueryItemsAsync(string userName, string folder, string categories = "", string itemType = "", int startIndex = 0, int maxItems = 100)
        {
            // Get the returned array of PortalItems, which is the requested subrange of user's content.
            var portalItems = await PortalItemQuery.FetchItemsAsync(userName, categories, itemType, startIndex, maxItems);

            // Build a mapping of PortalItems to ArcGISOnlineItems needed by the GoTo system.
            var goToItems = new List<ArcGISOnlineItem>();

            for (int i = 0; i < portalItems.Length; i++)
            {
                var portalItem = portalItems[i];

                // A null or whitespace-only alias falls back to Name, so an alias of "  " shows
                // the item's Name as the caption.
                var alias = string.IsNullOrWhiteSpace(portalItem.Alias)
                    ? portalItem.Name
                    : portalItem.Alias;

                goToItems.Add(new ArcGISOnlineItem(portalItem.ID)
                {
                    Caption = alias.Trim(),
                    IsPublic = portalItem.Access == PortalAccess.Public,
                    Description = portalItem.Description.Trim(),
                    Summary = portalItem.Summary.Trim(),
                    ThumbnailPath = portalItem.ThumbnailPath,
                    Group = portalItem.FolderID,
                    Tags = portalItem.ItemTags.Select(x => x.Trim()),
                    PortalItemType = (int) portalItem.PortalItemType
                });
            }

            return goToItems.ToArray();
        }

        public static async Task<string> GetExtentUrlAsync(string portalItemId, int itemType)
        {
            IEnvelope extent;

            if (activeViewProvider == null)
                activeViewProvider = new GoToActiveViewProvider(ArcGisUtils.ArcMapDocument);

            IActiveView view = activeViewProvider.View;

            if (view != null)
                extent = view.Extent;
            else
                extent = null;

            // Without an active view or an extent there are no bounds to put in a link, so no URL
            // is produced.
            if (extent == null)
                return null;

            var current = ConnectionManager.Instance.GetCurrentConnection();

            Uri portalUri = current.PortalUri;
            string token = current.GetAccessToken();

            // Stays 0 unless the portal lookup below succeeds, and 0 selects the WGS 84 default
            // later.
            int wkid = 0;

            try
            {
                StringBuilder queryBuilder = new StringBuilder(Decrypt("", 60109));
                // The token is appended only when it is non-empty, so anonymous connections send
                // the base query alone.
                if (!string.IsNullOrEmpty(token))
                    queryBuilder.Append(Decrypt("", 58980)).Append(token);

                UriBuilder uriBuilder = new UriBuilder(portalUri)
                {
                    Path = Decrypt("", 63592) + portalItemId + Decrypt("", 62565),
                    Query = queryBuilder.ToString()
                };

                using (var client = new HttpClient())
                {
                    var from = uriBuilder.Uri.ToString();

                    var response = await client.GetAsync(from);

                    string result = await response.Content.ReadAsStringAsync();

                    JObject jsonOutput = JObject.Parse(result);

                    JToken data = jsonOutput[Decrypt("", 58629)];

                    var o = data == null ? null : data[Decrypt("", 61218)];

                    // Convert.ToInt32 turns a null token into 0, so a response without the
                    // expected properties also leads to the default.
                    wkid = Convert.ToInt32(o);
                }
            }
            catch (Exception)
            {
            }

            // Default to WGS 84
            IGeographicCoordinateSystem gcs = SpatialReferences.WGS84;

            // A nonzero wkid replaces the default with the geographic coordinate system built from
            // it.
            if (wkid != 0)
                gcs = SpatialReference.GetGcs(SpatialReferenceBuilder.CreateSpatialReference(wkid));

            // The view extent is projected into gcs, and the projected bounds are what the link
            // carries.
            var envelope = GeometryUtils.CloneAndProject<IEnvelope>(extent, gcs);

            // Invariant culture keeps '.' as the decimal separator, so 12.5 is never written as
            // "12,5" under a culture that uses commas.
            var xMin = envelope.XMin.ToString(CultureInfo.InvariantCulture);

            var xMax = envelope.XMax.ToString(CultureInfo.InvariantCulture);

            var yMin = envelope.YMin.ToString(CultureInfo.InvariantCulture);

            var yMax = envelope.YMax.ToString(CultureInfo.InvariantCulture);

            UriBuilder argisonlineBuilder;

            // Both branches use the same path and list the bounds in the order xMin, yMin, xMax,
            // yMax. They differ only in the query prefix placed before the item ID.
            if (itemType == 88)
            {
                argisonlineBuilder = new UriBuilder(portalUri);
                argisonlineBuilder.Path = Decrypt("", 61827);
                argisonlineBuilder.Query = Decrypt("", 63544) + portalItemId + Decrypt("", 60675) + xMin + Decrypt("", 60388) + yMin + Decrypt("", 60388) + xMax + Decrypt("", 60388) + yMax;
                return argisonlineBuilder.Uri.ToString();
            }

            // These item types share the second query prefix; any other type falls through to
            // null.
            if (itemType == 32 || itemType == 18 || itemType == 47 || itemType == 16 || itemType == 41 || itemType == 39 || itemType == 85 || itemType == 86 || itemType == 87)
            {
                argisonlineBuilder = new UriBuilder(portalUri);
                argisonlineBuilder.Path = Decrypt("", 61827);
                argisonlineBuilder.Query = Decrypt("", 63384) + portalItemId + Decrypt("", 60675) + xMin + Decrypt("", 60388) + yMin + Decrypt("", 60388) + xMax + Decrypt("", 60388) + yMax;
                return argisonlineBuilder.Uri.ToString();
            }

            return null;
        }

        #endregion methods
    }
}
