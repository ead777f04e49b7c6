/*
 * Exposes a projected coordinate system for display: its name, projection, linear and Z units, the
 * numeric projection parameters, and the name, datum, prime meridian and angular unit of the
 * geographic coordinate system it is based on. Each getter reads straight from the wrapped object
 * when called, with nothing cached. Only CentralMeridian catches failures; every other getter lets
 * exceptions from the underlying object reach the caller.
 */
using System.Diagnostics;
using SoldeVik.Utils.Configurator.Attributes;
using ESRI.ArcGIS.Geometry;

namespace BriteTra.LayerProperties.Properties.CoordinateSystem
{
    public class ProjectedCoordinateSystemProperty : BaseCoordinateSystemProperty
    {
        /// <summary>
        /// Both fields refer to the same object; the second is its projected coordinate system
        /// interface, which every getter uses.
        /// </summary>
        public readonly ISpatialReference SpatialReference;
        public readonly IProjectedCoordinateSystem ProjectedCoordinateSystem;

        /// <summary>
        /// Casting here means a reference that is not a projected coordinate system fails at
        /// construction with InvalidCastException rather than on first read.
        /// </summary>
        public ProjectedCoordinateSystemProperty(ISpatialReference spatialReference)
        {
            SpatialReference = spatialReference;
            ProjectedCoordinateSystem =
                (IProjectedCoordinateSystem)spatialReference;
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources),
            "ProjectedCoordinateSystem_Name_DisplayName")]
        public override string Name
        {
            get { return ProjectedCoordinateSystem.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_Projection_DisplayName")]
        public string Projection
        {
            get { return ProjectedCoordinateSystem.Projection.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_Azimuth_DisplayName")]
        public double Azimuth
        {
            // DebuggerHidden keeps the debugger from stepping into this getter, and most parameter
            // getters below carry it too; it catches nothing, so a failure in the underlying
            // property still reaches the caller.
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.Azimuth; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_FalseEasting_DisplayName")]
        public double FalseEasting
        {
            get { return ProjectedCoordinateSystem.FalseEasting; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_FalseNorthing_DisplayName")]
        public double FalseNorthing
        {
            get { return ProjectedCoordinateSystem.FalseNorthing; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_CentralMeridian_DisplayName")]
        public double CentralMeridian
        {
            get
            {
                // The true argument asks for the value in degrees. Any exception is swallowed and
                // reported as 0, so a failed read shows the same value as a genuine central
                // meridian of 0 degrees.
                try
                {
                    return ProjectedCoordinateSystem.get_CentralMeridian(true);
                }
                catch
                {
                    return 0;
                }
            }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_CentralParallel_DisplayName")]
        public double CentralParallel
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.CentralParallel; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_StandardParallel1_DisplayName")]
        public double StandardParallel1
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.StandardParallel1; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_StandardParallel2_DisplayName")]
        public double StandardParallel2
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.StandardParallel2; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LatitudeOf1st_DisplayName")]
        public double LatitudeOf1st
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.LatitudeOf1st; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LatitudeOf2nd_DisplayName")]
        public double LatitudeOf2nd
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.LatitudeOf2nd; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LongitudeOf1st_DisplayName")]
        public double LongitudeOf1st
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.LongitudeOf1st; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LongitudeOf2nd_DisplayName")]
        public double LongitudeOf2nd
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.LongitudeOf2nd; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_ScaleFactor_DisplayName")]
        public double ScaleFactor
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.ScaleFactor; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LatitudeOfOrigin_DisplayName")]
        public double LatitudeOfOrigin
        {
            // LatitudeOfOrigin is only on IProjectedCoordinateSystem2, so the object is cast on
            // each read; an object lacking that interface throws InvalidCastException here, not in
            // the constructor.
            [DebuggerHidden]
            get { return ((IProjectedCoordinateSystem2)ProjectedCoordinateSystem).LatitudeOfOrigin; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LongitudeOfOrigin_DisplayName")]
        public double LongitudeOfOrigin
        {
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.LongitudeOfOrigin; }
        }

        /// <summary>
        /// Same name as the geographic class's CoordinateUnit but labeled as the linear unit; the
        /// geographic system's angular unit is exposed separately as
        /// GeographicCoordinateSystemCoordinateUnit.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_LinearUnit_DisplayName")]
        public string CoordinateUnit
        {
            get { return ProjectedCoordinateSystem.CoordinateUnit.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "ProjectedCoordinateSystem_ZCoordinateUnit_DisplayName")]
        public string ZCoordinateUnit
        {
            // The Z unit's Name is read directly, so if ZCoordinateUnit returns null this getter
            // throws NullReferenceException.
            [DebuggerHidden]
            get { return ProjectedCoordinateSystem.ZCoordinateUnit.Name; }
        }

        /// <summary>
        /// These four properties reach through to the underlying geographic coordinate system and
        /// reuse the geographic class's resource keys, so their display names match those of
        /// GeographicCoordinateSystemProperty.
        /// </summary>
        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_Name_DisplayName")]
        public string GeographicCoordinateSystemName
        {
            get { return ProjectedCoordinateSystem.GeographicCoordinateSystem.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_Datum_DisplayName")]
        public string Datum
        {
            get { return ProjectedCoordinateSystem.GeographicCoordinateSystem.Datum.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_PrimeMeridian_DisplayName")]
        public string PrimeMeridian
        {
            get { return ProjectedCoordinateSystem.GeographicCoordinateSystem.PrimeMeridian.Name; }
        }

        [DisplayNameLocalizable(typeof(LayerPropertiesResources), "GeographicCoordinateSystem_AngularUnit_DisplayName")]
        public string GeographicCoordinateSystemCoordinateUnit
        {
            get { return ProjectedCoordinateSystem.GeographicCoordinateSystem.CoordinateUnit.Name; }
        }
    }
}
