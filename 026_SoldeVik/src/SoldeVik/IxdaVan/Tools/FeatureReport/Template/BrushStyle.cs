/*
 * Serializable fill choice for template elements: a transparent or opaque brush.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum BrushStyle{Transparent, Opaque}
}
