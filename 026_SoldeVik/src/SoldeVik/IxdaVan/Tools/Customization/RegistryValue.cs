/*
 * Pairs a registry value kind with the object stored under it.
 */
namespace SoldeVik.IxdaVan.Tools.Customization {
	using Microsoft.Win32;

	public class RegistryValue {
		public RegistryValueKind Kind { get; set; }
		public object Value { get; set; }
	}
}
