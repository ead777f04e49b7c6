/*
 * Converts between the program's display-unit choices and ArcObjects Units, and renders a lon/lat
 * pair as text in a chosen notation. FormatCoordinate first moves the point into a geographic
 * system when the notation needs degrees. It then picks a formatter per unit type: decimal
 * degrees, degree-minute splits, MGRS/USNG/UTM conversions on the point, projection into a target
 * reference, or a linear conversion through ToUnits. The unitsEquivalence table backs lookups in
 * both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geometry;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Attributes;
using SoldeVik.IxdaVan.Tools.IdentifyPro.Location;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using SoldeVik.Utils.Configurator;

namespace IxdaVan
{
    static class DisplayUnitHelper
    {
        /// <summary>
        /// Unmapped types, such as DegreesMinutesSeconds or MGRS, fall through to default(Units),
        /// the enum's zero value.
        /// </summary>
        public static Units ToUnits(DisplayUnitsType type)
        {
            Units units = default(Units);

            if (unitsEquivalence.ContainsKey(type))
                units = unitsEquivalence[type];

            return units;
        }

        /// <summary>
        /// One-to-one table; ToDisplayUnits searches its values linearly, so a Units value listed
        /// twice would resolve to whichever key First meets.
        /// </summary>
        private static IDictionary<DisplayUnitsType, Units> unitsEquivalence = new Dictionary<DisplayUnitsType, Units>()
        {
            { DisplayUnitsType.Unknown, Units.Unknown },
            { DisplayUnitsType.DecimalDegrees, Units.DecimalDegrees },
            { DisplayUnitsType.Kilometers, Units.Kilometers },
            { DisplayUnitsType.Meters, Units.Meters },
            { DisplayUnitsType.Decimeters, Units.Decimeters },
            { DisplayUnitsType.Centimeters, Units.Centimeters },
            { DisplayUnitsType.Millimeters, Units.Millimeters },
            { DisplayUnitsType.Miles, Units.Miles },
            { DisplayUnitsType.NauticalMiles, Units.NauticalMiles },
            { DisplayUnitsType.Yards, Units.Yards },
            { DisplayUnitsType.Feet, Units.Feet },
            { DisplayUnitsType.Inches, Units.Inches }
        };

        /// <summary>
        /// Reverse lookup: null or an unlisted Units yields Unknown, otherwise the key of the first
        /// entry whose value matches, e.g. Units.Feet gives DisplayUnitsType.Feet.
        /// </summary>
        public static DisplayUnitsType ToDisplayUnits(Units? units)
        {
            DisplayUnitsType type = DisplayUnitsType.Unknown;

            if (units == null)
                type = DisplayUnitsType.Unknown;
            else if (unitsEquivalence.Values.Contains(units.Value))
            {
                var entry = unitsEquivalence.First(x => x.Value == units.Value);
                type = entry.Key;
            }

            return type;
        }

        /// <summary>
        /// Notations that need geographic degrees; FormatCoordinate projects the input into a
        /// geographic system only for these.
        /// </summary>
        public static DisplayUnitsType[] types = new DisplayUnitsType[]
        {
            DisplayUnitsType.DecimalDegrees, DisplayUnitsType.DegreesMinutesSeconds, DisplayUnitsType.DegreesDecimalMinutes, DisplayUnitsType.MGRS, DisplayUnitsType.USNationalGrid, DisplayUnitsType.UTM
        };

        public static string FormatCoordinate(double lon, double lat, Units unit, 
            IXtSpatialReference layerSpatialReference, 
            DisplayUnitsType locationUnitType, IXtSpatialReference locationSpatialReference)
        {
            //ensure we always use X/Y
            var point = new PointClass { X = lon, Y = lat };
            // The input is read in the layer's system and projected to its geographic base: a
            // projected layer uses its underlying GCS, a geographic layer uses itself, and with no
            // layer reference the point is tagged WGS84 and left unprojected, so lon/lat must
            // already be degrees.
            if (types.Contains(locationUnitType))
            {
                var projectedOrGeographic = (layerSpatialReference != null ? layerSpatialReference.OriginalObject : null) as ISpatialReference;
                var projectedCoordinateSystem = projectedOrGeographic as IProjectedCoordinateSystem;
                var geographicCoordinateSystem = (projectedCoordinateSystem != null) ? projectedCoordinateSystem.GeographicCoordinateSystem : null;

                if (geographicCoordinateSystem == null)
                    geographicCoordinateSystem = projectedOrGeographic as IGeographicCoordinateSystem;

                if (geographicCoordinateSystem == null)
                    geographicCoordinateSystem = SpatialReferences.WGS84;

                point.SpatialReference = projectedOrGeographic ?? geographicCoordinateSystem;

                if (projectedOrGeographic != null)
                    point.Project(geographicCoordinateSystem);

                lon = point.X;
                lat = point.Y;
            }

            string coordinates = String.Empty;

            string unitsString = ReflectionUtils.GetEnumDisplayName(typeof(DisplayUnitsType), locationUnitType);

            switch (locationUnitType)
            {
                case DisplayUnitsType.DecimalDegrees:
                    coordinates = String.Format("{0}, {1} {2}", lon, lat, unitsString);
                    break;
                case DisplayUnitsType.DegreesMinutesSeconds:
                    {
                        // Truncating casts split toward zero, so all parts share the sign and Abs
                        // fixes them for display: 12.5125 gives 12, (int)(750.75-720)=30 and
                        // 45045-43200-1800=45, i.e. 12 30' 45"E; -73.5 gives -73, -30, 0, i.e. 73
                        // 30' 00"W.
                        int lonDeg = (int)lon;
                        int lonMin = (int)((lon * 60.0) - (lonDeg * 60));
                        double lonSec = ((lon * 3600.0) - (lonDeg * 3600) - (lonMin * 60));

                        int latDeg = (int)lat;
                        int latMin = (int)((lat * 60.0) - (latDeg * 60));
                        double latSec = ((lat * 3600.0) - (latDeg * 3600) - (latMin * 60));

                        // Hemisphere letters come from the sign alone; only strictly positive
                        // values get E or N, so zero prints W or S.
                        coordinates = String.Format("{0} {1:0.#}' {2:00.####}\"{3}", Math.Abs(lonDeg), Math.Abs(lonMin), Math.Abs(lonSec), lon > 0 ? 'E' : 'W')
                            + ", "
                            + String.Format("{0} {1:0.#}' {2:00.####}\"{3}", Math.Abs(latDeg), Math.Abs(latMin), Math.Abs(latSec), lat > 0 ? 'N' : 'S');
                        break;
                    }
                case DisplayUnitsType.DegreesDecimalMinutes:
                    {
                        int lonDeg = (int)lon;
                        // Minutes keep their fraction here: latitude 45.25 gives 45 and 15.0
                        // minutes, printed 45 15'N.
                        double lonMin = ((lon * 60.0) - (lonDeg * 60));

                        int latDeg = (int)lat;
                        double latMin = ((lat * 60.0) - (latDeg * 60));

                        coordinates = String.Format("{0} {1:00.################}'{2}", Math.Abs(lonDeg), Math.Abs(lonMin), lon > 0 ? 'E' : 'W')
                            + ", "
                            + String.Format("{0} {1:00.################}'{2}", Math.Abs(latDeg), Math.Abs(latMin), lat > 0 ? 'N' : 'S');
                        break;
                    }
                case DisplayUnitsType.MGRS:
                    // If the point does not implement the conversion interface the case breaks and
                    // an empty string is returned; MGRS and USNG differ only in the mode passed to
                    // CreateMGRS.
                    var ConvertMGRS = point as IConversionMGRS;
                    if (ConvertMGRS == null)
                        break;

                    coordinates = ConvertMGRS.CreateMGRS(5, true, esriMGRSModeEnum.esriMGRSMode_Automatic) + ", " + unitsString;
                    break;
                case DisplayUnitsType.USNationalGrid:
                    var ConvertUSNG = point as IConversionMGRS;

                    if (ConvertUSNG == null)
                        break;

                    coordinates = ConvertUSNG.CreateMGRS(5, true, esriMGRSModeEnum.esriMGRSMode_USNGWithSpaces) + ", " + unitsString;
                    break;
                case DisplayUnitsType.UTM:
                    var ConvertUTM = point as IConversionNotation;
                    if (ConvertUTM == null)
                        break;

                    coordinates = ConvertUTM.GetUTMFromCoords(esriUTMConversionOptionsEnum.esriUTMAddSpaces) + ", " + unitsString;
                    break;
                // Not a degree notation, so the point still holds the raw input values; it is
                // projected into the target reference and labeled with that reference's unit name,
                // or the reference name plus " Unit" when the unit has no name.
                case DisplayUnitsType.SpatialReference:
                    if (locationSpatialReference == null)
                        break;
                    var spatialReference = locationSpatialReference.OriginalObject as ISpatialReference;
                    if (spatialReference == null)
                        break;

                    point.Project(spatialReference);
                    var spatialReferenceUnit = SpatialReference.GetUnit(spatialReference);
                    var unitName = spatialReferenceUnit == null ? null : spatialReferenceUnit.Name;
                    unitsString = unitName;

                    if (String.IsNullOrWhiteSpace(unitsString))
                        unitsString = spatialReference.Name + " Unit";

                    coordinates = String.Format("{0}, {1} {2}", point.X, point.Y, unitsString);
                    break;
                default:
                    {
                        // Linear units: both values are converted from the caller's unit to the
                        // mapped Units; a type missing from the table converts to default(Units).
                        Units toUnits = ToUnits(locationUnitType);

                        lon = UnitConverter.ConvertUnits(lon, unit, toUnits);
                        lat = UnitConverter.ConvertUnits(lat, unit, toUnits);
                        coordinates = String.Format("{0}, {1} {2}", lon, lat, unitsString);
                    }
                    break;
            }

            return coordinates;
        }
    }
}
