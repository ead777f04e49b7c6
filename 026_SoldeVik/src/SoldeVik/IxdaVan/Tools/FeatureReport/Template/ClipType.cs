/*
 * Serializable clipping choice for template drawing, with None as zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum ClipType
	{
		None, Feature, View
	}
}
