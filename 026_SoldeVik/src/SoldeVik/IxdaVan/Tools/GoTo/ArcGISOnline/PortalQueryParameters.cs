/*
 * Builds the parameters for a portal item search and turns them into either one combined query
 * string (SearchQuery) or a set of named request values (ToParameterDictionary). The static
 * factory methods check their arguments first. They then pass them to CreateSearchQuery, which
 * joins type, id, group, owner and free-text clauses into the query text given to a constructor.
 * ItemTypeKeyword and ParseItemType convert between PortalItemType values and the type names used
 * in that text. Every constructor chains to the parameterless one, so an instance starts with
 * ascending order, start index 1 and limit 10. Clone copies every property into a new instance.
 */
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
{
	/// <summary>
	/// Represents the parameters to use when querying the <see cref="PortalHelper"/>.
	/// </summary>
	public class PortalQueryParameters
	{
		/// <summary>
		/// Raw query text. It may be null; both SearchQuery and ToParameterDictionary treat null as
		/// an empty string.
		/// </summary>
		private string query;
		private string sortField;
		private PortalQuerySortOrder sortOrder;
		private int startIndex;
		private int limit;
		/// <summary>
		/// Backs OrganizationId, not an owner filter. Owner filtering is written into the query
		/// text by CreateSearchQuery's owner clause instead.
		/// </summary>
		private string ownerId;
		/// <summary>
		/// Null means no extent filter. Nothing here checks the spatial reference when the box is
		/// set; that check is in ValidateBoundingBox.
		/// </summary>
		private IEnvelope boundingBox;

		#region Public Properties

		/// <summary>
		/// Gets the search query.
		/// </summary>
		/// <remarks>See http://resources.arcgis.com/en/help/arcgis-rest-api/#/Search/02r3000001wr000000/ for details</remarks>
		public string SearchQuery
		{
			// Builds the clauses in a fixed order: query and organization, then sort, extent,
			// start and num. Each later clause is joined with " AND " when text already comes
			// before it.
			get
			{
				//See https://developers.arcgis.com/rest/users-groups-and-items/search.htm
				string returnValue = Query ?? string.Empty;

				// With a non-empty Query, the result is a looked-up prefix, then the query, then "
				// AND orgid:<id>". With an empty Query, it is just "orgid:<id>".
				if (!string.IsNullOrEmpty(OrganizationId))
				{
					returnValue = (returnValue.Length > 0 ? global::IxdaVan.StringLookup.Decrypt("", 63552) + returnValue + " AND " : string.Empty) + $"orgid:{OrganizationId}";
				}

				// The "(" is added whether or not anything came before it. From here on
				// returnValue is never empty, so every length check below takes the " AND "
				// branch.
				returnValue = "(" + returnValue;

				if (!string.IsNullOrEmpty(SortField))
				{
					// The sort field and sort order are only written as a pair. The order text
					// comes from EnumMapper.Format rather than the enum name.
					returnValue = (returnValue.Length > 0 ? returnValue + " AND " : string.Empty) + $"sortField:{SortField} AND sortOrder:{(global::IxdaVan.EnumMapper<PortalQuerySortOrder>.Format(SortOrder))}";
				}

				if (BoundingBox != null)
				{
					// Uses the invariant culture, so the decimal separator is a dot whatever the
					// thread culture. Each value has five decimals in the order XMin, YMin, XMax,
					// YMax; for example, XMin -3.2 is written as "-3.20000".
					returnValue = (returnValue.Length > 0 ? returnValue + " AND " : string.Empty) + string.Format(CultureInfo.InvariantCulture, "extent:{0:f5},{1:f5},{2:f5},{3:f5}", BoundingBox.XMin, BoundingBox.YMin, BoundingBox.XMax, BoundingBox.YMax);
				}

				// Zero, negative values and 1 (the constructor default) write no start clause. For
				// example, StartIndex 11 adds " AND start:11".
				if (StartIndex > 0 && StartIndex != 1)
				{
					if (returnValue.Length > 0)
					{
						returnValue += " AND ";
					}

					returnValue += $"start:{StartIndex.ToString(CultureInfo.InvariantCulture)}";
				}

				// Zero, negative values and 10 (the constructor default) write no num clause. For
				// example, Limit 25 adds " AND num:25".
				if (Limit > 0 && Limit != 10)
				{
					if (returnValue.Length > 0)
					{
						returnValue += " AND ";
					}

					returnValue += $"num:{Limit.ToString(CultureInfo.InvariantCulture)}";
				}

				return returnValue;
			}
		}

		/// <summary>
		/// Gets or sets the query.
		/// </summary>
		public string Query
		{
			get { return query; }
			set { query = value; }
		}

		/// <summary>
		/// Gets or sets the name of the sort field.
		/// </summary>
		public string SortField
		{
			get { return sortField; }
			set { sortField = value; }
		}

		/// <summary>
		/// Gets or sets the sort order.
		/// </summary>
		public PortalQuerySortOrder SortOrder
		{
			get { return sortOrder; }
			set { sortOrder = value; }
		}

		/// <summary>
		/// Gets or sets the start index.
		/// </summary>
		public int StartIndex
		{
			get { return startIndex; }
			set { startIndex = value; }
		}

		/// <summary>
		/// Gets or sets the limit.
		/// </summary>
		public int Limit
		{
			get { return limit; }
			set { limit = value; }
		}

		/// <summary>
		/// Gets or sets the organization ID.
		/// </summary>
		/// <remarks>This property is only for internal use.  When querying for items in the current users organization, you don't need to worry about the ID; the portal API is already aware of the current users organization.</remarks>
		public string OrganizationId
		{
			// The property name differs from its backing field ownerId; both refer to the same
			// value.
			get { return ownerId; }
			set { ownerId = value; }
		}

		/// <summary>
		/// Gets or sets the bounding box.
		/// </summary>
		/// <value>
		/// The bounding box.
		/// </value>
		public IEnvelope BoundingBox
		{
			get { return boundingBox; }
			set { boundingBox = value; }
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Sets the defaults that SearchQuery leaves out (start 1, limit 10), so a fresh instance
		/// adds no start or num clause there. ToParameterDictionary still sends start=1 and num=10.
		/// Object initializers such as the one in Clone overwrite these defaults afterwards.
		/// </summary>
		internal PortalQueryParameters()
		{
			SortOrder = PortalQuerySortOrder.Ascending;
			StartIndex = 1;
			Limit = 10;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PortalQueryParameters" /> class.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <remarks>The query must adhere to the query syntax described here: http://resources.arcgis.com/en/help/arcgis-rest-api/#/Search/02r3000001wr000000/</remarks>
		public PortalQueryParameters(string query)
			: this()
		{
			// The query is stored as given, with no syntax check. A null query is treated as empty
			// when the parameters are rendered.
			Query = query;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PortalQueryParameters" /> class.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="limit">The limit.</param>
		/// <remarks>The query must adhere to the query syntax described here: http://resources.arcgis.com/en/help/arcgis-rest-api/#/Search/02r3000001wr000000/</remarks>
		public PortalQueryParameters(string query, int limit)
			: this()
		{
			Query = query;
			// Replaces the default of 10. A value of zero or below suppresses the num value in
			// both renderings.
			Limit = limit;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PortalQueryParameters" /> class.
		/// </summary>
		/// <param name="boundingBox">The bounding box.</param>
		/// <remarks>The bounding box must use the WGS 1984 (WKID 4326) spatial reference.</remarks>
		public PortalQueryParameters(IEnvelope boundingBox)
			: this()
		{
			// The envelope is kept without checking its spatial reference; callers must run
			// ValidateBoundingBox before relying on it.
			BoundingBox = boundingBox;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PortalQueryParameters" /> class.
		/// </summary>
		/// <param name="query">The query.</param>
		/// <param name="boundingBox">The bounding box.</param>
		/// <remarks>The bounding box must use the WGS 1984 (WKID 4326) spatial reference.</remarks>
		public PortalQueryParameters(string query, IEnvelope boundingBox)
			: this(query)
		{
			// Chaining through this(query) also applies the parameterless defaults before the box
			// is set.
			BoundingBox = boundingBox;
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Creates parameters for getting items of the specified type.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="search">The search string used to filter the query to only return items whose title or tags match.</param>
		/// <returns></returns>
		public static PortalQueryParameters CreateForItemsOfType(PortalItemType type, string search = "")
		{
			// This check is needed because CreateSearchQuery silently drops Unknown. Without it,
			// an Unknown type with no search text would produce the wildcard "*" and match every
			// item instead of failing.
			if (type == PortalItemType.Unknown)
			{
				throw new ArgumentOutOfRangeException(nameof(type));
			}

			// With one type and no search text, the query is a looked-up prefix followed by the
			// quoted keyword. For CSV, that is the prefix plus "\"CSV\"".
			return new PortalQueryParameters(
				CreateSearchQuery(new[] { type }, "",
					string.Empty, string.Empty, string.Empty, search));
		}

		/// <summary>
		/// Creates parameters for getting items of the specified type and in the specified group.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="search">The search string used to filter the query to only return items whose title or tags match.</param>
		/// <returns></returns>
		public static PortalQueryParameters CreateForItemsOfTypeInGroup(PortalItemType type, string groupId, string search = "")
		{
			// Unknown is rejected for the same reason as in CreateForItemsOfType: it would
			// otherwise be dropped, leaving only the group filter.
			switch (type)
			{
				case PortalItemType.Unknown:
					throw new ArgumentOutOfRangeException(nameof(type));

				default:
					// A null or empty group id both throw ArgumentNullException, even though an
					// empty string is not null.
					if (!string.IsNullOrEmpty(groupId))
					{
						// Produces the type clause, then " OR (group:\"<id>\"", with any search
						// text joined by " AND " and a closing parenthesis.
						return new PortalQueryParameters(CreateSearchQuery(new[] { type }, "", groupId, string.Empty, string.Empty, search));
					}
					throw new ArgumentNullException(nameof(groupId));
			}
		}

		/// <summary>
		/// Creates parameters for getting items in the specified group.
		/// </summary>
		/// <param name="groupId">The identifier of the portal item group.</param>
		/// <returns>An instance of <see cref="PortalQueryParameters"/>.</returns>
		public static PortalQueryParameters CreateForItemsInGroup(string groupId)
		{
			if (!string.IsNullOrEmpty(groupId))
			{
				// Passing null types skips the type clause, so the query starts directly with the
				// group clause.
				return new PortalQueryParameters(CreateSearchQuery(null, "", groupId, string.Empty, string.Empty, string.Empty));
			}
			throw new ArgumentNullException(nameof(groupId));
		}

		/// <summary>
		/// Creates parameters for getting item with the specified id.
		/// </summary>
		/// <param name="itemId">The id.</param>
		/// <returns></returns>
		public static PortalQueryParameters CreateForItemsWithId(string itemId)
		{
			// An empty id is rejected, not turned into the wildcard query that CreateSearchQuery
			// would otherwise return.
			if (!string.IsNullOrEmpty(itemId))
			{
				// Only the item id is supplied, so the query is just the id clause, e.g.
				// (id:"abc".
				return new PortalQueryParameters(CreateSearchQuery(null, itemId, "", "", "", ""));
			}
			throw new ArgumentNullException(nameof(itemId));
		}

		/// <summary>
		/// Creates parameters for getting items with the specified owner.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <returns></returns>
		public static PortalQueryParameters CreateForItemsWithOwner(string owner)
		{
			// Like the id and group factories, an empty owner throws, not producing a query that
			// would match everything.
			if (!string.IsNullOrEmpty(owner))
			{
				return new PortalQueryParameters(CreateSearchQuery(null, "", "", owner, "", ""));
			}
			throw new ArgumentNullException(nameof(owner));
		}

		/// <summary>
		/// Creates parameters for getting items of the specified type and with the specified owner.
		/// </summary>
		/// <param name="type">The type.</param>
		/// <param name="owner">The name of the owner.</param>
		/// <param name="search">The search string used to filter the query to only return items whose title or tags match.</param>
		/// <returns></returns>
		public static PortalQueryParameters CreateForItemsOfTypeWithOwner(PortalItemType type, string owner, string search = "")
		{
			// Unknown is rejected up front so the owner filter never ends up as the only condition
			// because the type was dropped.
			switch (type)
			{
				case PortalItemType.Unknown:
					throw new ArgumentOutOfRangeException(nameof(type));

				default:
					if (!string.IsNullOrEmpty(owner))
					{
						// The type clause and the owner clause are joined with " OR ", and the
						// search text is joined with " AND ".
						return new PortalQueryParameters(CreateSearchQuery(new[] { type }, "", "", owner, "", search));
					}
					throw new ArgumentNullException(nameof(owner));
			}
		}

		/// <summary>
		/// Creates parameters for getting items of the specified types, in the specified group, and with the specified owner.
		/// </summary>
		/// <param name="types">The types.</param>
		/// <param name="owner">The owner name.</param>
		/// <param name="groupId">The group identifier.</param>
		/// <param name="search">The search string used to filter the query to only return items whose title or tags match.</param>
		/// <returns>An instance of <see cref="PortalQueryParameters"/>.</returns>
		public static PortalQueryParameters CreateForItemsOfTypes(IEnumerable<PortalItemType> types, string owner = "", string groupId = "", string search = "")
		{
			// Accepted as long as at least one type is not Unknown; any Unknown entries mixed in
			// are dropped later by CreateSearchQuery. A null or all-Unknown sequence throws
			// ArgumentNullException. Unlike the single-type factories, an empty owner or group is
			// allowed here and just adds no clause.
			if (types != null && types.Any(t => t != PortalItemType.Unknown))
			{
				return new PortalQueryParameters(CreateSearchQuery(types, "", groupId, owner, "", search));
			}
			throw new ArgumentNullException(nameof(types));
		}

		/// <summary>
		/// Writes the type clause first, then the id, group, owner and typeKeywords clauses, each
		/// joined with " OR ". The search text goes last. If nothing is supplied, the result is
		/// "*". Every caller in this class passes an empty type, so no typeKeywords clause comes
		/// from them.
		/// </summary>
		private static string CreateSearchQuery(IEnumerable<PortalItemType> types = null, string itemId = "", string groupId = "", string owner = "", string type = "", string search = "")
		{
			var returnValue = string.Empty;

			// Null types stay null, so the type block is skipped. A sequence holding only Unknown
			// becomes an empty array and also adds nothing.
			var typesArray = types?.Where(t => t != PortalItemType.Unknown).ToArray();

			if (typesArray != null)
			{
				if (typesArray.Any())
				{
					var typeStrings = string.Empty;

					for (var i = 0; i < typesArray.Length; i++)
					{
						var t = typesArray[i];

						// A looked-up separator goes between type terms; none comes before the
						// first term.
						if (typeStrings.Length > 0)
						{
							typeStrings += global::IxdaVan.StringLookup.Decrypt("", 62018);
						}

						var tString = string.Empty;

						// A web map request is widened to "(Web Map OR Web Mapping Application)",
						// unquoted, unless WebMappingApplication is itself in the list. That case
						// avoids repeating it. The check reads the original types, not the
						// filtered array.
						if (t == PortalItemType.WebMap && !types.Contains(PortalItemType.WebMappingApplication))
						{
							var tWebMapString = ItemTypeKeyword(t);
							var tWebMappingApplicationString = ItemTypeKeyword(PortalItemType.WebMappingApplication);
							tString = tString + $"({tWebMapString} OR {tWebMappingApplicationString})";
						}
						else if (t == PortalItemType.FeatureCollection && !types.Contains(PortalItemType.FeatureCollectionTemplate))
						{
							var tFeatureCollectionString = ItemTypeKeyword(t);
							var tFeatureCollectionTemplateString = ItemTypeKeyword(PortalItemType.FeatureCollectionTemplate);
							tString = tString + $"({tFeatureCollectionString} OR {tFeatureCollectionTemplateString})";
						}

						else
						{
							// Every other type is written as its quoted keyword, e.g. "\"Feature
							// Service\"".
							tString += $"\"{ItemTypeKeyword(t)}\"";
						}

						typeStrings += tString;
					}
					// Two or more types are wrapped in parentheses, e.g. FeatureService and CSV
					// give ("Feature Service"<separator>"CSV"). A single type instead gets the
					// looked-up prefix in front.
					returnValue += typesArray.Length > 1
						? $"({typeStrings})"
						: global::IxdaVan.StringLookup.Decrypt("", 58564) + typeStrings;
				}
			}

			// The id, group, owner and keyword clauses each open with "(" and are joined to
			// earlier text with " OR ".
			if (!string.IsNullOrEmpty(itemId))
			{
				if (returnValue.Length > 0)
				{
					returnValue += " OR ";
				}

				returnValue += $"(id:\"{itemId}\"";
			}

			if (!string.IsNullOrEmpty(groupId))
			{
				if (returnValue.Length > 0)
				{
					returnValue += " OR ";
				}

				returnValue += $"(group:\"{groupId}\"";
			}

			if (!string.IsNullOrEmpty(owner))
			{
				if (returnValue.Length > 0)
				{
					returnValue += " OR ";
				}

				returnValue += $"(owner:\"{owner}\"";
			}

			if (!string.IsNullOrEmpty(type))
			{
				if (returnValue.Length > 0)
				{
					returnValue += " OR ";
				}

				returnValue += $"(typeKeywords:\"{type}\"";
			}

			// Search text stands alone when no other clause exists. Otherwise it is added as " AND
			// <search>)". For example, owner "abc" with search "roads" gives (owner:"abc" AND
			// roads).
			if (!string.IsNullOrEmpty(search))
			{
				returnValue = returnValue.Length <= 0 ? search : returnValue + $" AND {search})";
			}

			// An empty result becomes "*", the wildcard that matches any item.
			if (string.IsNullOrEmpty(returnValue))
			{
				returnValue = "*";
			}

			return returnValue;
		}

		/// <summary>
		/// Maps each enum value to the item type name used in query text. Unknown, and any value
		/// not listed, throws ArgumentException. ParseItemType holds the reverse mapping, so a
		/// change here needs the matching change there.
		/// </summary>
		internal static string ItemTypeKeyword(PortalItemType type)
		{
			switch (type)
			{
				case PortalItemType.ArcGISProAddIn:
					return "ArcGIS Pro Add In";

				case PortalItemType.ArcGISProConfiguration:
					return "ArcGIS Pro Configuration";

				case PortalItemType.ArcPadPackage:
					return "ArcPad Package";

				case PortalItemType.Application:
					return "Application";

				case PortalItemType.AppBuilderExtension:
					return "AppBuilder Extension";

				case PortalItemType.AppBuilderWidgetPackage:
					return "AppBuilder Widget Package";

				case PortalItemType.BasemapPackage:
					return "Basemap Package";

				case PortalItemType.BigDataFileShare:
					return "Big Data Fileshare";

				case PortalItemType.CADDrawing:
					return "CAD Drawing";

				case PortalItemType.CSV:
					return "CSV";

				case PortalItemType.CSVCollection:
					return "CSV Collection";

				case PortalItemType.CityEngineWebScene:
					return "CityEngine Web Scene";

				case PortalItemType.CodeAttachment:
					return "Code Attachment";

				case PortalItemType.CodeSample:
					return "Code Sample";

				case PortalItemType.ColorSet:
					return "Color Set";

				case PortalItemType.Dashboard:
					return "Dashboard";

				case PortalItemType.DesktopAddIn:
					return "Desktop Add In";

				case PortalItemType.DesktopApplication:
					return "Desktop Application";

				case PortalItemType.DesktopApplicationTemplate:
					return "Desktop Application Template";

				// The written name is "Style", not "Desktop Style". ParseItemType accepts both.
				case PortalItemType.DesktopStyle:
					return "Style";

				case PortalItemType.DocumentLink:
					return "Document Link";

				case PortalItemType.ExplorerAddIn:
					return "Explorer Add In";

				case PortalItemType.ExplorerLayer:
					return "Explorer Layer";

				case PortalItemType.ExplorerMap:
					return "Explorer Map";

				case PortalItemType.FeatureCollection:
					return "Feature Collection";

				case PortalItemType.FeatureCollectionTemplate:
					return "Feature Collection Template";

				case PortalItemType.FeatureService:
					return "Feature Service";

				case PortalItemType.FileGeodatabase:
					return "File Geodatabase";

				case PortalItemType.Form:
					return "Form";

				case PortalItemType.GeocodingService:
					// The geocoding type is written as "Locator Service". ParseItemType maps that
					// name back to GeocodingService.
					return "Locator Service";

				case PortalItemType.GeodataService:
					return "Geodata Service";

				case PortalItemType.GeometryService:
					return "Geometry Service";

				case PortalItemType.GeoprocessingPackage:
					return "Geoprocessing Package";

				case PortalItemType.GeoprocessingPackageProVersion:
					return "Geoprocessing Package (Pro Version)";

				case PortalItemType.GeoprocessingSample:
					return "Geoprocessing Sample";

				case PortalItemType.GeoprocessingService:
					return "Geoprocessing Service";

				case PortalItemType.GlobeDocument:
					return "Globe Document";

				case PortalItemType.GlobeService:
					return "Globe Service";

				case PortalItemType.HubInitiative:
					return "Hub Initiative";

				case PortalItemType.HubSiteApplication:
					return "Hub Site Application";

				case PortalItemType.HubPage:
					return "Hub Page";

				case PortalItemType.Image:
					return "Image";

				case PortalItemType.ImageCollection:
					return "Image Collection";

				case PortalItemType.ImageService:
					return "Image Service";

				case PortalItemType.InsightsModel:
					return "Insights Model";

				case PortalItemType.InsightsPage:
					return "Insights Page";

				case PortalItemType.InsightsWorkbook:
					return "Insights Workbook";

				case PortalItemType.IWorkKeynote:
					return "iWork Keynote";

				case PortalItemType.IWorkNumbers:
					return "iWork Numbers";

				case PortalItemType.IWorkPages:
					return "iWork Pages";

				case PortalItemType.KML:
					return "KML";

				case PortalItemType.KMLCollection:
					return "KML Collection";

				case PortalItemType.Layer:
					return "Layer";

				case PortalItemType.LayerPackage:
					return "Layer Package";

				case PortalItemType.Layout:
					return "Layout";

				case PortalItemType.LocatorPackage:
					return "Locator Package";

				case PortalItemType.MapArea:
					return "Map Area";

				case PortalItemType.MapDocument:
					return "Map Document";

				case PortalItemType.MapPackage:
					return "Map Package";

				case PortalItemType.MapService:
					return "Map Service";

				case PortalItemType.MapTemplate:
					return "Map Template";

				case PortalItemType.MicrosoftExcel:
					return "Microsoft Excel";

				case PortalItemType.MicrosoftPowerpoint:
					return "Microsoft Powerpoint";

				case PortalItemType.MicrosoftWord:
					return "Microsoft Word";

				case PortalItemType.MobileApplication:
					return "Mobile Application";

				case PortalItemType.MobileBasemapPackage:
					return "Mobile Basemap Package";

				case PortalItemType.MobileMapPackage:
					return "Mobile Map Package";

				case PortalItemType.NativeApplication:
					return "Native Application";

				case PortalItemType.NativeApplicationInstaller:
					return "Native Application Installer";

				case PortalItemType.NativeApplicationTemplate:
					return "Native Application Template";

				case PortalItemType.NetCDF:
					return "NetCDF";

				case PortalItemType.NetworkAnalysisService:
					return "Network Analysis Service";

				case PortalItemType.OperationView:
					return "Operation View";

				case PortalItemType.OperationsDashboardAddIn:
					return "Operations Dashboard Add In";

				case PortalItemType.OperationsDashboardExtension:
					return "Operations Dashboard Extension";

				case PortalItemType.PDF:
					return "PDF";

				case PortalItemType.ProjectPackage:
					return "Project Package";

				case PortalItemType.ProjectTemplate:
					return "Project Template";

				case PortalItemType.ProMap:
					return "ProMap";

				case PortalItemType.PublishedMap:
					return "Published Map";

				case PortalItemType.RasterFunctionTemplate:
					return "Raster Function Template";

				case PortalItemType.RelationalDatabaseConnection:
					// The relational database connection type is written under the name "RDBMS
					// Connection File".
					return "RDBMS Connection File";

				case PortalItemType.ReportTemplate:
					return "Report Template";

				case PortalItemType.RulePackage:
					return "Rule Package";

				case PortalItemType.SceneDocument:
					return "Scene Document";

				case PortalItemType.ScenePackage:
					return "Scene Package";

				case PortalItemType.SceneService:
					return "Scene Service";

				case PortalItemType.ServiceDefinition:
					return "Service Definition";

				case PortalItemType.ShapeFile:
					// This is the only lowercase name; the C# string switch in ParseItemType
					// compares case-sensitively, so the casing must match there.
					return "shapefile";

				case PortalItemType.StatisticalDataCollection:
					return "Statistical Data Collection";

				case PortalItemType.StreamService:
					return "Stream Service";

				case PortalItemType.SQLiteGeodatabase:
					return "SQLite Geodatabase";

				case PortalItemType.SuitabilityModel:
					return "Suitability Model";

				case PortalItemType.SuitabilityModelTemplate:
					return "Suitability Model Template";

				case PortalItemType.SymbolSet:
					return "Symbol Set";

				case PortalItemType.TaskFile:
					return "Task File";

				case PortalItemType.TilePackage:
					return "Tile Package";

				case PortalItemType.VectorTilePackage:
					return "Vector Tile Package";

				case PortalItemType.VectorTileService:
					return "Vector Tile Service";

				case PortalItemType.VisioDocument:
					return "Visio Document";

				case PortalItemType.Vr360Experience:
					// The digits come first in the name, unlike the enum member name.
					return "360 VR Experience";

				case PortalItemType.WFS:
					return "WFS";

				case PortalItemType.WMS:
					return "WMS";

				case PortalItemType.WMTS:
					return "WMTS";

				case PortalItemType.WebMap:
					return "Web Map";

				case PortalItemType.WebMappingApplication:
					return "Web Mapping Application";

				case PortalItemType.WebScene:
					return "Web Scene";

				case PortalItemType.WindowsMobilePackage:
					return "Windows Mobile Package";

				case PortalItemType.WorkflowManagerPackage:
					return "Workflow Manager Package";

				case PortalItemType.WorkflowManagerService:
					return "Workflow Manager Service";

				case PortalItemType.WorkforceProject:
					return "Workforce Project";

				default:
					// Reached for Unknown, which is why the factory methods reject it before
					// building a query.
					throw new ArgumentException($"The specified type is unknown: {type}");
			}
		}

		/// <summary>
		/// Exact, case-sensitive match of a type name from the portal against the names written by
		/// ItemTypeKeyword. A name with different casing or extra spaces falls to the default
		/// branch.
		/// </summary>
		internal static PortalItemType ParseItemType(string type)
		{
			switch (type)
			{
				case "ArcGIS Pro Add In":
					return PortalItemType.ArcGISProAddIn;
				case "ArcGIS Pro Configuration":
					return PortalItemType.ArcGISProConfiguration;
				case "ArcPad Package":
					return PortalItemType.ArcPadPackage;
				case "Application":
					return PortalItemType.Application;
				case "AppBuilder Extension":
					return PortalItemType.AppBuilderExtension;
				case "AppBuilder Widget Package":
					return PortalItemType.AppBuilderWidgetPackage;
				case "Basemap Package":
					return PortalItemType.BasemapPackage;
				case "Big Data Fileshare":
					return PortalItemType.BigDataFileShare;
				case "CAD Drawing":
					return PortalItemType.CADDrawing;
				case "CSV":
					return PortalItemType.CSV;
				case "CSV Collection":
					return PortalItemType.CSVCollection;
				case "CityEngine Web Scene":
					return PortalItemType.CityEngineWebScene;
				case "Code Attachment":
					return PortalItemType.CodeAttachment;
				case "Code Sample":
					return PortalItemType.CodeSample;
				case "Color Set":
					return PortalItemType.ColorSet;
				case "Dashboard":
					return PortalItemType.Dashboard;
				case "Desktop Add In":
					return PortalItemType.DesktopAddIn;
				case "Desktop Application":
					return PortalItemType.DesktopApplication;
				case "Desktop Application Template":
					return PortalItemType.DesktopApplicationTemplate;
				// Two names, "Style" and "Desktop Style", both map to DesktopStyle, so parsing is
				// not a strict inverse of ItemTypeKeyword.
				case "Style":
					return PortalItemType.DesktopStyle;
				case "Desktop Style":
					return PortalItemType.DesktopStyle;
				case "Document Link":
					return PortalItemType.DocumentLink;
				case "Explorer Add In":
					return PortalItemType.ExplorerAddIn;
				case "Explorer Layer":
					return PortalItemType.ExplorerLayer;
				case "Explorer Map":
					return PortalItemType.ExplorerMap;
				case "Feature Collection":
					return PortalItemType.FeatureCollection;
				case "Feature Collection Template":
					return PortalItemType.FeatureCollectionTemplate;
				case "Feature Service":
					return PortalItemType.FeatureService;
				case "File Geodatabase":
					return PortalItemType.FileGeodatabase;
				case "Form":
					return PortalItemType.Form;
				case "Locator Service":
					return PortalItemType.GeocodingService;
				case "Geodata Service":
					return PortalItemType.GeodataService;
				case "Geometry Service":
					return PortalItemType.GeometryService;
				case "Geoprocessing Package":
					return PortalItemType.GeoprocessingPackage;
				case "Geoprocessing Package (Pro Version)":
					return PortalItemType.GeoprocessingPackageProVersion;
				case "Geoprocessing Sample":
					return PortalItemType.GeoprocessingSample;
				case "Geoprocessing Service":
					return PortalItemType.GeoprocessingService;
				case "Globe Document":
					return PortalItemType.GlobeDocument;
				case "Globe Service":
					return PortalItemType.GlobeService;
				case "Hub Initiative":
					return PortalItemType.HubInitiative;
				case "Hub Site Application":
					return PortalItemType.HubSiteApplication;
				case "Hub Page":
					return PortalItemType.HubPage;
				case "Image":
					return PortalItemType.Image;
				case "Image Collection":
					return PortalItemType.ImageCollection;
				case "Image Service":
					return PortalItemType.ImageService;
				case "Insights Model":
					return PortalItemType.InsightsModel;
				case "Insights Page":
					return PortalItemType.InsightsPage;
				case "Insights Workbook":
					return PortalItemType.InsightsWorkbook;
				case "iWork Keynote":
					return PortalItemType.IWorkKeynote;
				case "iWork Numbers":
					return PortalItemType.IWorkNumbers;
				case "iWork Pages":
					return PortalItemType.IWorkPages;
				case "KML":
					return PortalItemType.KML;
				case "KML Collection":
					return PortalItemType.KMLCollection;
				case "Layer":
					return PortalItemType.Layer;
				case "Layer Package":
					return PortalItemType.LayerPackage;
				case "Layout":
					return PortalItemType.Layout;
				case "Locator Package":
					return PortalItemType.LocatorPackage;
				case "Map Area":
					return PortalItemType.MapArea;
				case "Map Document":
					return PortalItemType.MapDocument;
				case "Map Package":
					return PortalItemType.MapPackage;
				case "Map Service":
					return PortalItemType.MapService;
				case "Map Template":
					return PortalItemType.MapTemplate;
				case "Microsoft Excel":
					return PortalItemType.MicrosoftExcel;
				case "Microsoft Powerpoint":
					return PortalItemType.MicrosoftPowerpoint;
				case "Microsoft Word":
					return PortalItemType.MicrosoftWord;
				case "Mobile Application":
					return PortalItemType.MobileApplication;
				case "Mobile Basemap Package":
					return PortalItemType.MobileBasemapPackage;
				case "Mobile Map Package":
					return PortalItemType.MobileMapPackage;
				case "Native Application":
					return PortalItemType.NativeApplication;
				case "Native Application Installer":
					return PortalItemType.NativeApplicationInstaller;
				case "Native Application Template":
					return PortalItemType.NativeApplicationTemplate;
				case "NetCDF":
					return PortalItemType.NetCDF;
				case "Network Analysis Service":
					return PortalItemType.NetworkAnalysisService;
				case "Operation View":
					return PortalItemType.OperationView;
				case "Operations Dashboard Add In":
					return PortalItemType.OperationsDashboardAddIn;
				case "Operations Dashboard Extension":
					return PortalItemType.OperationsDashboardExtension;
				case "PDF":
					return PortalItemType.PDF;
				case "Project Package":
					return PortalItemType.ProjectPackage;
				case "Project Template":
					return PortalItemType.ProjectTemplate;
				case "ProMap":
					return PortalItemType.ProMap;
				case "Published Map":
					return PortalItemType.PublishedMap;
				case "Raster Function Template":
					return PortalItemType.RasterFunctionTemplate;
				case "RDBMS Connection File":
					return PortalItemType.RelationalDatabaseConnection;
				case "Report Template":
					return PortalItemType.ReportTemplate;
				case "Rule Package":
					return PortalItemType.RulePackage;
				case "Scene Document":
					return PortalItemType.SceneDocument;
				case "Scene Package":
					return PortalItemType.ScenePackage;
				case "Scene Service":
					return PortalItemType.SceneService;
				case "Service Definition":
					return PortalItemType.ServiceDefinition;
				case "shapefile":
					return PortalItemType.ShapeFile;
				case "Statistical Data Collection":
					return PortalItemType.StatisticalDataCollection;
				case "Stream Service":
					return PortalItemType.StreamService;
				case "SQLite Geodatabase":
					return PortalItemType.SQLiteGeodatabase;
				case "Suitability Model":
					return PortalItemType.SuitabilityModel;
				case "Suitability Model Template":
					return PortalItemType.SuitabilityModelTemplate;
				case "Symbol Set":
					return PortalItemType.SymbolSet;
				case "Task File":
					return PortalItemType.TaskFile;
				case "Tile Package":
					return PortalItemType.TilePackage;
				case "Vector Tile Package":
					return PortalItemType.VectorTilePackage;
				case "Vector Tile Service":
					return PortalItemType.VectorTileService;
				case "Visio Document":
					return PortalItemType.VisioDocument;
				case "360 VR Experience":
					return PortalItemType.Vr360Experience;
				case "WFS":
					return PortalItemType.WFS;
				case "WMS":
					return PortalItemType.WMS;
				case "WMTS":
					return PortalItemType.WMTS;
				case "Web Map":
					return PortalItemType.WebMap;
				case "Web Mapping Application":
					return PortalItemType.WebMappingApplication;
				case "Web Scene":
					return PortalItemType.WebScene;
				case "Windows Mobile Package":
					return PortalItemType.WindowsMobilePackage;
				case "Workflow Manager Package":
					return PortalItemType.WorkflowManagerPackage;
				case "Workflow Manager Service":
					return PortalItemType.WorkflowManagerService;
				case "Workforce Project":
					return PortalItemType.WorkforceProject;
				default:
					// A further set of looked-up names is also treated as SceneService. Any other
					// string returns Unknown instead of throwing.
					if (type == global::IxdaVan.StringLookup.Decrypt("", 58893)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 63621)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 57967)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 63468)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 57571)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 63217)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 58936)
						|| type == global::IxdaVan.StringLookup.Decrypt("", 57702))
					{
						return PortalItemType.SceneService;
					}
					return PortalItemType.Unknown;
			}
		}

		/// <summary>
		/// Unlike SearchQuery, each setting goes under its own key (q, sortField, sortOrder,
		/// extent, start, num), and no "(" is added. Each key is added at most once, so
		/// Dictionary.Add never meets a duplicate.
		/// </summary>
		internal IDictionary<string, string> ToParameterDictionary()
		{
			IDictionary<string, string> returnValue = new Dictionary<string, string>();

			string returnSearchQuery = Query ?? string.Empty;

			if (!string.IsNullOrEmpty(OrganizationId))
			{
				// Combines Query and OrganizationId with the same looked-up prefix and " AND "
				// join as SearchQuery.
				returnSearchQuery = (returnSearchQuery.Length > 0 ? global::IxdaVan.StringLookup.Decrypt("", 63552) + returnSearchQuery + " AND " : string.Empty) + $"orgid:{OrganizationId}\"";
			}

			// No q entry is sent when both Query and OrganizationId are empty.
			if (!string.IsNullOrEmpty(returnSearchQuery))
			{
				returnValue.Add("q", returnSearchQuery);
			}

			// The sortOrder entry is only added together with sortField, so the default Ascending
			// order alone sends nothing.
			if (!string.IsNullOrEmpty(SortField))
			{
				returnValue.Add("sortField", SortField);
				returnValue.Add("sortOrder", global::IxdaVan.EnumMapper<PortalQuerySortOrder>.Format(SortOrder));
			}

			if (BoundingBox != null)
			{
				// The key already names the value, so there is no "extent:" prefix; the numbers
				// use the same five-decimal invariant format as SearchQuery.
				returnValue.Add("extent", string.Format(CultureInfo.InvariantCulture, "{0:f5},{1:f5},{2:f5},{3:f5}",
					BoundingBox.XMin,
					BoundingBox.YMin,
					BoundingBox.XMax,
					BoundingBox.YMax));
			}

			// Unlike SearchQuery, the defaults are still sent. A fresh instance gives start=1 and
			// num=10; only zero or negative values are left out.
			if (StartIndex > 0)
			{
				returnValue.Add("start", StartIndex.ToString(CultureInfo.InvariantCulture));
			}

			if (Limit > 0)
			{
				returnValue.Add("num", Limit.ToString(CultureInfo.InvariantCulture));
			}

			return returnValue;
		}

		internal void ValidateBoundingBox()
		{
			// Throws only when both the box and its spatial reference are non-null and the
			// reference is not precision-equal to WGS84. A box with no spatial reference passes,
			// and so does a null box.
			if (BoundingBox != null && BoundingBox.SpatialReference != null && !SoldeVik.Utils.AL.SpatialReference.IsPrecisionEqual(BoundingBox.SpatialReference, SoldeVik.Utils.AL.SpatialReferences.WGS84))
			{
				throw new ArgumentException("The bounding box coordinates must use the WGS 1984 (WKID 4326) spatial reference.", nameof(BoundingBox));
			}
		}

		internal PortalQueryParameters Clone()
		{
			// Uses the internal parameterless constructor, then sets every property, so the copy
			// does not keep the defaults. BoundingBox is assigned by reference, so changing the
			// envelope's coordinates affects both instances.
			return new PortalQueryParameters
			{
				Query = Query,
				SortField = SortField,
				SortOrder = SortOrder,
				StartIndex = StartIndex,
				Limit = Limit,
				OrganizationId = OrganizationId,
				BoundingBox = BoundingBox
			};
		}

		/// <summary>
		/// Shared static list of nine sort field names from StringLookup.Decrypt, built once when
		/// the type is initialized. It is a mutable List, so any change is seen by all code that
		/// reads it.
		/// </summary>
		internal static List<string> SortFields =
			new List<string>
			{
				global::IxdaVan.StringLookup.Decrypt("", 60633),
				global::IxdaVan.StringLookup.Decrypt("", 59131),
				global::IxdaVan.StringLookup.Decrypt("", 61442),
				global::IxdaVan.StringLookup.Decrypt("", 61016),
				global::IxdaVan.StringLookup.Decrypt("", 59708),
				global::IxdaVan.StringLookup.Decrypt("", 61727),
				global::IxdaVan.StringLookup.Decrypt("", 59490),
				global::IxdaVan.StringLookup.Decrypt("", 63597),
				global::IxdaVan.StringLookup.Decrypt("", 59736)
			};

		#endregion
	}
}
