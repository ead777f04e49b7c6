namespace SoldeVik.IxdaVan.Core.Enums
{
	/// <summary>
	/// Source from which an extent was taken.
	/// </summary>
	public enum ExtentChangedByType
	{
		/// <summary>
		/// Custom is zero, so an unset value of this type reads as Custom.
		/// </summary>
		Custom = 0,
		MapFull = 1,
		MapCurrent = 2,
		LayerOrDataset = 3,
		Graphics = 4,
		SelectedGraphics = 5,
	}
}
