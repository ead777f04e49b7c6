/*
 * Passes a string through as a String registry value; ToRegistry turns null or empty text into
 * null, so an empty string comes back as null.
 */
namespace IxdaVan {
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal class StringConverter2 : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			var text = (string)value;
			return new RegistryValue { Value = text, Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue registryValue ) {
			var text = registryValue.Value as string;
			if ( string.IsNullOrEmpty( text ) )
				return null;

			return text;
		}
	}
}
