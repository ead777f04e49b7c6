/*
 * Lists the map projections and grid coordinate systems in which a planar coordinate can be
 * expressed, each with a fixed integer value.
 */
namespace MetadataEditor.AL
{
    public enum PlanarCoordinateEncodingType
    {
        AlbersConicalEqualArea = 0,
        AzimuthalEquidistant = 1,
        EquidistantConic = 2,
        Equirectangular = 3,
        GeneralVerticalNearSidedPerspective = 4,
        Gnomonic = 5,
        LambertAzimuthalEqualArea = 6,
        LambertConformalConic = 7,
        Mercator = 8,
        ModifiedStereographicforAlaska = 9,
        MillerCylindrical = 10,
        ObliqueMercator = 11,
        Orthographic = 12,
        PolarStereographic = 13,
        Polyconic = 14,
        Robinson = 15,
        Sinusoidal = 16,
        SpaceObliqueMercator = 17,
        Stereographic = 18,
        TransverseMercator = 19,
        VanderGrinten = 20,
        /// <summary>
        /// OtherProjectionDefinition closes the first run of projections; values 22 to 36 add
        /// further named projections.
        /// </summary>
        OtherProjectionDefinition = 21,
        Behrmann = 22,
        Bonne = 23,
        Cassini = 24,
        EckertI = 25,
        EckertII = 26,
        EckertIII = 27,
        EckertIV = 28,
        EckertV = 29,
        EckertVI = 30,
        GallStereographic = 31,
        Loximuthal = 32,
        Mollweide = 33,
        QuarticAuthalic = 34,
        WinkelI = 35,
        WinkelII = 36,
        /// <summary>
        /// Values 37 to 42 name grid systems and local planar coordinates rather than single
        /// projections.
        /// </summary>
        UniversalTransverseMercator = 37,
        UniversalPolarStereographic = 38,
        StatePlaneCoordinateSystem = 39,
        ARCCoordinateSystem = 40,
        OtherGridSystemsDefinition = 41,
        LocalPlanar = 42,
        /// <summary>
        /// None is -1, outside the 0 to 42 range that every other member falls in.
        /// </summary>
        None = -1
    }
}
