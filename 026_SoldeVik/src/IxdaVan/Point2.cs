using System;
using System.Linq;
using System.Xml.Linq;
using SoldeVik.Utils.Configurator.Configs;


namespace IxdaVan
{
/*
	A Point defines a single geographic location specified by longitude, latitude, and (optional) altitude. 
	A Point is rendered as a point marker or icon on a two-dimensional map.

	<-------------
	<Point id="ID">
	  <!-- inherited from Geometry element -->
	  <extrude>0</extrude>  <!-- boolean --> <!-- Snapping a geometry to a terrain and use the structure's base altitude -->
	  <altitudeMode>clampToGround</altitudeMode> <!--or relativeToGround, or absolute -->
	  
	  <!-- specific to Point -->
	  <coordinates>...</coordinates> 
	</Point>
*/

	internal class Point2 : KmlGeometry, IExtrusionSettings
	{
		#region Properties
		internal const string PointTag = "Point";
		private const string extrude = "extrude";

		private const string altitudemode = "altitudeMode";

		private const string coordinates = "coordinates";
		const ExtrudeAltMode default_value_for_altitude_mode = ExtrudeAltMode.ClampToGround;

		internal Point2()
		{
		}

		#region IExtrusionSettings Members

		protected override string Tag
		{
			get { return PointTag; }
		}

		private bool _extrude;
		public bool Extrude
		{
			get { return _extrude; }
			set { _extrude = value; }
		}

		public ExtrudeAltMode AltitudeMode { get; set; }

		private Coordinate _coordinate;
		internal Coordinate Coordinates {
			get { return _coordinate; }
			set { _coordinate = value; }
		}
		#endregion

		protected internal override void ReadFromXElement(XElement element)
		{
			if (element == null)
				throw new ArgumentNullException("Geometry_abstract element null");


			base.ReadFromXElement(element);

			var elExtrude = element.FindElement(extrude);
			Extrude = (elExtrude != null) ? (bool?)elExtrude ?? false : false;

			var altitudeModeStr = XmlExtensions.GetStringValue(element, altitudemode);
			AltitudeMode = XmlExtensions.FindKeyByValue<ExtrudeAltMode>(ExtrudeAltModeLabels.Labels, altitudeModeStr, default_value_for_altitude_mode);

			var coordinatesValue = XmlExtensions.GetStringValue(element, coordinates);

			Coordinates = new Coordinate();
			Coordinates.Parse(coordinatesValue, false);
		}



		protected internal override XElement ToXElement()
		{
			var res = base.ToXElement();
			
			res.Add(new XElement(extrude, Extrude));
			
			if (AltitudeMode != default(ExtrudeAltMode))
			{
				var altModeStr = ExtrudeAltModeLabels.Labels[AltitudeMode];
				res.Add(new XElement(altitudemode, altModeStr));
			}

			var coordinateValue = Coordinates.Format();
			res.Add(new XElement(coordinates, coordinateValue));

			return res;
		}

		#endregion
	}

}
