/*
 * Wraps a spatial reference of unknown coordinate system type and exposes only its name, read from
 * the wrapped object when called, under a localized display name.
 */
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.Configurator.Attributes;

namespace BriteTra.LayerProperties.Properties.CoordinateSystem
{
    public class UnknownCoordinateSystemProperty : BaseCoordinateSystemProperty
    {
        public readonly ISpatialReference SpatialReference;
        public readonly IUnknownCoordinateSystem UnknownCoordinateSystem;

        /// <summary>
        /// The cast throws InvalidCastException unless the reference implements
        /// IUnknownCoordinateSystem.
        /// </summary>
        public UnknownCoordinateSystemProperty(ISpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
            UnknownCoordinateSystem = (IUnknownCoordinateSystem)spatialReference;
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "UnknownCoordinateSystem_Name_DisplayName")]
        public override string Name
        {
            get { return UnknownCoordinateSystem.Name; }
        }
    }
}
