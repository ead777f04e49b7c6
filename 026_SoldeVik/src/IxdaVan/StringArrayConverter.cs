/*
 * Joins a string array into one String registry value and splits it back into an array.
 */
namespace IxdaVan {
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal class StringArrayConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			var items = (string[])value;
			return new RegistryValue { Value = items is null ? string.Empty : string.Join( StringLookup.Decrypt( "", 0xF4CE ), items ), Kind = RegistryValueKind.String };
		}

		public object ToRegistry( RegistryValue registryValue ) {
			var text = registryValue.Value as string;
			if ( string.IsNullOrEmpty( text ) )
				return null;

			// Splits on ';'; an empty stored string, including one written for a null array,
			// yields null rather than an empty array.
			return text.Split( ';' );
		}
	}
}
