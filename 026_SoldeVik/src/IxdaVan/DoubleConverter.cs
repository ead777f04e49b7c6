/*
 * Stores a double as an invariant-culture string registry value and parses it back, so the text
 * always uses a period as its decimal separator.
 */
namespace IxdaVan {
	using System.Globalization;
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class DoubleConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			string text = value == null ? string.Empty : ( (double)value ).ToString( CultureInfo.InvariantCulture );
			return new RegistryValue { Value = text, Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue registryValue ) {
			var text = registryValue.Value as string;
			if ( string.IsNullOrEmpty( text ) )
				return null;

			// Null, empty or unparsable text all yield null.
			if ( double.TryParse( text, NumberStyles.Any, CultureInfo.InvariantCulture, out double parsedValue ) ) {
				return parsedValue;
			}

			return null;
		}
	}
}
