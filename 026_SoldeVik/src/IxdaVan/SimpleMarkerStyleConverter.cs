/*
 * Maps five ArcGIS simple marker styles to fixed strings in a String registry value and back. One
 * static table serves both directions. FromRegistry indexes it by style, and ToRegistry searches
 * it by string and converts the matching key to the enum type given to the constructor.
 */
namespace IxdaVan {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ESRI.ArcGIS.Display;
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class SimpleMarkerStyleConverter : IRegistryValueConverter {
		private readonly Type enumType;

		private static readonly Dictionary<esriSimpleMarkerStyle, string> styleNames = new Dictionary<esriSimpleMarkerStyle, string> {
			{ esriSimpleMarkerStyle.esriSMSCircle, StringLookup.Decrypt( "", 0xF783 ) },
			{ esriSimpleMarkerStyle.esriSMSSquare, StringLookup.Decrypt( "", 0xEA9A ) },
			{ esriSimpleMarkerStyle.esriSMSCross, StringLookup.Decrypt( "", 0xF3D4 ) },
			{ esriSimpleMarkerStyle.esriSMSX, StringLookup.Decrypt( "", 0xED92 ) },
			{ esriSimpleMarkerStyle.esriSMSDiamond, StringLookup.Decrypt( "", 0xF395 ) }
		};

		internal SimpleMarkerStyleConverter( Type type ) { enumType = type; }

		public RegistryValue FromRegistry( object value ) {
			var markerStyle = (esriSimpleMarkerStyle)value;

			// A style outside the five table entries throws KeyNotFoundException.
			string styleString = styleNames[ markerStyle ];
			return new RegistryValue { Value = styleString, Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue registryValue ) {
			string s = (string)registryValue.Value;
			// Linear search over the five entries; a null or unknown string matches nothing and
			// yields null, while a non-string Value throws InvalidCastException at the cast above.
			List<KeyValuePair<esriSimpleMarkerStyle, string>> values = styleNames.Where( x => x.Value.Equals( s ) ).ToList();

			if ( values.Any() ) {
				Type type = this.enumType;

				KeyValuePair<esriSimpleMarkerStyle, string> first = values.First();
				return Enum.ToObject( type, first.Key );
			}

			return null;
		}
	}
}
