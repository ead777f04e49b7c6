/*
 * Serializable outline dash patterns for templates, with Null as the zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum PenStyle{Null, Solid, Dot, Dash, DashDot, DashDotDot}

}
