/*
 * Translates between PlanarCoordinateEncodingType values and their display names in both
 * directions. A static constructor fills two dictionaries once, one keyed by code and one by name.
 * GetName and GetCode then look up these maps and never change them afterwards. Unknown input does
 * not throw. GetName returns null, and GetCode returns None.
 */
using System.Collections.Generic;

namespace MetadataEditor.AL
{
  internal static class PlanarCoordinateEncodingNames
  {
    /// <summary>
    /// The capacity 0x2C is 44, the same as the number of AddCoordinateData calls, so neither map
    /// needs to resize while it is filled.
    /// </summary>
    private static readonly Dictionary<PlanarCoordinateEncodingType, string>
      _namesByCodes = new Dictionary<PlanarCoordinateEncodingType, string>(0x2C);

    private static readonly Dictionary<string, PlanarCoordinateEncodingType>
      _codesByNames = new Dictionary<string, PlanarCoordinateEncodingType>(44);

    /// <summary>
    /// The static constructor runs once before the first use of the class and fills both maps. Any
    /// exception here would make the whole class unusable.
    /// </summary>
    static PlanarCoordinateEncodingNames()
    {
      AddCoordinateData(PlanarCoordinateEncodingType.AlbersConicalEqualArea, "Albers Conical Equal Area");
      AddCoordinateData(PlanarCoordinateEncodingType.AzimuthalEquidistant, "Azimuthal Equidistant");
      AddCoordinateData(PlanarCoordinateEncodingType.EquidistantConic, "Equidistant Conic");
      AddCoordinateData(PlanarCoordinateEncodingType.Equirectangular, "Equirectangular");
      AddCoordinateData(PlanarCoordinateEncodingType.GeneralVerticalNearSidedPerspective, "General Vertical Near-sided Perspective");
      AddCoordinateData(PlanarCoordinateEncodingType.Gnomonic, "Gnomonic");
      AddCoordinateData(PlanarCoordinateEncodingType.LambertAzimuthalEqualArea, "Lambert Azimuthal Equal Area");
      AddCoordinateData(PlanarCoordinateEncodingType.LambertConformalConic, "Lambert Conformal Conic");
      AddCoordinateData(PlanarCoordinateEncodingType.Mercator, "Mercator");
      AddCoordinateData(PlanarCoordinateEncodingType.ModifiedStereographicforAlaska, "Modified Stereographic for Alaska");
      AddCoordinateData(PlanarCoordinateEncodingType.MillerCylindrical, "Miller Cylindrical");
      AddCoordinateData(PlanarCoordinateEncodingType.ObliqueMercator, "Oblique Mercator");
      AddCoordinateData(PlanarCoordinateEncodingType.Orthographic, "Orthographic");
      AddCoordinateData(PlanarCoordinateEncodingType.PolarStereographic, "Polar Stereographic");
      AddCoordinateData(PlanarCoordinateEncodingType.Polyconic, "Polyconic");
      AddCoordinateData(PlanarCoordinateEncodingType.Robinson, "Robinson");
      AddCoordinateData(PlanarCoordinateEncodingType.Sinusoidal, "Sinusoidal");
      AddCoordinateData(PlanarCoordinateEncodingType.SpaceObliqueMercator, "Space Oblique Mercator (Landsat)");
      AddCoordinateData(PlanarCoordinateEncodingType.Stereographic, "Stereographic");
      AddCoordinateData(PlanarCoordinateEncodingType.TransverseMercator, "Transverse Mercator");
      AddCoordinateData(PlanarCoordinateEncodingType.VanderGrinten, "van der Grinten");
      AddCoordinateData(PlanarCoordinateEncodingType.OtherProjectionDefinition, "Other Projection Definition");
      AddCoordinateData(PlanarCoordinateEncodingType.Behrmann, "Behrmann");
      AddCoordinateData(PlanarCoordinateEncodingType.Bonne, "Bonne");
      AddCoordinateData(PlanarCoordinateEncodingType.Cassini, "Cassini");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertI, "Eckert I");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertII, "Eckert II");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertIII, "Eckert III");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertIV, "Eckert IV");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertV, "Eckert V");
      AddCoordinateData(PlanarCoordinateEncodingType.EckertVI, "Eckert VI");
      AddCoordinateData(PlanarCoordinateEncodingType.GallStereographic, "Gall Stereographic");
      AddCoordinateData(PlanarCoordinateEncodingType.Loximuthal, "Loximuthal");
      AddCoordinateData(PlanarCoordinateEncodingType.Mollweide, "Mollweide");
      AddCoordinateData(PlanarCoordinateEncodingType.QuarticAuthalic, "Quartic Authalic");
      AddCoordinateData(PlanarCoordinateEncodingType.WinkelI, "Winkel I");
      AddCoordinateData(PlanarCoordinateEncodingType.WinkelII, "Winkel II");
      AddCoordinateData(PlanarCoordinateEncodingType.UniversalTransverseMercator, "Universal Transverse Mercator");
      AddCoordinateData(PlanarCoordinateEncodingType.UniversalPolarStereographic, "Universal Polar Stereographic");
      AddCoordinateData(PlanarCoordinateEncodingType.StatePlaneCoordinateSystem, "State Plane Coordinate System");
      AddCoordinateData(PlanarCoordinateEncodingType.ARCCoordinateSystem, "ARC Coordinate System");
      AddCoordinateData(PlanarCoordinateEncodingType.OtherGridSystemsDefinition, "Other Grid System's Definition");
      AddCoordinateData(PlanarCoordinateEncodingType.LocalPlanar, "Local Planar");
      // Registering None gives it the name "None", so GetName(None) returns that text. As a
      // result, GetCode("None") and a failed lookup return the same value and cannot be told
      // apart.
      AddCoordinateData(PlanarCoordinateEncodingType.None, "None");
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key in either map, so each code and each name may be
    /// registered only once. This keeps the two maps exact inverses of each other.
    /// </summary>
    private static void AddCoordinateData(PlanarCoordinateEncodingType code, string name)
    {
      _namesByCodes.Add(code, name);
      _codesByNames.Add(name, code);
    }

    public static string GetName(PlanarCoordinateEncodingType code)
    {
      string namesByCodes;

      // The result of TryGetValue is ignored. On a miss the out value is set to the default, null,
      // and that null is what the method returns.
      _namesByCodes.TryGetValue(code, out namesByCodes);

      return namesByCodes;
    }

    public static PlanarCoordinateEncodingType GetCode(string name)
    {
      // A null name is caught here because Dictionary would throw on a null key. It is mapped to
      // None instead.
      if (name == null)
        return PlanarCoordinateEncodingType.None;

      PlanarCoordinateEncodingType codesByNames;

      // The lookup uses the default string comparer, so matching is exact and case-sensitive. For
      // example, "Van der Grinten" misses the registered "van der Grinten" and returns None.
      if (!_codesByNames.TryGetValue(name, out codesByNames))
        codesByNames = PlanarCoordinateEncodingType.None;

      return codesByNames;
    }
  }
}
