/*
 * Opens a web address for the centre of the active ArcMap view at a whole-number detail level.
 * OnCreate fills an ascending threshold list and then, given an IMxDocument, a
 * GoToActiveViewProvider that Enabled and DoExecute read the view from. DoExecute converts the
 * extent to WGS84, takes the midpoint and gets an extent ratio from MapScale. It maps that ratio
 * onto the thresholds to pick a level, builds the address from looked-up fragments and formatted
 * numbers, and passes it to OnlineResourceHelper.GoTo.
 */
namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    using ESRI.ArcGIS.Geometry;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Text;
    using SoldeVik.Utils.AL;
    using SoldeVik.IxdaVan.Tools.GoTo;
    using SoldeVik.IxdaVan.UI.Images;
    using BriteTra.Resources;
    using MapScale = global::IxdaVan.MapScale;
    using StringLookup = global::IxdaVan.StringLookup;

    [Guid("4feb47fb-7477-4ce9-9830-dec32ef09648")]
    [ProgId("SoldeVik.IxdaVan.ArcGIS.Commands.GoToOpenStreetMapCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    public sealed class GoToOpenStreetMapCmd : SoldeVikPaidCommand
    {
        public GoToOpenStreetMapCmd()
        {
            _caption = Resource.GoToOpenStreetMapCmd_Caption;
            _name = StringLookup.Decrypt("", 58383);
            _bitmap = ImageManager.GetBitmap(_name);
            _toolTip = Resource.GoToOpenStreetMapCmd_Tooltip;
            VideoId = StringLookup.Decrypt("", 61298);
            _message = Resource.GoToOpenStreetMapCmd_Message;
        }

        private GoToActiveViewProvider _activeViewProvider;

        /// <summary>
        /// Ascending thresholds that DoExecute compares the extent ratio against. The list holds 17
        /// entries, so the detail level always falls between 1 and 17.
        /// </summary>
        private List<double> _zoomThresholds;

        public const string _NAME = "GoToOpenStreetMap";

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
            // The list is filled before the document check, so it exists even when no provider is
            // created.
            _zoomThresholds = new List<double>
            {
                0.6096,
                1.524,
                3.048,
                6.437376,
                10.72896,
                26.822400000000002,
                53.644800000000004,
                107.28960000000001,
                214.57920000000001,
                429.15840000000003,
                858.3168000000001,
                1609.344,
                3218.688,
                6437.376,
                10728.96,
                26822.4,
                75102.72
            };

            var mxDocument = Document as ESRI.ArcGIS.ArcMapUI.IMxDocument;

            var isFalse = mxDocument == null;

            if (isFalse) return;

            _activeViewProvider = new GoToActiveViewProvider(mxDocument);
        }

        protected override void DoExecute()
        {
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

            var x = (xmin + xmax) / 2.0;
            var y = (ymin + ymax) / 2.0;
            var extentRatio = MapScale.ComputeExtentRatio(activeView);

            var levelOfDetail = 0;
            // The loop finds the first threshold that is not below the ratio and is capped at the
            // last index. For example, a ratio of 5.0 passes 0.6096, 1.524 and 3.048 and stops at
            // index 3.
            while (levelOfDetail < _zoomThresholds.Count - 1 && extentRatio > _zoomThresholds[levelOfDetail])
            {
                levelOfDetail++;
            }

            // The index is inverted so that a larger ratio gives a lower level. Index 3 gives 17 -
            // 3 = 14. A ratio of 0.6096 or less gives 17, and anything above 26822.4 stops at
            // index 16, which gives 1.
            levelOfDetail = _zoomThresholds.Count - levelOfDetail;

            var sb = new StringBuilder();
            sb.Append(StringLookup.Decrypt("", 58018));
            sb.Append(StringLookup.Decrypt("", 60192));
            // Latitude-like y is written before x, and the level is appended last as an integer.
            sb.Append(MapScale.FormatDouble(y));
            sb.Append(StringLookup.Decrypt("", 62656));
            sb.Append(MapScale.FormatDouble(x));
            sb.Append(StringLookup.Decrypt("", 62874));
            sb.Append(MapScale.FormatInteger(levelOfDetail));
            OnlineResourceHelper.GoTo(sb.ToString());
        }
    }
}
