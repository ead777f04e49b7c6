/*
 * Opens Google Earth on the web, centred on the current ArcMap view. OnCreate wraps the map
 * document in a GoToActiveViewProvider. Enabled and DoExecute both reach the active view and its
 * extent through that provider, and stop as soon as any link in the chain is null. DoExecute
 * converts the extent to WGS84 bounds, takes their midpoint and an altitude value, and builds the
 * address with ConstructURL. It then passes the address to OnlineResourceHelper.GoTo.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

using SoldeVik.Utils.AL;

using SoldeVik.IxdaVan.UI.Images;
using SoldeVik.IxdaVan.MahApps.Metro;
using SoldeVik.IxdaVan.Tools.GoTo;

using BriteTra.Resources;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// Go To in Google Earth Web
    /// </summary>
    [Guid("afbeb9f5-0c6d-4e65-bf96-de821d33cc25")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToGoogleEarthWebCmd")]
    [ComVisible(true)]
    public sealed class GoToGoogleEarthWebCmd : SoldeVikPaidCommand
    {
        public const string _NAME = "GoToGoogleEarthWeb";

        /// <summary>
        /// Set only by OnCreate, and only when the document is an IMxDocument; while it is null the
        /// command stays disabled and DoExecute does nothing.
        /// </summary>
        private GoToActiveViewProvider pvtView = null;

        public GoToGoogleEarthWebCmd() : base()
        {
            _caption = Resource.GoToGoogleEarthWebCmd_Caption;
            _toolTip = Resource.GoToGoogleEarthWebCmd_Tooltip;
            _message = Resource.GoToGoogleEarthWebCmd_Message;
            _name = _NAME;
            _bitmap = ImageManager.GetBitmap(_name);
            VideoId = "VIDEO_ID_PLACEHOLDER";
        }

        #region Base-class methods overrides
        /// <summary>
        /// Exclude command if nothing (to work with) is loaded
        /// </summary>
        public override bool Enabled
        {
            // Applies the same three null checks, on provider, view and extent, that DoExecute
            // makes before it builds a URL, so the command is enabled only when execution can
            // reach the browser call.
            get
            {
                if (ReferenceEquals(pvtView, null))
                {
                    return false;
                }

                IActiveView view = pvtView.View;
                if (ReferenceEquals(view, null))
                {
                    return false;
                }

                return !ReferenceEquals(view.Extent, null);
            }
        }

        protected override void OnCreate()
        {
            // A document of any other type leaves pvtView null, which keeps Enabled false for the
            // command's lifetime.
            IMxDocument doc = (Document as IMxDocument);
            if (!ReferenceEquals(doc, null))
            {
                pvtView = new GoToActiveViewProvider(doc);
            }
        }

        protected override void DoExecute()
        {
            if (ReferenceEquals(pvtView, null))
            {
                return;
            }

            IActiveView view = pvtView.View;
            if (ReferenceEquals(view, null))
            {
                return;
            }

            // The extent is re-read at execution time, so the URL follows the view as it stands
            // when the command is clicked.
            IEnvelope extent = view.Extent;
            if (ReferenceEquals(extent, null))
            {
                return;
            }

            // google map parameters
            double centerLon;
            double centerLat;
            double altitude;

            double xmin, ymin, xmax, ymax;
            global::IxdaVan.MapScale.QueryWgs84Coords(extent, out xmin, out ymin, out xmax, out ymax);

            // The centre is the plain midpoint of the WGS84 bounds: for example, xmin 10 and xmax
            // 12 give a longitude of 11, and ymin 40 and ymax 44 give a latitude of 42.
            centerLon = (xmin + xmax) / 2.0;
            centerLat = (ymin + ymax) / 2.0;
            // The value from ComputeScalePercent is passed on as the altitude argument of
            // ConstructURL.
            altitude = global::IxdaVan.MapScale.ComputeScalePercent(view);

            //open browser 
            OnlineResourceHelper.GoTo(ConstructURL(centerLat, centerLon, altitude));
        }

        #endregion Base-class methods overrides
                            
        #region Public Methods
        /// <summary>
        /// Appends each value, formatted by MapScale.FormatDouble, after a comma, and tags all but
        /// the first two with a letter suffix: alt a, dist d, fov y, hdg h, tilt t, rot r. For
        /// example, 42, 11 and 500 with the defaults give the sequence 42,11,500a,0d,53y,0h,0t,0r,
        /// with each number in FormatDouble's format.
        /// </summary>
        public string ConstructURL(double lat, double lng, double alt, double dist, double fov, double hdg, double tilt, double rot)
        {
            StringBuilder url = new StringBuilder();
            url.Append(@"https://earth.google.com/web/@");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(lat));
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(lng));
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(alt)).Append(@"a");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(dist)).Append(@"d");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(fov)).Append(@"y");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(hdg)).Append(@"h");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(tilt)).Append(@"t");
            url.Append(@",");
            url.Append(global::IxdaVan.MapScale.FormatDouble(rot)).Append(@"r");

            return url.ToString();
        }

        public string ConstructURL(double lat, double lng, double alt)
        {
            // Fixes the remaining view values: distance 0, field of view 53, and heading, tilt and
            // rotation 0.
            return ConstructURL(lat, lng, alt, 0.0, 53.0, 0.0, 0.0, 0.0);
        }
        #endregion Public Methods
    }
}
