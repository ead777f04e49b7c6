/*
 * How a template renders features, with Undefined as the zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum  FeatureDrawStyle
	{
		Undefined, Contour, Symbol, Selection 
	}
}
