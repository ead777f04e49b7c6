/*
 * Measurement units for template sizes; Unknown is the zero default value.
 */
using System;

namespace  SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum UnitType{Unknown, Point, Display, Document, Inch, Millimeter, Pixel}

}
