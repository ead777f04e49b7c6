namespace SoldeVik.IxdaVan.Tools.Statistics
{
	/// <summary>
	/// Records where the spatial reference came from, or that it was cleared.
	/// </summary>
	public enum SpatialReferenceChangedByType
	{
		/// <summary>
		/// The spatial reference has been selected from the Map
		/// </summary>
		Map,
		/// <summary>
		/// The spatial reference has been selected from the Map Layers
		/// </summary>
		MapLayers,
		/// <summary>
		/// The spatial reference has been selected from the Catalog
		/// </summary>
		Catalog,
		/// <summary>
		/// The spatial reference has been cleared
		/// </summary>
		Cleared
	}
}
