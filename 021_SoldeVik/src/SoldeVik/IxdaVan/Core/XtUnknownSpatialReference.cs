using System;

namespace SoldeVik.IxdaVan.Core
{
	/// <summary>
	/// Unknown spatial reference.
	/// </summary>
	public sealed class XtUnknownSpatialReference : XtSpatialReference
	{
		/// <summary>
		/// Initialize a new instance of XtUnknownSpatialReference.
		/// </summary>
		/// <param name="spatialReferenceBridge">Bridge object.</param>
		public XtUnknownSpatialReference(IXtSpatialReferenceBridge spatialReferenceBridge)
			: base(spatialReferenceBridge)
		{
			if (spatialReferenceBridge.SpatialReferenceType != XtSpatialReferenceType.Unknown)
				throw new ArgumentException(Properties.Resources.ExceptionMessageUnknownSpatialReference,
					Properties.Resources.ExceptionMessageUnknownSpatialReferenceParamName);
		}
	}
}
