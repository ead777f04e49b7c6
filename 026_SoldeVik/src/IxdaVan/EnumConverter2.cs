/*
 * Stores an enum value as a DWord registry value and rebuilds it as the enum type passed to the
 * constructor.
 */
namespace IxdaVan {
	using System;
	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class EnumConverter2 : IRegistryValueConverter {
		private readonly Type enumType;

		internal EnumConverter2( Type t ) { enumType = t; }

		public RegistryValue FromRegistry( object value ) {
			var val = value as Enum;
			// A value that is not an Enum gives a null Value.
			return new RegistryValue { Value = val, Kind = RegistryValueKind.DWord };
		}

		public object ToRegistry( RegistryValue rv ) {
			return Enum.ToObject( enumType, rv.Value );
		}
	}
}
