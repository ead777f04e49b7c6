/*
 * Wraps a spatial reference that is a geographic coordinate system and exposes its name, datum,
 * prime meridian and angular unit as read-only strings with localized display names. Every getter
 * reads from the wrapped object when called, so nothing is cached and values reflect its current
 * state.
 */
using SoldeVik.Utils.Configurator.Attributes;
using ESRI.ArcGIS.Geometry;

namespace BriteTra.LayerProperties.Properties.CoordinateSystem
{
    public class GeographicCoordinateSystemProperty : BaseCoordinateSystemProperty
    {
        public readonly ISpatialReference SpatialReference;
        public readonly IGeographicCoordinateSystem GeographicCoordinateSystem;

        /// <summary>
        /// The reference must implement IGeographicCoordinateSystem, or the cast throws
        /// InvalidCastException here; a null reference passes the cast but makes every getter throw
        /// NullReferenceException.
        /// </summary>
        public GeographicCoordinateSystemProperty(ISpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
            GeographicCoordinateSystem =
                (IGeographicCoordinateSystem)spatialReference;
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources),
            "GeographicCoordinateSystem_Name_DisplayName")]
        public override string Name
        {
            get { return GeographicCoordinateSystem.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_Datum_DisplayName")]
        public string Datum
        {
            get { return GeographicCoordinateSystem.Datum.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_PrimeMeridian_DisplayName")]
        public string PrimeMeridian
        {
            get { return GeographicCoordinateSystem.PrimeMeridian.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_AngularUnit_DisplayName")]
        public string CoordinateUnit
        {
            get { return GeographicCoordinateSystem.CoordinateUnit.Name; }
        }

    }
}
