/*
 * Builds a web address for the centre and scale of the active ArcMap view and hands it to
 * OnlineResourceHelper.GoTo. OnCreate wraps the document in a GoToActiveViewProvider, and both
 * Enabled and DoExecute read the view through that provider, so neither does anything until
 * OnCreate has found an IMxDocument. DoExecute converts the view extent to WGS84 bounds and takes
 * their midpoint. It then asks MapScale for a scale percent and joins looked-up string fragments
 * with the formatted numbers.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using ESRI.ArcGIS.Carto;
    using ESRI.ArcGIS.Geometry;
    using System;
    using System.Runtime.InteropServices;
    using System.Text;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Tools.GoTo;
    using SoldeVik.IxdaVan.UI.Images;
    using BriteTra.Resources;
    using MapScale = global::IxdaVan.MapScale;
    using StringLookup = global::IxdaVan.StringLookup;

    /// <summary>
    /// The fixed Guid and ProgId are the COM identity of this command, so changing either makes it
    /// a different command to anything already registered against the old values.
    /// </summary>
    [Guid("3b54e5a1-0a10-497d-a022-e443d628634d")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToGoogleMapsCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class GoToGoogleMapsCmd : SoldeVikPaidCommand
    {
        public GoToGoogleMapsCmd()
        {
            // _name has to be assigned before _bitmap, because the bitmap is looked up by that
            // name.
            _caption = Resource.GoToGoogleMapsCmd_Caption;
            _name = StringLookup.Decrypt("", 59459);
            _bitmap = ImageManager.GetBitmap(_name);
            _toolTip = Resource.GoToGoogleMapsCmd_Tooltip;
            VideoId = StringLookup.Decrypt("", 61298);
            _message = Resource.GoToGoogleMapsCmd_Message;
        }

        private GoToActiveViewProvider _activeViewProvider;

        public const string _NAME = "GoToGoogleMaps";

        /// <summary>
        /// Returns false when OnCreate found no IMxDocument, leaving the provider null, or when the
        /// view or its extent is null. This keeps the command greyed out in the cases where
        /// DoExecute would return early.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                var activeViewProvider = _activeViewProvider;
                var isFalse = activeViewProvider == null;

                if (isFalse) return false;

                var activeView = _activeViewProvider.View;

                return activeView != null && (activeView.Extent != null);
            }
        }

        protected override void OnCreate()
        {
            var mxDocument = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;

            var isFalse = mxDocument == null;

            if (isFalse) return;

            _activeViewProvider = new GoToActiveViewProvider(mxDocument);
        }

        protected override void DoExecute()
        {
            // Each null check repeats the Enabled conditions, because the view can change between
            // the enabled test and the click.
            var activeViewProvider = _activeViewProvider;
            var isFalse = activeViewProvider == null;

            if (isFalse) return;

            var activeView = _activeViewProvider.View;

            isFalse = activeView == null;

            if (isFalse) return;

            var extent = activeView.Extent;

            isFalse = extent == null;

            if (isFalse) return;

            double xmin;
            double ymin;
            double xmax;
            double ymax;
            MapScale.QueryWgs84Coords(extent, out xmin, out ymin, out xmax, out ymax);

            // Midpoint of the WGS84 bounds, for example xmin 10 and xmax 12 give x = 11.
            var x = (xmin + xmax) / 2.0;
            var y = (ymin + ymax) / 2.0;
            var zoom = MapScale.ComputeScalePercent(activeView);

            var sb = new StringBuilder();
            sb.Append(StringLookup.Decrypt("", 60784));
            sb.Append(StringLookup.Decrypt("", 60334));
            // The y midpoint is appended before x, so the latitude-like value leads the pair.
            sb.Append(MapScale.FormatDouble(y));
            sb.Append(StringLookup.Decrypt("", 60388));
            sb.Append(MapScale.FormatDouble(x));
            sb.Append(StringLookup.Decrypt("", 60388));
            // The scale percent is written with the same FormatDouble used for the coordinates,
            // followed by its own looked-up suffix.
            sb.Append(MapScale.FormatDouble(zoom)).Append(StringLookup.Decrypt("", 61811));
            sb.Append(StringLookup.Decrypt("", 57466));
            sb.Append(StringLookup.Decrypt("", 63396));
            sb.Append(StringLookup.Decrypt("", 60089));
            OnlineResourceHelper.GoTo(sb.ToString());
        }
    }
}
