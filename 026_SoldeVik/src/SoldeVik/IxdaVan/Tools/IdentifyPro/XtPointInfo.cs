/*
 * Wraps one point as a list of labelled coordinate attributes, X and Y always, Z and M only when
 * the point carries them, and returns the same point as its geometry.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;


namespace SoldeVik.IxdaVan.Tools.IdentifyPro
{
	public class XtPointInfo : List<IXtAttribute>, ISpatialObject
	{
		private readonly IPoint m_geometry;

		/// <summary>
		/// Capacity 4 covers the largest case of X, Y, Z and M.
		/// </summary>
		public XtPointInfo(IPoint point, string format) : base(4)
		{
			m_geometry = point;

            Add(new XtSimpleAttribute(IdentifyProResources.PointXLabel, point.X, format));
            Add(new XtSimpleAttribute(IdentifyProResources.PointYLabel, point.Y, format));

			// Z and M ignore the caller's format and share one fixed format string.
			if (GeometryUtils.HasZ(point)) Add(new XtSimpleAttribute(IdentifyProResources.PointZLabel, point.Z, global::IxdaVan.StringLookup.Decrypt("", 62946)));
			if (GeometryUtils.HasM(point)) Add(new XtSimpleAttribute(IdentifyProResources.PointMLabel, point.M, global::IxdaVan.StringLookup.Decrypt("", 62946)));
        }

        public IGeometry Geometry => m_geometry;
	}
}
