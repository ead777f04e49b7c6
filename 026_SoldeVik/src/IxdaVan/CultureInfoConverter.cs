/*
 * Converts a CultureInfo to a string registry value and back. FromRegistry keeps only the neutral
 * culture name, so de-DE is stored as de. ToRegistry expands a neutral name into a specific
 * culture, so a saved region may come back as a different one.
 */
namespace IxdaVan {
	using System;
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Logging;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class CultureInfoConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			var culture = value as System.Globalization.CultureInfo;
			if ( culture != null ) {
				return new RegistryValue { Value = culture.IsNeutralCulture ? culture.Name : culture.Parent.Name, Kind = RegistryValueKind.String };
			}

			return null;
		}

		public object ToRegistry( RegistryValue registryValue ) {
			var langName = registryValue.Value as string;
			if ( !string.IsNullOrEmpty( langName ) ) {
				try {
					var ci = new System.Globalization.CultureInfo( langName );
					return ci.IsNeutralCulture ? System.Globalization.CultureInfo.CreateSpecificCulture( ci.Name ) : ci;
				} catch ( ArgumentException ex ) {
					Logger.Error( ex );
				}
			}

			return null;
		}
	}
}
