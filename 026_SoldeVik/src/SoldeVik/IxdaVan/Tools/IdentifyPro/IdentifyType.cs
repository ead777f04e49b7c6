using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	/// <summary>
	/// Values are explicit, so stored settings survive reordering.
	/// </summary>
	[Serializable]
	public enum IdentifyType
	{
		/// <summary>
		/// Identify only topmost layer from the data frame
		/// </summary>
		Top = 0,
		/// <summary>
		/// Identify all layers from the data frame
		/// </summary>
		All = 1,
		/// <summary>
		/// Identify visible layers from the data frame
		/// </summary>
		Visible = 2,
		/// <summary>
		/// Identify only selected features
		/// </summary>
		Selected = 3,
		/// <summary>
		/// Identify the layers selection made in the Identify tool
		/// </summary>
		Custom = 4,
	}
}
