using System;
using SoldeVik.GPX;
using SoldeVik.IxdaVan.Core.Enums;

namespace IxdaVan {
    internal static class GpxTypeExtensions {
        //
        // Summary:
        //     Get the corresponding GpxFeatureType from an GpxObjectType
        //
        // Parameters:
        //   gpxCoreType:
        //     The GPX core type to convert
        //
        // Returns:
        //     Corresponding GpxFeatureType
        //
        // Exceptions:
        //   System.ArgumentException:
        //     Conversion not possible
        internal static GpxFeatureType ToFeatureType(this GpxObjectType gpxCoreType) {
            switch (gpxCoreType) {
            case GpxObjectType.Waypoint:
                return GpxFeatureType.WayPoint;
            case GpxObjectType.Route:
                return GpxFeatureType.Route;
            case GpxObjectType.Track:
                return GpxFeatureType.Track;
            default:
                throw new ArgumentException(StringLookup.Decrypt(@"\n\n u\u0060(f>p'$0d/s)vu48 FcW[&F]Iym\u0022Pe\\dU4mQO\u006e4\u000d?2BYq\u0027sf+\u0040H_/AYhmboe,`0\u0058_/nU;DI\u005c1:j#", 62036), StringLookup.Decrypt("", 62994));
            }
        }

        //
        // Summary:
        //     Get the corresponding GpxFeatureType from an GPXGeometryType
        //
        // Parameters:
        //   gpxCoreType:
        //     The GPX core type to convert
        //
        // Returns:
        //     Corresponding GpxFeatureType
        //
        // Exceptions:
        //   System.ArgumentException:
        //     Conversion not possible
        internal static GpxFeatureType ToFeatureType(this GPXGeometryTypes gpxCoreType) {
            switch (gpxCoreType) {
            case GPXGeometryTypes.WayPoint:
                return GpxFeatureType.WayPoint;
            case GPXGeometryTypes.Route:
                return GpxFeatureType.Route;
            case GPXGeometryTypes.RoutePoint:
                return GpxFeatureType.RoutePoint;
            case GPXGeometryTypes.Track:
                return GpxFeatureType.Track;
            case GPXGeometryTypes.TrackPoint:
                return GpxFeatureType.TrackPoint;
            default:
                throw new ArgumentException(StringLookup.Decrypt(@"\u0021\n& )-/`#q u18+$5)Pc$#&>(^q)sY$ }US{""", 58314), StringLookup.Decrypt("", 58676));
            }
        }

        //
        // Summary:
        //     Converts a GpxFeatureType to GPXGeometryTypes
        //
        // Parameters:
        //   gpxCoreType:
        //     The GPX feature type to convert
        //
        // Returns:
        //     Corresponding GPXGeometryTypes
        //
        // Exceptions:
        //   System.ArgumentException:
        //     Conversion not possible
        internal static GPXGeometryTypes ToGeometryType(this GpxFeatureType gpxCoreType) {
            switch (gpxCoreType) {
            case GpxFeatureType.WayPoint:
                return GPXGeometryTypes.WayPoint;
            case GpxFeatureType.Route:
                return GPXGeometryTypes.Route;
            case GpxFeatureType.RoutePoint:
                return GPXGeometryTypes.RoutePoint;
            case GpxFeatureType.Track:
                return GPXGeometryTypes.Track;
            case GpxFeatureType.TrackPoint:
                return GPXGeometryTypes.TrackPoint;
            default:
                throw new ArgumentException(StringLookup.Decrypt(@"\u007fu u'&2)!()) $!c CWxu]6ZWIVeWLl\u005e^v5[(,^bdcez6,\u0027\u0027<7V_867s&|\u00460&2&@\u0022*08{qh*\""u\u0027\u0027dUhM#OJ.<t4!4\u005c9Э\u05c8ѹ\u0954\u0ed9\u1339\u17dc""", 60448), StringLookup.Decrypt("", 59908));
            }
        }
    }
}
