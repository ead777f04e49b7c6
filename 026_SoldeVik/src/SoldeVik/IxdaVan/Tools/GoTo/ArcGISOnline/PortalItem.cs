	#region Namespaces
	using System;

	#endregion
	namespace SoldeVik.IxdaVan.Tools.GoTo.ArcGISOnline
	{
		public class PortalItem
		{
			#region Public Fields

			#endregion
			#region Public Properties

			/// <summary>
			/// Gets a private, admin-friendly non-unique identifier for an item on the portal.
			/// </summary>
			public String Alias { get; set; }

			/// <summary>
			/// Gets the name of the item.
			/// </summary>
			public String Name { get; set; }

            /// <summary>
            /// Gets the name of the description.
            /// </summary>
            public String Description { get; set; }

            /// <summary>
            /// Gets the name of the Summary.
            /// </summary>
            public String Summary { get; set; }

            /// <summary>
            /// Gets a semicolon-separated list of user-defined tags for describing the item.
            /// </summary>
            public String Tags { get; set; }

			/// <summary>
			/// Gets a array of portal item tags.
			/// </summary>
			public String[] ItemTags { get; set; }

			/// <summary>
			/// Gets the portal-related location where the item's thumbnail
			/// is stored for display on the portal.
			/// </summary>
			public String ThumbnailPath { get; set; }

			/// <summary>
			/// The globally unique identifier for the item.
			/// </summary>
			public String ID { get; set; }

			/// <summary>
			/// Gets the unique identifier of the folder that contains the portal item.
			/// </summary>
			public String FolderID { get; set; }

			/// <summary>
			/// Gets the type of the portal item.
			/// </summary>
			public PortalItemType PortalItemType { get; set; }

			#endregion
			public PortalAccess Access {get; set; }
		}
	}
