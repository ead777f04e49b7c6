namespace  SoldeVik.IxdaVan.Tools.FeatureReport
{
	/// <summary>
	/// Collection of displaying strategies
	/// </summary>
	[System.Serializable]
	public enum DrawingOption
	{
		/// <summary>
		/// Feature 
		/// </summary>
		FeatureContour,
        
		/// <summary>
		/// Drawing strategies for a feature in the report.
		/// </summary>
		FeatureSymbol,

		Map 
	}
}
