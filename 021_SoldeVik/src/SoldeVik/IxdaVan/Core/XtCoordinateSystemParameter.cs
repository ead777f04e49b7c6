using System;
using System.Linq.Expressions;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Utilities;
using IxdaVan;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    ///     This represents an SoldeVik PARAMETER that holds a coordinate system.
    /// </summary>
    public sealed class XtCoordinateSystemParameter : XtBaseParameter<SoldeVikGPCoordinateSystemParameter>
    {
        #region ParameterPropertyNames

        public static class PropertyNames
        {
            /// <summary>
            ///     Property name for the <see cref="CoordinateSystem" /> property
            /// </summary>
            public static readonly string CoordinateSystem;
            
            /// <summary>
            ///     Property name for the <see cref="Value" /> property
            /// </summary>
            public static readonly string Value;
            static PropertyNames()
            {
                CoordinateSystem = ReflectionUtils.GetPropertyName<XtCoordinateSystemParameter, IXtSpatialReference>(p => p.CoordinateSystem);
                Value = ReflectionUtils.GetPropertyName<XtCoordinateSystemParameter, ISpatialReference>(p => p.Value);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="XtCoordinateSystemParameter" /> class.
        /// </summary>
        public XtCoordinateSystemParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {}

        #endregion

        #region Properties

        /// <summary>
        ///     The coordinate system assigned to the parameter.
        /// </summary>
        public IXtSpatialReference CoordinateSystem
        {
            get
            {
                ISpatialReference aoSpatialReference = GpParameter.CoordinateSystem;
                if (aoSpatialReference != null)
                {
                    return XtAoFactory.Instance.ConstructXtSpatialReference(aoSpatialReference);
                }
                return null;
            }
            set
            {
                ISpatialReference aoSpatialReference = value != null
                    ? (ISpatialReference)value.OriginalObject
                    : null;
                GpParameter.CoordinateSystem = aoSpatialReference;
                OnPropertyChanged(PropertyNames.CoordinateSystem);
                OnPropertyChanged(PropertyNames.Value);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        /// <summary>
        ///     The coordinate system assigned to the parameter.
        /// </summary>
        public ISpatialReference Value
        {
            get { return GpParameter.CoordinateSystem; }
            set
            {
                GpParameter.CoordinateSystem = value;
                OnPropertyChanged(PropertyNames.Value);
                OnPropertyChanged(PropertyNames.CoordinateSystem);
                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }
        
        /// <summary>
        /// The name of the projection defined by the coordinate system. Defaults to string.Empty if property is null or not available.
        /// </summary>
        public string ProjectionName
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                if (pcs == null) return String.Empty;
                var projection = pcs.Projection;
                var projName = projection == null ? null : projection.Name;
                return projName == null ? String.Empty : projName;
            }
        }

        /// <summary>
        /// The projection's false easting parameter value. Defaults to 0.0 if the coordinate system is geographic or the value is not defined.
        /// </summary>
        public double FalseEasting
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                return pcs == null ? 0.0 : pcs.FalseEasting;
            }
        }

        /// <summary>
        /// The projection's false northing parameter value. Defaults to 0.0 if the coordinate system is geographic or the value is not defined.
        /// </summary>
        public double FalseNorthing
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                return pcs == null ? 0.0 : pcs.FalseNorthing;
            }
        }

        /// <summary>
        /// The projection's central meridian parameter value. Defaults to 0.0 if the coordinate system is geographic and to null if the value is not defined.
        /// </summary>
        public double? CentralMeridian
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                try
                {
                    return pcs == null ? 0.0 : pcs.get_CentralMeridian(true);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The projection's standard parallel parameter value. Defaults to 0.0 if the projection is geographic or the value is not defined.
        /// </summary>
        public double StandardParallel
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                double? stdPar;
                try { stdPar = pcs == null ? null : (double?) pcs.StandardParallel1; }
                catch (Exception) { stdPar = 0.0; }

                return stdPar == null ? 0.0 : stdPar.GetValueOrDefault();
            }
        }
        
        /// <summary>
        /// The name of the linear unit used. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string LinearUnit
        {
            get
            {
                var pcs = GpParameter.CoordinateSystem as IProjectedCoordinateSystem;
                var linearUnit = pcs?.CoordinateUnit;
                var unitName = linearUnit == null ? null : linearUnit.Name;
                if (!String.IsNullOrEmpty(unitName))
                {
                    var unitSize = pcs.CoordinateUnit.MetersPerUnit;
                    unitName += unitSize < 1
                        ? String.Format( global::IxdaVan.StringLookup.GetMessage("", 58212), unitSize)
                        : String.Format( global::IxdaVan.StringLookup.GetMessage("", 60422), unitSize);
                }

                return unitName == null ? String.Empty : unitName;
            }
        }

        /// <summary>
        /// The name of angular unit used. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string AngularUnit
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem) sr).GeographicCoordinateSystem;

                var angularUnit = geoCs == null ? null : geoCs.CoordinateUnit;
                var unitName = angularUnit == null ? null : angularUnit.Name;

                if (!String.IsNullOrEmpty(unitName))
                {
                    unitName += 
                        String.Format( global::IxdaVan.StringLookup.GetMessage("", 58212), geoCs == null ? (double?) null : geoCs.CoordinateUnit.RadiansPerUnit);
                }
                var azimuthUnit = unitName == null ? string.Empty : unitName;
                return azimuthUnit;
            }
        }

        /// <summary>
        /// The name of the geographic coordinate system. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string GCSName
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;
                var gcsName = geoCs == null? string.Empty: geoCs.Name;
                return gcsName;
            }
        }

        /// <summary>
        /// The name of the prime meridian. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string PrimeMeridian
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;
                
                var primeMeridian = geoCs == null ? null : geoCs.PrimeMeridian;
                var marName = primeMeridian == null ? null : primeMeridian.Name;
                return marName == null ? String.Empty : marName;
            }
        }

        /// <summary>
        /// The name of the datum. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string Datum
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;

                var datum = geoCs == null ? null : geoCs.Datum;
                var datumName = datum == null ? null : datum.Name;
                return datumName == null ? String.Empty : datumName;
            }
        }

        /// <summary>
        /// The name of the spheroid. Defaults to string.Empty if property is null or not available. 
        /// </summary>
        public string Spheroid
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;

                var datum = geoCs == null ? null : geoCs.Datum;
                var spheroid = datum == null ? null : datum.Spheroid;
                var spheroidName = spheroid == null ? null: spheroid.Name;
                return spheroidName == null ? String.Empty : spheroidName;
            }
        }

        /// <summary>
        /// The spheroid's semimajor axis parameter value. Defaults to 0.0 if the value is not available.
        /// </summary>
        public double SemiMajorAxis
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;
                var datum = geoCs == null ? null : geoCs.Datum;
                var semimajorAxis = datum == null ? (double?) null : datum.Spheroid.SemiMajorAxis;
                return semimajorAxis == null ? 0.0 : semimajorAxis.GetValueOrDefault();
            }
        }

        /// <summary>
        /// The spheroid's semiminor axis parameter value. Defaults to 0.0 if the value is not available.
        /// </summary>
       public double SemiMinorAxis
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;
                var datum = geoCs == null ? null : geoCs.Datum;
                var semiminorAxis = datum == null ? (double?) null : datum.Spheroid.SemiMinorAxis;
                return semiminorAxis == null ? 0.0 : semiminorAxis.GetValueOrDefault();
            }
        }

        public double Flattening
        {
            get
            {
                ISpatialReference sr = GpParameter.CoordinateSystem;
                var geoCs = sr as IGeographicCoordinateSystem;
                if (sr is IProjectedCoordinateSystem)
                    geoCs = ((IProjectedCoordinateSystem)sr).GeographicCoordinateSystem;

                var datum = geoCs == null ? null : geoCs.Datum;
                var flattening = datum == null ? (double?) null : datum.Spheroid.Flattening;

                return flattening == null ? 0.0 : flattening.GetValueOrDefault();
            }
        }

        #endregion
    }
}
