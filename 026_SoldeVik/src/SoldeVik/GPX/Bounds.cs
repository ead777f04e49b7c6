/*
 * Holds a bounding box and converts it to and from a GPX bounds element. Serialize builds the
 * element through GpxSchemaBuilder and adds minlat, maxlat, minlon and maxlon from XMin, XMax,
 * YMin and YMax in that order. Deserialize reads the same four attributes back into those
 * properties, so minlat goes to XMin, maxlat to XMax, minlon to YMin and maxlon to YMax.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Xml.Linq;
using IxdaVan;

#endregion

namespace SoldeVik.GPX
{
    #region Bounds

    //  <xsd:complexType name="boundsType">
    public sealed class Bounds : IXmlPersistable
    {    
        /// <summary>
        /// Deserialize compares only the local name against this, so a bounds element in any
        /// namespace is accepted.
        /// </summary>
        internal const string Tag = "bounds";

        private double minlatField;

        private double maxlatField;

        private double minlonField;

        private double maxlonField;

        private double zMinField;

        private double zMaxField;

        #region Properties

        //    <xsd:attribute name="minlat" type="latitudeType" use="required"/>
        public double XMin
        {
            get { return this.minlatField; }
            set { this.minlatField = value; }
        }

        //    <xsd:attribute name="maxlat" type="latitudeType" use="required"/>
        public double XMax
        {
            get { return this.maxlatField; }
            set { this.maxlatField = value; }
        }

        //    <xsd:attribute name="minlon" type="longitudeType" use="required"/>
        public double YMin
        {
            get { return this.minlonField; }
            set { this.minlonField = value; }
        }

        //    <xsd:attribute name="maxlon" type="longitudeType" use="required"/>
        public double YMax
        {
            get { return this.maxlonField; }
            set { this.maxlonField = value; }
        }

        public double ZMin
        {
            get { return this.zMinField; }
            set { this.zMinField = value; }
        }

        public double ZMax
        {
            get { return this.zMaxField; }
            set { this.zMaxField = value; }
        }

        #endregion

        public XElement Serialize(XNamespace ns = null)
        {
            XElement boundsElement = GpxSchemaBuilder.CreateElement(Tag);

            boundsElement.Add(GpxSchemaBuilder.CreateAttribute("minlat", XMin));

            boundsElement.Add(GpxSchemaBuilder.CreateAttribute("maxlat", XMax));

            boundsElement.Add(GpxSchemaBuilder.CreateAttribute("minlon", YMin));

            boundsElement.Add(GpxSchemaBuilder.CreateAttribute("maxlon", YMax));

            return boundsElement;
        }

        public void Deserialize(XElement element)
        {
            // A null or differently named element returns early and leaves every property at its
            // current value instead of throwing.
            if (element == null)
            {
                return;
            }

            if (!element.IsElementNamed(Tag))
            {
                return;
            }

            // All four attributes must be present: GetAttribute returns null when no attribute
            // matches, and reading Value on that throws. Values parse with the invariant culture,
            // so "45.5" reads as forty-five and a half whatever the machine locale.
            XMin = Convert.ToDouble(XElementExtensions.GetAttribute(element, "minlat").Value, CultureInfo.InvariantCulture);

            XMax = Convert.ToDouble(XElementExtensions.GetAttribute(element, "maxlat").Value, CultureInfo.InvariantCulture);

            YMin = Convert.ToDouble(XElementExtensions.GetAttribute(element, "minlon").Value, CultureInfo.InvariantCulture);

            YMax = Convert.ToDouble(XElementExtensions.GetAttribute(element, "maxlon").Value, CultureInfo.InvariantCulture);
        }
    }

    #endregion
}
