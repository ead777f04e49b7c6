namespace SoldeVik.IxdaVan.UI.WinFormsControls.WinAPI
{
	/// <summary>
	/// Indices passed to GetDeviceCaps.
	/// </summary>
	public enum DeviceCap
	{
		/// <summary>Width of the screen in pixels.</summary>
		HORZRES = 8,
		/// <summary>Height of the screen in pixels.</summary>
		VERTRES = 10,
		/// <summary>Logical pixels per inch along the width.</summary>
		LOGPIXELSX = 88,
		/// <summary>Logical pixels per inch along the height.</summary>
		LOGPIXELSY = 90
	}
}
