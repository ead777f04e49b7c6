/*
 * Round-trips a serializable object through BinaryFormatter, storing the bytes as a Binary
 * registry value.
 */
namespace IxdaVan {
	using System.Runtime.InteropServices;
	using System.IO;
	using System.Runtime.Serialization.Formatters.Binary;

	using Microsoft.Win32;
	using SoldeVik.IxdaVan.Tools.Customization;

	internal sealed class SerializableConverter : IRegistryValueConverter {
		public RegistryValue FromRegistry( object value ) {
			using ( var ms = new MemoryStream() ) {
				var bf = new BinaryFormatter();
				bf.Serialize( ms, value );
				ms.Flush();

				return new RegistryValue { Value = ms.ToArray(), Kind = RegistryValueKind.Binary };
			}
		}

		public object ToRegistry( RegistryValue registryValue ) {
			// Any Value that is not a byte array, including null, yields null.
			if ( !( registryValue.Value is byte[] bytes ) )
				return null;

			try {
				using ( var ms = new MemoryStream( bytes ) ) {
					var bf = new BinaryFormatter();
					return bf.Deserialize( ms );
				}
			} catch ( COMException ) {
				return null;
			}
		}
	}
}
