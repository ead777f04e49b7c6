using System.Collections.Generic;
using MetadataEditor.AL;

namespace IxdaVan
{
    /// <summary>
    /// Represents static utility class that provides mappings
    /// between planar coordinate encoding enumeration values and full enumeration names.
    /// These mapping represent the same list of names used to populate
    /// planar coordinate encoding method dropdown list in the UI.
    /// </summary>
    static class PlanarEncodingLookup
    {
        #region Private fields

        /// <summary>
        /// Mapping: PlanarCoordinateEncodingType -> full name.
        /// </summary>
        private static readonly Dictionary<PlanarCoordinateEncodingType, string> _namesByType;

        /// <summary>
        /// Mapping: full name -> PlanarCoordinateEncodingType.
        /// </summary>
        private static readonly Dictionary<string, PlanarCoordinateEncodingType> _typesByName;

        #endregion

        #region Static constructor

        /// <summary>
        /// Initializes <see cref="PlanarEncodingLookup"/> class.
        /// </summary>
        static PlanarEncodingLookup()
        {
            #region Planar coordinate encoding names map

            _namesByType = new Dictionary<PlanarCoordinateEncodingType, string>(44);
            _typesByName = new Dictionary<string, PlanarCoordinateEncodingType>(44);

            // Albers Conical Equal Area
            AddMapping(PlanarCoordinateEncodingType.AlbersConicalEqualArea, "PlanarCoordinateEncodingType.AlbersConicalEqualArea");
            // Azimuthal Equidistant
            AddMapping(PlanarCoordinateEncodingType.AzimuthalEquidistant, "PlanarCoordinateEncodingType.AzimuthalEquidistant");
            // Bonne
            AddMapping(PlanarCoordinateEncodingType.Bonne, "PlanarCoordinateEncodingType.Bonne");
            // Cassini
            AddMapping(PlanarCoordinateEncodingType.Cassini, "PlanarCoordinateEncodingType.Cassini");

            // Eckert I
            AddMapping(PlanarCoordinateEncodingType.EckertI, "PlanarCoordinateEncodingType.EckertI");
            // Eckert II
            AddMapping(PlanarCoordinateEncodingType.EckertII, "PlanarCoordinateEncodingType.EckertII");
            // Eckert III
            AddMapping(PlanarCoordinateEncodingType.EckertIII, "PlanarCoordinateEncodingType.EckertIII");
            // Eckert IV
            AddMapping(PlanarCoordinateEncodingType.EckertIV, "PlanarCoordinateEncodingType.EckertIV");
            // Equirectangular
            AddMapping(PlanarCoordinateEncodingType.Equirectangular, "PlanarCoordinateEncodingType.Equirectangular");
            // General Vertical Near Sided Perspective
            AddMapping(PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective, "PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective");
            // Equidistant Conic
            AddMapping(PlanarCoordinateEncodingType.EquidistantConic, "PlanarCoordinateEncodingType.EquidistantConic");
            // Gall Stereographic
            AddMapping(PlanarCoordinateEncodingType.GallStereographic, "PlanarCoordinateEncodingType.GallStereographic");
            // Loximuthal
            AddMapping(PlanarCoordinateEncodingType.Loximuthal, "PlanarCoordinateEncodingType.Loximuthal");
            // Quartic Authalic
            AddMapping(PlanarCoordinateEncodingType.QuarticAuthalic, "PlanarCoordinateEncodingType.QuarticAuthalic");
            // Mollweide
            AddMapping(PlanarCoordinateEncodingType.Mollweide, "PlanarCoordinateEncodingType.Mollweide");
            // Winkel I
            AddMapping(PlanarCoordinateEncodingType.WinkelI, "PlanarCoordinateEncodingType.WinkelI");
            // Winkel II
            AddMapping(PlanarCoordinateEncodingType.WinkelII, "PlanarCoordinateEncodingType.WinkelII");
            // EckertV
            AddMapping(PlanarCoordinateEncodingType.EckertV, "PlanarCoordinateEncodingType.EckertV");
            // EckertVI
            AddMapping(PlanarCoordinateEncodingType.EckertVI, "PlanarCoordinateEncodingType.EckertVI");
            // Behrmann
            AddMapping(PlanarCoordinateEncodingType.Behrmann, "PlanarCoordinateEncodingType.Behrmann");
            // Other Projection Definition
            AddMapping(PlanarCoordinateEncodingType.OtherProjectionDefinition, "PlanarCoordinateEncodingType.OtherProjectionDefinition");
            // Space Oblique Mercator
            AddMapping(PlanarCoordinateEncodingType.SpaceObliqueMercator, "PlanarCoordinateEncodingType.SpaceObliqueMercator");
            // Stereographic
            AddMapping(PlanarCoordinateEncodingType.Stereographic, "PlanarCoordinateEncodingType.Stereographic");
            // Robinson
            AddMapping(PlanarCoordinateEncodingType.Robinson, "PlanarCoordinateEncodingType.Robinson");
            // Sinusoidal
            AddMapping(PlanarCoordinateEncodingType.Sinusoidal, "PlanarCoordinateEncodingType.Sinusoidal");
            // Gnomonic
            AddMapping(PlanarCoordinateEncodingType.Gnomonic, "PlanarCoordinateEncodingType.Gnomonic");
            // Lambert Azimuthal Equal Area
            AddMapping(PlanarCoordinateEncodingType.LambertAzimuthalEqualArea, "PlanarCoordinateEncodingType.LambertAzimuthalEqualArea");
            // Transverse Mercator
            AddMapping(PlanarCoordinateEncodingType.TransverseMercator, "PlanarCoordinateEncodingType.TransverseMercator");
            // Vander Grinten
            AddMapping(PlanarCoordinateEncodingType.VanderGrinten, "PlanarCoordinateEncodingType.VanderGrinten");
            // Oblique Mercator
            AddMapping(PlanarCoordinateEncodingType.ObliqueMercator, "PlanarCoordinateEncodingType.ObliqueMercator");
            // Orthographic
            AddMapping(PlanarCoordinateEncodingType.Orthographic, "PlanarCoordinateEncodingType.Orthographic");
            // Polar Stereographic
            AddMapping(PlanarCoordinateEncodingType.PolarStereographic, "PlanarCoordinateEncodingType.PolarStereographic");
            // Polyconic
            AddMapping(PlanarCoordinateEncodingType.Polyconic, "PlanarCoordinateEncodingType.Polyconic");

            // Lambert Conformal Conic
            AddMapping(PlanarCoordinateEncodingType.LambertConformalConic, "PlanarCoordinateEncodingType.LambertConformalConic");
            // Mercator
            AddMapping(PlanarCoordinateEncodingType.Mercator, "PlanarCoordinateEncodingType.Mercator");
            // Miller Cylindrical
            AddMapping(PlanarCoordinateEncodingType.MillerCylindrical, "PlanarCoordinateEncodingType.MillerCylindrical");
            // Modified Stereographic for Alaska
            AddMapping(PlanarCoordinateEncodingType.ModifiedStereographicforAlaska, "PlanarCoordinateEncodingType.ModifiedStereographicforAlaska");
            // State Plane Coordinate System
            AddMapping(PlanarCoordinateEncodingType.StatePlaneCoordinateSystem, "PlanarCoordinateEncodingType.StatePlaneCoordinateSystem");
            // UTM
            AddMapping(PlanarCoordinateEncodingType.UniversalTransverseMercator, "PlanarCoordinateEncodingType.UniversalTransverseMercator");
            // UPS
            AddMapping(PlanarCoordinateEncodingType.UniversalPolarStereographic, "PlanarCoordinateEncodingType.UniversalPolarStereographic");
            // ARC Coordinate System
            AddMapping(PlanarCoordinateEncodingType.ARCCoordinateSystem, "PlanarCoordinateEncodingType.ARCCoordinateSystem");
            // Local Planar
            AddMapping(PlanarCoordinateEncodingType.LocalPlanar, "PlanarCoordinateEncodingType.LocalPlanar");
            // Other Grid Systems Definition
            AddMapping(PlanarCoordinateEncodingType.OtherGridSystemsDefinition, "PlanarCoordinateEncodingType.OtherGridSystemsDefinition");
            // None
            AddMapping(PlanarCoordinateEncodingType.None, "PlanarCoordinateEncodingType.None");
            #endregion
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Gives full name for the given planar coordinate encoding type.
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static string GetEncodingName(PlanarCoordinateEncodingType t)
        {
            string result;
            _namesByType.TryGetValue(t, out result);
            return result;
        }

        /// <summary>
        /// Gives planar coordinate encoding type for the given full name.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public static PlanarCoordinateEncodingType GetEncodingType(string s)
        {
            if (s == null) return PlanarCoordinateEncodingType.None;
            PlanarCoordinateEncodingType result;
            if (!_typesByName.TryGetValue(s, out result)) result = PlanarCoordinateEncodingType.None;
            return result;
        }

        #endregion

        #region Private static methods

        /// <summary>
        /// Adds the mapping between PlanarCoordinateEncodingType and string full names.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        private static void AddMapping(PlanarCoordinateEncodingType t, string s)
        {
            _namesByType.Add(t, s);
            _typesByName.Add(s, t);
        }

        #endregion
    }
}
