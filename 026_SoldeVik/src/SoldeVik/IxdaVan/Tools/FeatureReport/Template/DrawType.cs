/*
 * Which features a template draws, with Undefined as the zero default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum DrawType {Undefined, Selected, AllVisible}

}
