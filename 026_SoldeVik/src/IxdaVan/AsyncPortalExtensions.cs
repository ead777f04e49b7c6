/*
 * Extension methods on ArcGisSession that query the portal over HTTP and turn JSON replies into
 * typed results. Each method refreshes the session first and builds a query string that ends with
 * the session's access token when there is one. It then downloads text from a path under PortalUri
 * through ContentDownloader and deserializes it with JavaScriptSerializer. GetPortalInfoAsync
 * hands a raw dictionary to PortalInfo.LoadFrom. SearchPortalItemsAsync maps each search result to
 * a PortalItem and returns a page with a follow-up query for the next start index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Globalization;
using System.Web.Script.Serialization;
using SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline;


namespace IxdaVan
{
          internal static class AsyncPortalExtensions
            {
                /// <summary>Returns information about the portal.</summary>
                /// <returns>
                /// A <see cref="T:SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline.PortalInfo" /> instance
                /// containing information about the portal.
                /// </returns>
                /// <param name="session">The portal to request information about.</param>
                /// <exception cref="T:System.Net.Http.HttpRequestException">The request fails.</exception>
                public static async Task<PortalInfo> GetPortalInfoAsync(this ArcGisSession session)
                {
                  // Refresh runs before GetAccessToken is read below, so the query is built from
                  // the refreshed session.
                  session.Refresh();
                  var portalInfo = new PortalInfo();
                  CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
                  StringBuilder query = new StringBuilder();
                  // The UI culture name, such as en-US, goes into the query, so the request
                  // carries the calling thread's UI culture rather than CurrentCulture.
                  query.Append(StringLookup.Decrypt("", 58677)).Append(culture.Name);
                  query.Append(StringLookup.Decrypt("", 62248));
                  string token = session.GetAccessToken();
                  // A null or empty token leaves the token parameter out completely instead of
                  // sending it empty.
                  if (!String.IsNullOrEmpty(token))
                    query.Append(StringLookup.Decrypt("", 58980)).Append(token);
                  string json = 
                    await ContentDownloader.DownloadTextAsync(new UriBuilder(session.PortalUri) { Path = StringLookup.Decrypt("", 60101), Query = query.ToString()}.ToString());
                  Dictionary<string, object> values = new JavaScriptSerializer().Deserialize<Dictionary<string, object>>(json);
                  // A reply that deserializes but contains this key counts as a failure, and the
                  // raw JSON becomes the exception message.
                  if (values.ContainsKey(StringLookup.Decrypt("", 63611)))
                  {
                    values.Clear();
                    throw new HttpRequestException(json);
                  }
                  // LoadFrom receives both the parsed dictionary and the raw JSON, and its return
                  // value is what the caller gets.
                  PortalInfo result = portalInfo.LoadFrom(session, values, json);
                  values.Clear();
                  return result;
                }

        /// <summary>
        /// Gets a list of <see cref="T:ArcGISOnline.PortalItem" /> objects representing content hosted on
        /// the portal given a list of query parameters.
        /// </summary>
        /// <returns>
        /// A list of <see cref="T:ArcGISOnline.PortalItem" /> object representing content hosted on
        /// the portal given a list of query parameters.
        /// </returns>
        /// <param name="queryParameters">A list of query parameters.</param>
        /// <exception cref="T:System.ArgumentNullException">Query parameters are not provided.</exception>
        /// <exception cref="T:System.Exception">Query fails.</exception>
                public static async Task<SearchPage<PortalItem>> SearchPortalItemsAsync(this ArcGisSession session, PortalQueryParameters queryParameters)
                {
                  session.Refresh();
                  // The null check follows Refresh, so a null argument still refreshes the session
                  // before throwing.
                  if(queryParameters == null)
                    throw new System.ArgumentNullException(StringLookup.Decrypt("", 61153), StringLookup.Decrypt("", 59720));
                  // ValidateBoundingBox runs before SearchQuery is read, so its checks apply
                  // before the query string is built.
                  queryParameters.ValidateBoundingBox();
                  string searchQuery = queryParameters.SearchQuery;
                  StringBuilder query = new StringBuilder(searchQuery + StringLookup.Decrypt("", 62248));
                  string token = session.GetAccessToken();
                  if (!String.IsNullOrEmpty(token))
                    query.Append(StringLookup.Decrypt("", 58980)).Append(token);
                  string json = await ContentDownloader.DownloadTextAsync(new UriBuilder(session.PortalUri) { Path = StringLookup.Decrypt("", 59655), Query = query.ToString() }.ToString()); 

                  OnlineResponse response = new JavaScriptSerializer().Deserialize<OnlineResponse>(json);
                  // A null deserialization result becomes an empty page with TotalCount 0 and no
                  // follow-up query, not an exception.
                  if (response == null)
                    return new SearchPage<PortalItem> { PrimaryQuery = queryParameters, SecondaryQuery = null, TotalCount = 0, Items = new System.Collections.Generic.List<PortalItem>() };
                  response.Validate();
                  List<PortalItem> items = new List<PortalItem>();
                  string portalUrl = session.PortalUri.AbsoluteUri;
                  foreach (var result in response.Results)
                  {
                    // An exception while mapping a single result drops only that item and the loop
                    // continues, so Items can hold fewer entries than Results.
                    try
                    {
                      string id = result.Id;
                      var tags = result.Tags;
                      string access = result.Access;
                      var item = new PortalItem();
                      item.Alias = result.Alias != null ? result.Alias : "";
                      item.Name = result.Title != null ? result.Title : "";
                      item.Description = result.Description != null ? result.Description : "";
                      item.Summary = result.Snippet != null ? result.Snippet : "";
                      item.Tags = String.Join(StringLookup.Decrypt("", 60992), tags);
                      item.ItemTags = tags.ToArray();
                      // The thumbnail address is plain concatenation: AbsoluteUri, a fixed
                      // segment, the id, another fixed segment, then Thumbnail, with no escaping.
                      item.ThumbnailPath = portalUrl + StringLookup.Decrypt("", 63592) + id + StringLookup.Decrypt("", 62675) + result.Thumbnail;
                      item.ID = id;
                      item.FolderID = result.FolderId != null ? result.FolderId : string.Empty;
                      item.PortalItemType = PortalQueryParameters.ParseItemType(result.Type);
                      // A missing or empty access value defaults to Private, and any other text
                      // goes through EnumMapper.
                      item.Access = string.IsNullOrEmpty(access) ? PortalAccess.Private : EnumMapper<PortalAccess>.Parse(access);

                      PortalItem portalItem = item;
                        items.Add(portalItem);  
                    }
                    catch { }
                  }
                  PortalQueryParameters nextQuery = null;
                  // A positive NextStart means more results. Only the clone's StartIndex is set,
                  // and a zero or negative value leaves SecondaryQuery null.
                  if (response.NextStart > 0)
                  {
                    nextQuery = queryParameters.Clone();
                    nextQuery.StartIndex = response.NextStart;
                  }

                  var page = new SearchPage<PortalItem>();
                  // TotalCount is the server's total, not items.Count, which can be smaller after
                  // skipped results.
                  page.PrimaryQuery = queryParameters; page.SecondaryQuery = nextQuery; page.TotalCount = response.Total; page.Items = (IReadOnlyList<PortalItem>) items;
                  return page;
                }
            }
}
