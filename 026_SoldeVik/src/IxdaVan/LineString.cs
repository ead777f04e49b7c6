using SoldeVik.Utils.Configurator.Configs;
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    ///     Represents a Google KML LineString.
    /// </summary>
    /// <inheritdoc cref="KmlGeometry" />
    /// <inheritdoc cref="IExtrusionSettings" />
    /// <inheritdoc cref="IEnableable" />
    internal class LineString : KmlGeometry, IExtrusionSettings, IEnableable
    {
        internal const string ElementName = "LineString";
        private const string ExtrudeLocal = "extrude";
        private const string TessellateLocal = "tessellate";
        private const string AltModeLocal = "altitudeMode";
        private const ExtrudeAltMode DefaultAltMode = ExtrudeAltMode.RelativeToGround;
        private Boolean extrude;
        private bool tessellate;
        private ExtrudeAltMode altitudeMode;
        private CoordinateList coordinates;

        internal LineString()
        {
        }

        /// <summary>
        ///     Gets the geometry tag.
        /// </summary>
        /// <value>
        ///     The geometry tag.
        /// </value>
        protected override String Tag
        {
            get { return ElementName; }
        }

        /// <summary>
        ///     <para>extrude</para>
        ///     <para>Default value: <c>false</c></para>
        ///     <para>
        ///         Specifies whether to connect the LineString to the ground.
        ///         <list type="bullet">
        ///             <item>
        ///                 <description>
        ///                     <para><c>false</c></para>
        ///                     <para>The LineString is not connected to the ground</para>
        ///                 </description>
        ///             </item>
        ///             <item>
        ///                 <description>
        ///                     <para><c>true</c></para>
        ///                     <para>
        ///                         The LineString is connected to the ground by line segments that extend from the
        ///                         ground to each vertex of the LineString.
        ///                     </para>
        ///                 </description>
        ///             </item>
        ///         </list>
        ///     </para>
        /// </summary>
        public Boolean Extrude
        {
            get { return extrude; }
            set { extrude = value; }
        }

        /// <summary>
        ///     <para>tessellate</para>
        ///     <para>Default value: <c>false</c></para>
        ///     <para>Specifies whether to allow the LineString to follow the terrain.</para>
        /// </summary>
        public bool Tessellate
        {
            get { return tessellate; }
            set { tessellate = value; }
        }

        /// <summary>
        ///     <para>altitudeMode</para>
        ///     <para>Default value: <see cref="ExtrudeAltMode.RelativeToGround" /></para>
        ///     <para>
        ///         Specifies how altitude components in the
        ///         <see cref="Coordinates" />
        ///         element are interpreted.
        ///     </para>
        /// </summary>
        /// <value>
        ///     <dl>
        /// <dt><see cref="ExtrudeAltMode.ClampToGround" />[Default] or <see cref="ExtrudeAltMode.RelativeToGround" /></dt>
        /// <dd>
        ///             Interpret altitude values as relative to the ground.
        ///         </dd>
        /// <dt><see cref="ExtrudeAltMode.Absolute" /></dt>
        /// <dd>
        ///             Interpret altitude values as being relative to sea level.
        ///         </dd>
        /// <dt><see cref="ExtrudeAltMode.RelativeToSeaFloor" /></dt>
        /// <dd>
        ///             Interpret altitude values as height above the sea floor.
        ///         </dd>
        /// </dl>
        /// </value>
        public ExtrudeAltMode AltitudeMode
        {
            get { return altitudeMode; }
            set { altitudeMode = value; }
        }


        /// <summary>
        ///     <para>coordinates</para>
        ///     <para>Decimal "valued" coordinates: <c>lon,lat[,alt]</c></para>
        /// </summary>
        internal CoordinateList Coordinates
        {
            get { return coordinates; }
            set { coordinates = value; }
        }

        /// <summary>
        ///     Reads the <see cref="LineString" />, <see cref="LineString" />.
        /// </summary>
        /// <param name="element">
        ///     The <see cref="XElement" /> being read.
        /// </param>
        /// <seealso cref="XElement" />
        protected internal override void ReadFromXElement(XElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }
            base.ReadFromXElement(element);
            var extrude = element.GetBoolValue(ExtrudeLocal);
            Extrude = extrude.HasValue ? extrude.Value : false;

            var tesselate = element.GetBoolValue(TessellateLocal);
            tessellate = tesselate.HasValue && tesselate.Value;

            string altitudeMode  = null;

            altitudeMode = element.GetStringValue(AltModeLocal);
            AltitudeMode = XmlExtensions.FindKeyByValue(ExtrudeAltModeLabels.Labels, altitudeMode,  DefaultAltMode);

            var coordVal = element.GetStringValue("coordinates");

            Coordinates = new CoordinateList();
            Coordinates.ParseCoordinates(coordVal);
        }

        /// <summary>
        ///     Writes the <see cref="LineString" />.
        /// </summary>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        /// <seealso cref="XElement" />
        protected internal override XElement ToXElement()
        {
            var element = base.ToXElement();

            element.Add(new XElement(ExtrudeLocal, Extrude));

            element.Add(new XElement(TessellateLocal, Tessellate));

            if (AltitudeMode != ExtrudeAltMode.ClampToGround)
            {
                var altitudeMode = ExtrudeAltModeLabels.Labels[AltitudeMode];

                element.Add(new XElement(AltModeLocal, altitudeMode));
            }

            var coordsVal = Coordinates.FormatCoordinates();

            element.Add(new XElement("coordinates", coordsVal));

            return element;
        }
    }
}
