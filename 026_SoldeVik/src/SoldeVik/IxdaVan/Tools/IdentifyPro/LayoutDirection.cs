using System;
using System.Windows.Controls;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	/// <summary>
	/// Shows layout preference of <see cref="StackPanel"/> control
	/// </summary>
	[Serializable]
	public enum LayoutDirection
	{
		/// <summary>
		/// Left placement
		/// </summary>
		LeftToRight = 0,
		/// <summary>
		/// Right placement
		/// </summary>
		RightToLeft = 1,
		/// <summary>
		/// Top placement
		/// </summary>
		TopToBottom = 2,
		/// <summary>
		/// Bottom placement
		/// </summary>
		BottomToTop = 3
	}
}
