using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	/// <summary>
	/// Editable attribute set; edits stay pending until Save or Discard is called.
	/// </summary>
	public interface IObjectAttributes
	{
		/// <summary>
		/// Attributes collection
		/// </summary>
		IXtAttribute[] Attributes { get; }

		/// <summary>
		/// Saves edits
		/// </summary>
		void Save();

		/// <summary>
		/// Discards edits
		/// </summary>
		void Discard();
	}
}
