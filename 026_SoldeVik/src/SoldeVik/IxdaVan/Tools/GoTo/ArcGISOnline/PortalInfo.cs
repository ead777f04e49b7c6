namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
    {
        #region Namespaces
        using System;
        using System.Collections.Generic;
        #endregion

        /// <summary>
        /// Encapsulation of the information returned by the ArcGIS REST API for describing a Portal/Organization object.
        /// </summary>
        public sealed class PortalInfo
        {
            #region Private Fields

            private const String PortalPathFormat = "portals/{0}";

            internal const String SelfPortalPath = "portals/self";

            private const String ResourcePathFormat = "/resources/{0}";

            private global::IxdaVan.ArcGisSession portal;
            private String portalName;

            private String portalHostName;

            private String portalModeName;

            private String accessName;

            private Boolean isPortal;

            private Boolean canSearchPublic;

            private Boolean canSharePublic;

            private Boolean useVectorBasemaps;

            private String culture;

            private String portalThumbnail;

            private Uri portalThumbnailUri;

            private String organizationId;

            private String organizationName;

            private String organizationRegion;

            private String organizationDescription;

            private String organizationSubdomain;

            private String customBaseUrl;

            private String currentVersion;

            private Int32 maxTokenExpirationMinutes;

            private Dictionary<String, String> groupQueryMap;

            private String rawJson;

            private readonly Object syncRoot = new Object();

            private readonly List<String> groupQueryKeys =
                    new List<String>
                        {
                            "access",
                            "commentsEnabled",
                            "googleAnalyticsKey",
                            "httpPort",
                            "httpsPort",
                            "ipCntryCode",
                            "isInternal",
                            "maxNumRecordsReturned",
                            "maximumLogoSize",
                            "portalHostname",
                            "allSSL",
                            "staticImagesUrl"
                        };

            #endregion
            #region Public Fields

            #endregion
            #region Public Properties

            /// <summary>
            /// Gets the Portal object.
            /// </summary>
            public global::IxdaVan.ArcGisSession Portal
            {
                get { return portal; }
                internal set { portal = value; }
            }

            /// <summary>
            /// Gets the name of the portal.
            /// </summary>
            public String PortalName
            {
                get { return portalName; }
                internal set
                {
                    portalName = value;
                }
            }

            /// <summary>
            /// Gets the host name of the portal.
            /// </summary>
            public String PortalHostName
            {
                get { return portalHostName; }
                internal set
                {
                    portalHostName = value;
                }
            }

            internal String PortalModeName
                {
                get { return portalModeName; }
                set { portalModeName = value; }
            }

            /// <summary>
            /// Gets the mode of a portal object.
            /// </summary>
            public PortalMode PortalMode
            {
                get { return global::IxdaVan.EnumMapper<PortalMode>.Parse( PortalModeName ); }
            }

            internal String AccessName
                {
                get { return accessName; }
                set { accessName = value; }
            }

            /// <summary>
            /// Gets the access type of a portal object.
            /// </summary>
            public PortalAccess Access
            {
                get { return String.IsNullOrEmpty(AccessName) ? PortalAccess.Public : global::IxdaVan.EnumMapper<PortalAccess>.Parse( AccessName ); }
            }

            /// <summary>
            /// Gets the flag indiciating where the end-point is considered to be a portal or just an organization.
            /// </summary>
            public Boolean IsPortal
            {
                get { return isPortal; }
                internal set { isPortal = value; }
            }

            /// <summary>
            /// Gets the flag indicating whether the client can search publicly for public content.
            /// </summary>
            public Boolean CanSearchPublic
            {
                get { return canSearchPublic; }
                internal set { canSearchPublic = value; }
            }

            /// <summary>
            /// Gets the flag indicating whether the client can share public contet.
            /// </summary>
            public Boolean CanSharePublic
            {
                get { return canSharePublic; }
                internal set { canSharePublic = value; }
            }

            /// <summary>
            /// Gets the flag indicating whether the client offers vector maps based on customer preference.
            /// </summary>
            public Boolean UseVectorBasemaps
            {
                get { return useVectorBasemaps; }
                internal set { useVectorBasemaps = value; }
            }

            /// <summary>
            /// Gets the culture for the catalog.
            /// </summary>
            public String Culture
            {
                get { return culture; }
                internal set { culture = value; }
            }

            /// <summary>
            /// Gets the path/name of the thumbnail used by the portal (e.g. thumbnail/thumbnail.png) 
            /// </summary>
            public String PortalThumbnail
            {
                get { return portalThumbnail; }
                internal set { portalThumbnail = value; }
            }

            /// <summary>
            /// Gets the URI of the portal's thumbnail.
            /// </summary>
            public Uri PortalThumbnailUri
            {
                get { return portalThumbnailUri; }
                internal set { portalThumbnailUri = value; }
            }

            /// <summary>
            /// Gets the unique identifier for the portal.
            /// </summary>
            public String OrganizationId
            {
                get { return organizationId; }
                internal set { organizationId = value; }
            }

            /// <summary>
            /// Gets the full name of the organization of portal.
            /// </summary>
            public String OrganizationName
            {
                get { return organizationName; }
                internal set { organizationName = value; }
            }

            /// <summary>
            /// Gets the name of the region where this arcgis.com portal is located.
            /// </summary>
            public String OrganizationRegion
            {
                get { return organizationRegion; }
                internal set { organizationRegion = value; }
            }

            /// <summary>
            /// Gets the description for this portal.
            /// </summary>
            public String OrganizationDescription
            {
                get { return organizationDescription; }
                internal set { organizationDescription = value; }
            }

            /// <summary>
            /// Gets the portal/organization suffix to the URL to access this portal.
            /// </summary>
            public String OrganizationSubdomain
            {
                get { return organizationSubdomain; }
                internal set { organizationSubdomain = value; }
            }

            /// <summary>
            /// Gets the custom base URL where the privately-held portal will be accessible.
            /// </summary>
            public String CustomBaseUrl
            {
                get { return customBaseUrl; }
                internal set { customBaseUrl = value; }
            }

            /// <summary>
            /// Gets the current version of the portal in the form Major.minor.update_year.update_week
            /// </summary>
            public String CurrentVersion
            {
                get { return currentVersion; }
                internal set { currentVersion = value; }
            }

            /// <summary>
            /// Gets the maximum time in minutes that a token generated for a user can last
            /// (e.g. a token generated for a user can last no longer than this many minutes).
            /// </summary>
            public Int32 MaxTokenExpirationMinutes
            {
                get { return maxTokenExpirationMinutes; }
                internal set { maxTokenExpirationMinutes = value; }
            }

            internal Dictionary<String, String> GroupQueryMap
                {
                get { return groupQueryMap; }
                set { groupQueryMap = value; }
            }

            /// <summary>
            /// Gets the read only dictionary that stores selected portal settings by their keys.
            /// </summary>
            public IReadOnlyDictionary<String, String> GroupQueries
            {
                get { return GroupQueryMap; }
            }

            /// <summary>
            /// Gets the raw JSON information returned from calling the portal rest.
            /// </summary>
            public String RawJson
            {
                get { return rawJson; }
                internal set { rawJson = value; }
            }

            #endregion
            #region Internal Methods

            internal PortalInfo LoadFrom( global::IxdaVan.ArcGisSession portal, Dictionary<String, Object> dictionary, String json )
            {
                Portal = portal;

                RawJson = json;

                PortalName = ToTextOrDefault( dictionary[ "name" ], "" );
                var portalBaseHostName = ToTextOrDefault( dictionary[ "portalHostname" ], "" );
                PortalHostName = portalBaseHostName;

                PortalModeName = ToTextOrDefault( dictionary[ "portalMode" ], "" );
                IsPortal = Boolean.Parse( ToTextOrDefault( dictionary[ "isPortal" ], "false" ) );
	            CanSearchPublic = Boolean.Parse( GetValueOrDefault( dictionary, "canSearchPublic", "true" ) );
                CanSharePublic = Boolean.Parse( GetValueOrDefault( dictionary, "canSharePublic", "true" ) );
	            AccessName = GetValueOrDefault( dictionary, "access", "public" );
                Culture = GetValueOrDefault( dictionary, "culture", "en" );
                PortalThumbnail = ToTextOrDefault( dictionary[ "thumbnail" ], "" );
	            UseVectorBasemaps = Boolean.Parse( GetValueOrDefault( dictionary, "supportsVectorBasemaps", "false" ) );
	            CurrentVersion = GetValueOrDefault( dictionary, "currentVersion", "" );

                OrganizationId = GetValueOrDefault( dictionary, "id", "" );
                OrganizationRegion = GetValueOrDefault( dictionary, "authorizedRegion", "" );
                OrganizationName = GetValueOrDefault( dictionary, "name", "" );
                OrganizationDescription = GetValueOrDefault( dictionary, "description", "" );
                OrganizationSubdomain = GetValueOrDefault( dictionary, "urlKey", "" );

                if( !String.IsNullOrEmpty( PortalThumbnail ) )
                    PortalThumbnailUri = new Uri( GetPortalResourceUrl( OrganizationId, PortalThumbnail ), UriKind.Absolute );

                CustomBaseUrl = GetValueOrDefault( dictionary, "customBaseUrl", "" );

                MaxTokenExpirationMinutes = Int32.Parse( GetValueOrDefault( dictionary, "maxTokenExpirationMinutes", "1200" ) );

                GroupQueryMap = new Dictionary<String, String>();

                foreach( var groups in groupQueryKeys )
                    GroupQueryMap.Add( groups, GetValueOrDefault( dictionary, groups, "" ) );

                return this;
            }

            #endregion
            #region Private Methods

            internal static String ToTextOrDefault( Object input, String defaultValue = "" )
            {
                return input == null ? defaultValue : input.ToString();
            }

            internal static String GetValueOrDefault( Dictionary<String, Object> dictionary, String key, String defaultValue = "" )
            {
                return dictionary.ContainsKey( key ) ? ToTextOrDefault( dictionary[ key ], defaultValue ) : defaultValue;
            }

            private String GetPortalResourceUrl( String path, String url )
            {
                var uri = Portal.PortalUri.AbsoluteUri.TrimEnd( '/' ) + "/";
                var refSite = String.IsNullOrEmpty( path ) ? $"sharing/rest/{url}" : $"{path}/{url}";
                return uri + refSite;
            }

            #endregion
        }
    }
