/*
 * Kinds of detail section in a report template; Unknown is the default.
 */
using System;

namespace SoldeVik.IxdaVan.Tools.FeatureReport.Template
{
	[Serializable]
	public enum DetailsType{Unknown, Features, Fields, Geometry, Relate}
}
