using System;
using System.Linq;
using System.Xml.Linq;

/*
Namespace Reference 

	A Placemark is a Feature with associated Geometry. 
	In the Google Earth client, a Placemark is represented by a list item in either the Places panel or Temporary Places panel. 
	A Placemark with a Point has an icon associated with it that marks a point on the Earth in the 3D viewer. In the original Keyhole implementation, 
	the Geometry in the Placemark was limited to a Point. 

	KML 2.2 supports new Geometry elements, such as Model, and allows more than one geometry in a Placemark.
	In Google Earth 3D viewer, a Placemark with a Polygon renders a filled Polygon. 
	A Placemark with a Model goes to the location of the Model and points in the direction indicated by Orientation.

	Syntax 	

	<Placemark id="ID">
	  <!-- inherited from Feature element -->
	  <name>...</name>  <!-- string -->
	  <visibility>1</visibility>  <!-- boolean -->
	  <open>0</open>  <!-- boolean -->
	  <atom:author>...<atom:/author>  <!-- xmlns:atom -->
	  <atom:link>...<atom:/link> <!-- xmlns:atom -->
	  <address>...</address> <!-- string -->
	  <xal:AddressDetails>...</xal:AddressDetails> <!-- xmlns:xal -->
	  <phoneNumber>...</phoneNumber>  <!-- string -->
	  <Snippet maxLines="2">...<Snippet>  <!-- string blank 2 lines -->
	  <description>...</description>
	  <LookAt>...</LookAt>
	  <TimePrimitive>...</TimePrimitive>
	  <styleUrl>...</styleUrl>  <!-- anyURI -->
	  <StyleSelector>...</StyleSelector>
	  <Region>...</Region>
	  <ExtendedData>...</ExtendedData>
	 
	  <!-- specific to Placemark element -->
	  <Geometry>...</Geometry>
	</Placemark>



	The first seven child elements are inherited from Feature. AtomPersonConstruct is optional when specified as an  extension

	<!-- Additional Placemark child elements specified in OGC KML 2.2: -->
	  <Geometry>...</Geometry>

	<!-- Additional Placemark child elements specified by Google: -->
	  <gx:balloonVisibility>0</gx:balloonVisibility>
	</Placemark>


*/

namespace IxdaVan
{
	internal class Placemark: KmlFeature
	{

	    internal const string PlacemarkTag = "Placemark";

		#region Properties
	    internal KmlGeometry Geometry { get; set; }
		protected override string Tag
		{
			get { return Placemark.PlacemarkTag; }
		}

		#endregion Properties

		#region C'tor and Ctor

		internal Placemark()
		{

		}

		internal Placemark(KmlFeature con)
			: base(con)
		{

	    }

		#endregion C'tor and Ctor

		#region KmlElement Members

		protected internal override void ReadFromXElement(XElement element)
		{

			if (element == null)
				throw new ArgumentNullException("element_for_initialization");

			base.ReadFromXElement(element);

			var geomTmpl = element.WhereElementAmong(KmlGeometry.GeometryTags).ToList();
			Geometry = KmlGeometry.ParseGeometry(geomTmpl.FirstOrDefault());

		}

		protected internal override XElement ToXElement()
		{
			var res = base.ToXElement();
			if (Geometry != null)
				res.Add(Geometry.ToXElement());
			return res;
		}

		#endregion
	}
}
