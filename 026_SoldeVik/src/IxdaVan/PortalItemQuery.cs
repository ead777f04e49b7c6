/*
 * Searches the current ArcGIS portal connection for web maps, map, feature and image services,
 * KML, WMS and WFS items that match the keywords, with optional owner and organization filters,
 * and gathers them page by page. Each request uses the session from ConnectionManager, and the
 * parameters for the next page come from the previous result.
 */
namespace IxdaVan
{
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;

    internal static class PortalItemQuery
    {
        /// <summary>
        /// Returns the items from every page requested, in the order the pages arrived; nStart is
        /// set only on the first request, and later pages take their start from the portal's
        /// follow-up query.
        /// </summary>
        public static async Task<PortalItem[]> FetchItemsAsync(string sKeyWords, string sOwner = "", string organization = "", int nStart = 0, int maxHits = 100)
        {
            ArcGisSession session = ConnectionManager.Instance.GetCurrentConnection();

            // Build query parameters
            var parameters = PortalQueryParameters.CreateForItemsOfTypes(new PortalItemType[] { PortalItemType.WebMap, PortalItemType.MapService, PortalItemType.FeatureService,
                    PortalItemType.ImageService, PortalItemType.KML, PortalItemType.WMS, PortalItemType.WFS }, sOwner, "", sKeyWords);

            parameters.OrganizationId = organization;

            int res = 100;
            // Page size is capped at 100: maxHits 250 gives 100 per request, while maxHits 40
            // gives 40.
            int nCount = Math.Min(maxHits, res);

            int nMaxHits = maxHits;

            parameters.Limit = nCount;
            parameters.StartIndex = nStart;

            EnvelopeClass extent = new EnvelopeClass() { XMin = 0, YMin = 0, XMax = 0, YMax = 0, SpatialReference = SpatialReferences.WGS84 };

            // Only add extent if it is a valid area
            if (!GeometryUtils.IsNullOrEmpty(extent) && ((IArea)extent).Area > 0)
                parameters.BoundingBox = extent;

            int nSearched = 0;

            List<PortalItem> AllItems = new List<PortalItem>();

            // Ends when the portal returns no follow-up query, or when the pages counted by nCount
            // reach nMaxHits; maxHits 250 allows at most three requests (nSearched 0, 100, 200),
            // and maxHits 0 or less skips the loop and returns an empty array.
            while (parameters != null && nSearched < nMaxHits)
            {
                var result = await AsyncPortalExtensions.SearchPortalItemsAsync(session, parameters);

                AllItems.AddRange(result.Items);

                // A null SecondaryQuery ends the loop on the next check.
                parameters = result.SecondaryQuery;

                nSearched += nCount;
            }

            return AllItems.ToArray();
        }

        public static string GetCurrentPortalUrl()
        {
            return ConnectionManager.Instance.GetCurrentConnection().PortalUri.ToString();
        }
    }
}
