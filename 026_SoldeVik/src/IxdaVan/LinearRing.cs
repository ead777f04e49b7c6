using SoldeVik.Utils.Configurator.Configs;
using System;
using System.Xml.Linq;

namespace IxdaVan
{
    /// <summary>
    ///     Represents a Google KML LinearRing.
    /// </summary>
    /// <inheritdoc cref="KmlGeometry" />
    /// <inheritdoc cref="IExtrusionSettings" />
    /// <inheritdoc cref="IEnableable" />
    internal class LinearRing : KmlGeometry, IExtrusionSettings, IEnableable
    {
        internal const string ElementName = "LinearRing";
        private const string ExtrudeLocal = "extrude";
        private const string TessellateLocal = "tessellate";
        private const string AltModeLocal = "altitudeMode";
        private const ExtrudeAltMode DefaultAltMode = ExtrudeAltMode.RelativeToGround;
        private bool extrude;
        private Boolean tessellate;

        private ExtrudeAltMode altitudeMode;

        private CoordinateList coordinates;

        internal LinearRing()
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
        ///         Specifies whether to connect the <see cref="KmlGeometry" /> to the ground.
        ///         <list type="bullet">
        ///             <item>
        ///                 <description>
        ///                     <para><c>false</c></para>
        ///                     <para>The <see cref="KmlGeometry" /> is not connected to the ground</para>
        ///                 </description>
        ///             </item>
        ///             <item>
        ///                 <description>
        ///                     <para><c>true</c></para>
        ///                     <para>
        ///                         The <see cref="KmlGeometry" /> is connected to the ground by line segments that extend from the
        ///                         ground to each vertex of the <see cref="KmlGeometry" />.
        ///                     </para>
        ///                 </description>
        ///             </item>
        ///         </list>
        ///     </para>
        /// </summary>
        public bool Extrude
        {
            get { return extrude; }
            set { extrude = value; }
        }

        /// <summary>
        ///     <para>tessellate</para>
        ///     <para>Default value: <c>false</c></para>
        ///     <para>
        ///         Specifies whether to allow the <see cref="KmlGeometry" /> to follow the terrain.<br />
        ///         <c>true</c> requires value on <see cref="ExtrudeAltMode.ClampToGround" /> or
        ///         <see cref="ExtrudeAltMode.RelativeToSeaFloor" />
        ///     </para>
        /// </summary>
        public Boolean Tessellate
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
        ///         <dt><see cref="ExtrudeAltMode.ClampToGround" />[Default] or <see cref="ExtrudeAltMode.RelativeToGround" /></dt>
        ///         <dd>
        ///             Interpret altitude values as relative to the ground.
        ///         </dd>
        ///         <dt><see cref="ExtrudeAltMode.Absolute" /></dt>
        ///         <dd>
        ///             Interpret altitude values as being relative to sea level.
        ///         </dd>
        ///         <dt><see cref="ExtrudeAltMode.RelativeToSeaFloor" /></dt>
        ///         <dd>
        ///             Interpret altitude values as height above the sea floor.
        ///         </dd>
        ///     </dl>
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
        ///     Reads the <see cref="LinearRing" />, <see cref="LinearRing" />.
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
        ///     Writes the <see cref="LinearRing" />.
        /// </summary>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        /// <seealso cref="XElement" />
        protected internal override XElement ToXElement()
        {
            var element = base.ToXElement();

            element.Add(new XElement(ExtrudeLocal, Extrude));

            element.Add(new XElement(TessellateLocal, tessellate));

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
