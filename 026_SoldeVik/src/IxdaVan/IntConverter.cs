/*
 * Stores an int as an invariant-culture string registry value and parses it back; a null input
 * becomes an empty string, which ToRegistry turns into null.
 */
namespace IxdaVan {
	using System.Globalization;
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class IntConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			string text = value == null ? string.Empty : ( (int)value ).ToString( CultureInfo.InvariantCulture );
			return new RegistryValue { Value = text, Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue rv ) {
			var text = rv.Value as string;
			if ( string.IsNullOrEmpty( text ) )
				return null;

			// Unparsable text, such as 1.5, yields null.
			if ( int.TryParse( text, out int parsedValue ) ) {
				return parsedValue;
			}

			return null;
		}
	}
}
