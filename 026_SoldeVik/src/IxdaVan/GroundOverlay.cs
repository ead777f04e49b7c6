/*
 * Maps a ground overlay between its XML element and typed fields. ReadFromXElement lets the base
 * class read the shared overlay content, then fills altitude and altitude mode, and finally either
 * a bounding box or a quad extent. ToXElement extends the base element with the same values in
 * that order. On read the box and the quad are alternatives, so a source with a box element never
 * sets Extent. On write, each of the two that is non-null is emitted.
 */
using System;
using System.Xml.Linq;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;
namespace IxdaVan
{
    internal class GroundOverlay : Overlay
    {
        internal const string GroundOverlayElement = "GroundOverlay";

        private const string AltitudeElement = "altitude";

        private const string AltitudeModeElement = "altitudeMode";

        private const ExtrudeAltMode DefaultAltitudeMode = ExtrudeAltMode.Absolute;

        /// <summary>
        /// On read this is set from GetIntValue, and becomes 0 when that call yields null.
        /// </summary>
        private double altitude;

        private ExtrudeAltMode altitudeMode;

        private LatLonBox boundingBox;

        private LatLonQuad extent;

        /// <summary>
        /// Leaves Altitude at 0, AltitudeMode at the enum's zero value and both shapes null until
        /// ReadFromXElement or the setters fill them.
        /// </summary>
        public GroundOverlay()
        {
        }

        public GroundOverlay(KmlFeature parent)
            : base(parent)
        {
        }

        protected override string Tag
        {
            get
            {
                return StringLookup.Decrypt("", 59038);
            }
        }

        internal double Altitude
        {
            get
            {
                return altitude;
            }

            set
            {
                altitude = value;
            }
        }

        internal ExtrudeAltMode AltitudeMode
        {
            get
            {
                return altitudeMode;
            }

            set
            {
                altitudeMode = value;
            }
        }

        internal LatLonBox BoundingBox
        {
            get
            {
                return boundingBox;
            }

            set
            {
                boundingBox = value;
            }
        }

        internal LatLonQuad Extent
        {
            get
            {
                return extent;
            }

            set
            {
                extent = value;
            }
        }

        protected internal override void ReadFromXElement(XElement root)
        {
            if (root == null)
            {
                throw new ArgumentNullException(StringLookup.Decrypt("", 63541));
            }

            // The base class reads the shared overlay content before the ground-specific children
            // below.
            base.ReadFromXElement(root);
            var altitude = root.GetIntValue(StringLookup.Decrypt("", 61951));
            Altitude = altitude ?? 0;
            var altitudeMode = root.GetStringValue(StringLookup.Decrypt("", 62667));
            // A missing or unmatched label falls back to the third argument, Absolute.
            AltitudeMode = XmlExtensions.FindKeyByValue<ExtrudeAltMode>(ExtrudeAltModeLabels.Labels, altitudeMode, ExtrudeAltMode.Absolute);
            var latLonBoxElement = root.FindElement(StringLookup.Decrypt("", 60635));
            if (latLonBoxElement != null)
            {
                // A box that fails with ApplicationException is logged and dropped, leaving
                // BoundingBox null rather than half-filled; other exception types still propagate
                // to the caller.
                try
                {
                    BoundingBox = new LatLonBox();
                    BoundingBox.FromXml(latLonBoxElement);
                }
                catch (ApplicationException ex)
                {
                    BoundingBox = null;
                    Logger.Error(ex);
                }
            }
            else
            {
                // The quad is only looked for when no box element exists.
                var latLonQuadElement = root.FindElement(StringLookup.Decrypt("", 58527));
                if (latLonQuadElement != null)
                {
                    Extent = new LatLonQuad();
                    Extent.FromXml(latLonQuadElement);
                }
            }
        }

        protected internal override XElement ToXElement()
        {
            var xel = base.ToXElement();
            // Altitude is written under the same lookup key that ReadFromXElement reads it from.
            xel.Add(new XElement(StringLookup.Decrypt("", 61951), Altitude));
            var altitudeMode = AltitudeMode;
            // ClampToGround produces no mode element; every other mode is written as its label
            // from ExtrudeAltModeLabels.
            if (altitudeMode != ExtrudeAltMode.ClampToGround)
            {
                var val = ExtrudeAltModeLabels.Labels[AltitudeMode];
                xel.Add(new XElement(StringLookup.Decrypt("", 62667), val));
            }

            if (BoundingBox != null)
            {
                xel.Add(BoundingBox.ToXml());
            }

            if (Extent != null)
            {
                xel.Add(Extent.ToXml());
            }

            return xel;
        }
    }
}
