/*
 * Types that describe GPX data: display colours, fix types, feature kinds, field value types and
 * two interfaces. A dataset exposes its feature types and, per kind, its fields, features and
 * points, and accepts new features. Each feature holds values next to lists of basic and
 * additional field descriptions.
 */
using System;
using System.Collections.Generic;

namespace SoldeVik.GPX
{
    [Serializable]
    public enum DisplayColor
    {
        Black = 0,
        DarkRed = 1,
        DarkGreen = 2,
        DarkYellow = 3,
        DarkBlue = 4,
        DarkMagenta = 5,
        DarkCyan = 6,
        LightGray = 7,
        DarkGray = 8,
        Red = 9,
        Green = 10,
        Yellow = 11,
        Blue = 12,
        Magenta = 13,
        Cyan = 14,
        White = 15,
        /// <summary>
        /// Transparent takes 16, just after the sixteen colours numbered 0 to 15.
        /// </summary>
        Transparent = 16,
    }

    [Serializable]
    public enum FixType
    {
        None = 0,
        TwoDimensional = 1,
        ThreeDimensional = 2,
        DGPS = 3,
        PPS = 4,
    }

    public enum GpxFeatureType
    {
        WayPoint = 0,
        Route = 1,
        RoutePoint = 2,
        Track = 3,
        TrackPoint = 4,
    }

    public enum GpxFieldType
    {
        String = 0,
        Integer = 1,
        Double = 2,
        DateTime = 3,
    }

    public interface IGpxDataset
    {
        string Version { get; }

        string Keywords { get; }

        IEnumerable<GpxFeatureType> GetFeatureTypes();

        /// <summary>
        /// The basicOnly flag lets callers ask for a narrower field list for the given feature
        /// type.
        /// </summary>
        IEnumerable<FieldInfo> GetFields(GpxFeatureType featureType, bool basicOnly);

        IEnumerable<IGpxFeature> GetFeatures(GpxFeatureType featureType);

        IEnumerable<global::IxdaVan.IGeoPoint> GetPoints(GpxFeatureType featureType);

        /// <summary>
        /// Takes the concrete GpxFeature type, while GetFeatures yields IGpxFeature.
        /// </summary>
        void AddFeature(GpxFeature feature);
    }

    public interface IGpxFeature
    {
        int ID { get; set; }

        IReadOnlyList<object> Values { get; }

        IReadOnlyList<FieldInfo> BasicFields { get; }

        IReadOnlyList<FieldInfo> AdditionalFields { get; }
    }
}
