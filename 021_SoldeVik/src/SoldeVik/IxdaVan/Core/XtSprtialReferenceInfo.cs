/*
 * Exposes readable properties of an ESRI spatial reference taken from an IXtSpatialReference's
 * OriginalObject. Only the reference itself is stored, and every getter casts it again. Projection
 * values such as false easting, central meridian and linear unit need an
 * IProjectedCoordinateSystem. Datum, spheroid, prime meridian and angular unit come from a
 * geographic system, either the reference itself or the one underlying a projected system. Most
 * absent parts fall back to an empty string or 0, and only CentralMeridian can be null.
 */
using ESRI.ArcGIS.Geometry;

namespace SoldeVik.IxdaVan.Core
{
	/// <summary>
	/// Spatial reference information.
	/// </summary>
	public sealed class XtSprtialReferenceInfo
	{
		private ISpatialReference _spatialReference;
		/// <summary>
		/// Initialize a new instance of XtSprtialReferenceInfo.
		/// </summary>
		/// <param name="spatialReference">Spatial reference.</param>
		public XtSprtialReferenceInfo(IXtSpatialReference spatialReference)
		{
			// A null argument, or an OriginalObject that is not an ISpatialReference, leaves the
			// field null; every getter then returns its empty or zero default.
			var esriSpRef = spatialReference == null ? null : spatialReference.OriginalObject;
			_spatialReference = esriSpRef as ISpatialReference;
		}
		private ISpatialReference SpatialReference
		{
			get { return _spatialReference; }
			set { _spatialReference = value; }
		}
		/// <summary>
		/// Projection name.
		/// </summary>
		public string ProjectionName
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				if (pcs == null) return string.Empty;

				var proj = pcs.Projection;
				// Both a missing projection and a null name give an empty string, never null.
				return (proj == null ? null : proj.Name) ?? string.Empty;
			}
		}
		/// <summary>
		/// False easting.
		/// </summary>
		public double FalseEasting
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				if (pcs == null) return 0;

				return pcs.FalseEasting;
			}
		}
		/// <summary>
		/// False northing.
		/// </summary>
		public double FalseNorthing
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				if (pcs == null) return 0;

				return pcs.FalseNorthing;
			}
		}
		/// <summary>
		/// Central meridian.
		/// </summary>
		public double? CentralMeridian
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				try
				{
					// A non-projected reference gives 0, but a call that throws gives null, so
					// callers can tell these two cases apart.
					return pcs == null ? 0 : pcs.get_CentralMeridian(true);
				}
				catch
				{
				    return null;
				}
			}
		}
		/// <summary>
		/// Standard parallel.
		/// </summary>
		public double StandardParallel
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				double? value;
				try
				{
					// A null pcs maps to null here and then to 0 below, and an exception is also
					// turned into 0. For this property, 0 therefore covers a non-projected
					// reference, a failed read and a genuine zero.
					value = pcs == null ? null : (double?)pcs.StandardParallel1;
				}
				catch (System.Exception)
				{
					value = 0;
				}

				return value == null ? 0 : (double)value;
			}
		}
		/// <summary>
		/// Linear unit.
		/// </summary>
		public string LinearUnit
		{
			get
			{
				var pcs = SpatialReference as IProjectedCoordinateSystem;
				var pcsLinearUnit = pcs == null ? null : pcs.CoordinateUnit == null ? null : pcs.CoordinateUnit.Name;
				// The name is non-empty only when pcs and its coordinate unit exist. The result is
				// the unit name followed by the resource label formatted with MetersPerUnit.
				if (!string.IsNullOrEmpty(pcsLinearUnit)) return pcsLinearUnit + string.Format(Properties.Resources.XtSprtialReferenceInfoMetersPerUnitLabel, pcs == null ? (double?)null : pcs.CoordinateUnit.MetersPerUnit);

				return string.Empty;
			}
		}
		/// <summary>
		/// Angular unit.
		/// </summary>
		public string AngularUnit
		{
			get
			{
				var sr = SpatialReference;
				// Picks the geographic system: a geographic reference is used as is, a projected
				// one contributes its underlying geographic system, and anything else gives null.
				// The properties below repeat this choice.
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);
				var value = gcs == null ? null : gcs.CoordinateUnit == null ? null : gcs.CoordinateUnit.Name;
				// Built the same way as LinearUnit, but the label is formatted with the geographic
				// unit's RadiansPerUnit.
				if (!string.IsNullOrEmpty(value)) return value + string.Format(Properties.Resources.XtSprtialReferenceInfoRadiansPerUnitLabel, gcs == null ? (double?)null : gcs.CoordinateUnit.RadiansPerUnit);

				return string.Empty;
			}
		}
		/// <summary>
		/// Geographic coordination system name.
		/// </summary>
		public string GCSName
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);

				return gcs == null ? string.Empty : gcs.Name ?? string.Empty;
			}
		}
		/// <summary>
		/// Prme meridian.
		/// </summary>
		public string PrimeMeridian
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);
				if (gcs == null) return string.Empty;

				var pm = gcs.PrimeMeridian;
				return (pm == null ? null : pm.Name) ?? string.Empty;
			}
		}
		/// <summary>
		/// Datum.
		/// </summary>
		public string Datum
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);

				if (gcs == null) return string.Empty;

				var datum = gcs.Datum;
				return (datum == null ? null : datum.Name) ?? string.Empty;
			}
		}
		/// <summary>
		/// Spheroid.
		/// </summary>
		public string Spheroid
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);
				if (gcs == null) return string.Empty;

				var datum = gcs.Datum;
				// Each step from datum to spheroid to name is null-checked, so a partial
				// definition still yields an empty string.
				if (datum == null) return string.Empty;

				var spheroid = datum.Spheroid;
				return (spheroid == null ? null : spheroid.Name) ?? string.Empty;
			}
		}
		/// <summary>
		/// Semi major axis.
		/// </summary>
		public double SemiMajorAxis
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);

				// A missing geographic system or datum makes the nullable chain null, which is
				// returned as 0.
				var value =
					(double?)(gcs == null ? null : gcs.Datum == null ? null : (double?)gcs.Datum.Spheroid.SemiMajorAxis);
				return value == null ? 0 : (double)value;
			}
		}
		/// <summary>
		/// Semi minor axis.
		/// </summary>
		public double SemiMinorAxis
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);

				var value =
					(double?)(gcs == null ? null : gcs.Datum == null ? null : (double?)gcs.Datum.Spheroid.SemiMinorAxis);
				return value == null ? 0 : (double)value;
			}
		}
		/// <summary>
		/// Flattening.
		/// </summary>
		public double Flattening
		{
			get
			{
				var sr = SpatialReference;
				var gcs = sr is IGeographicCoordinateSystem
					? sr as IGeographicCoordinateSystem
					: (sr is IProjectedCoordinateSystem
						? (sr as IProjectedCoordinateSystem).GeographicCoordinateSystem
						: null);

				// Flattening follows the same null-to-0 rule as the axes above.
				var value = (double?)(gcs == null ? null : gcs.Datum == null ? null : (double?)gcs.Datum.Spheroid.Flattening);
				return value == null ? 0 : (double)value;
			}
		}
	}
}
