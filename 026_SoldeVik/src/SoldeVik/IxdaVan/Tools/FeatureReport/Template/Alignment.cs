/*
 * Horizontal alignment for report templates, with Left as the zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	[Flags]
	public enum Alignment
	{
		Left = 0, Center = 1, Right = 2
    }

}
