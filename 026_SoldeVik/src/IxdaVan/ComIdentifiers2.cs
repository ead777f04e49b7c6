/*
 * Works out, once per AppDomain, the COM GUIDs and ProgIDs of one dockable window type and two
 * extension types, along with a predefined GUID parsed from a lookup string, and exposes them as
 * read-only strings. Every GUID string uses the same lookup format string. Each GUID/ProgID pair
 * comes from GetComIdentity, which leaves the ProgID null when the runtime cannot produce one.
 */
using System;
using System.Windows.Forms;
using System.ServiceModel;
using System.Web.Services;
using System.Data.SQLite;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Editor;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoDatabaseUI;
using ESRI.ArcGIS.GeoDatabaseExtensions;
using ESRI.ArcGIS.DataManagementTools;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.Output;
using ESRI.ArcGIS.DisplayUI;
using ESRI.ArcGIS.ArcGlobe;
using ESRI.ArcGIS.ArcScene;
using ESRI.ArcGIS.CartoUI;
using ESRI.ArcGIS.esriSystem;

namespace IxdaVan
{
	internal class ComIdentifiers2
	{
		public static readonly string DockableWindowGuid;

		public static readonly string DockableWindowProgId;

		public static readonly string PredefinedGuid;

		public static readonly string ActualExtensionGuid;

		public static readonly string ActualExtensionProgId;

		public static readonly string LayoutsExtensionId;

		public static readonly string LayoutsExtensionProgId;

		public const string AddInGuid = "{B583265F-8611-46B7-A38C-4215B51947F3}";
		/// <summary>
		/// This runs before the first read of any static readonly field. Reading the const
		/// AddInGuid does not trigger it. The guid and str locals are reused, so each pair is
		/// copied into fields before the next GetComIdentity call overwrites it.
		/// </summary>
		static ComIdentifiers2()
		{
			Guid guid;
			string str;
			Guid guid1 = new Guid(StringLookup.Decrypt("", 63305));
			ComIdentifiers2.PredefinedGuid = guid1.ToString(StringLookup.Decrypt("", 59038));
			ComIdentifiers2.GetComIdentity<SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindow>(out guid, out str);
			ComIdentifiers2.DockableWindowGuid = guid.ToString(StringLookup.Decrypt("", 59038));
			ComIdentifiers2.DockableWindowProgId = str;
			ComIdentifiers2.GetComIdentity<SoldeVik.MultipleLayouts.Extension.MultipleLayoutsExtension>(out guid, out str);
			ComIdentifiers2.ActualExtensionGuid = guid.ToString(StringLookup.Decrypt("", 59038));
			ComIdentifiers2.ActualExtensionProgId = str;
			ComIdentifiers2.GetComIdentity<SoldeVik.MultipleLayouts.Extension.ActualMultipleLayoutsExtension>(out guid, out str);
			ComIdentifiers2.LayoutsExtensionId = guid.ToString(StringLookup.Decrypt("", 59038));
			ComIdentifiers2.LayoutsExtensionProgId = str;
		}
		/// <summary>
		/// The GUID comes from Type.GUID, which is the GuidAttribute value when one is present.
		/// Marshal gives the ProgID as the ProgIdAttribute value or the namespace-qualified type
		/// name. An ArgumentException for a type that COM cannot create leaves progId null instead
		/// of failing type initialization.
		/// </summary>
		private static void GetComIdentity<T0>(out Guid guid, out string progId) where T0 : class
		{
			Type type = typeof (T0);
			progId = null;
			guid = type.GUID;
			try
			{
				progId = Marshal.GenerateProgIdForType(type);
			}
			catch (ArgumentNullException)
			{
			}
			catch (ArgumentException)
			{
			}
		}
	}
}
