/*
 * Opens Google Maps in a web browser, centred on the area currently shown in the active view.
 * OnCreate sets up an ActiveViewWatcher, and both Enabled and DoExecute read the current extent
 * through it.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common;
using SoldeVik.Utils;
using BriteTra.Properties;
using BriteTra.Resources;

namespace BriteTra.Commands
{
	[Guid("3b54e5a1-0a10-497d-a022-e443d628634d")]
	[ClassInterface(ClassInterfaceType.None)]
	[ProgId("BriteTra.Commands.GoToGoogleMapsCmd")]
	[ComVisible(true)]
	public sealed class GoToGoogleMapsCmd : SoldeVikBaseCommand
	{
		public const string _NAME = "GoToGoogleMaps";

		/// <summary>
		/// This stays null when the command is created without an application or an ArcMap
		/// document, which keeps the command disabled.
		/// </summary>
		private ActiveViewWatcher _activeViewWatcher;

		public GoToGoogleMapsCmd()
		{
			_caption = Resource.GoToGoogleMapsCmd_Caption;
			_toolTip = Resource.GoToGoogleMapsCmd_Tooltip;
			_message = Resource.GoToGoogleMapsCmd_Message;
			_bitmap = Properties.Resources.goto_google_maps;
			_name = _NAME;
		}

		public override bool Enabled
		{
			get
			{
				if (_activeViewWatcher == null)
					return false;
				IActiveView activeView = _activeViewWatcher.ActiveView;
				if (activeView == null)
					return false;
				return activeView.Extent != null;
			}
		}

		protected override void OnCreate()
		{
			if (Application != null)
			{
				var doc = Application.Document as IMxDocument;
				if (doc != null) this._activeViewWatcher = new ActiveViewWatcher(doc);
			}
		}

		protected override void DoExecute()
		{
			if (_activeViewWatcher == null)
				return;
			IActiveView activeView = _activeViewWatcher.ActiveView;
			if (activeView == null)
				return;
			IEnvelope extent = activeView.Extent;
			if (extent == null)
				return;
			IEnvelope wgsExt = extent;
			double xmin, xmax, ymin, ymax;
			// The extent's bounds come back through out parameters in min-x, min-y, max-x, max-y
			// order.
			WebMapHelper.GetGeographicExtent(wgsExt, out xmin, out ymin, out xmax, out ymax);
			// For example, bounds x 10 to 12 and y 50 to 51 give the centre 11, 50.5 and a span of
			// 1, 2.
			double x = (xmin + xmax)/2;
			double y = (ymin + ymax)/2;

			var sb = new System.Text.StringBuilder();
			// The query puts latitude first: ll is the centre as y,x and spn is the extent's
			// height,width.
			sb.Append("http://maps.google.com/maps?ll=");
			sb.Append(WebMapHelper.FormatNumber(y));
			sb.Append(",");
			sb.Append(WebMapHelper.FormatNumber(x));
			sb.Append("&spn=");
			sb.Append(WebMapHelper.FormatNumber(ymax - ymin));
			sb.Append(",");
			sb.Append(WebMapHelper.FormatNumber(xmax - xmin));
			WebMapHelper.OpenUrl(sb.ToString());
		}
	}
}
