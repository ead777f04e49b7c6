/*
 * Flags, so one source can carry several kinds; zero means Unknown.
 */
using System;

namespace SoldeVik.AttributeInfo.Independent.Enums
{
    [Flags]
    public enum SourceType
    {
        Unknown = 0,
        Layer = 1,
        StandaloneTable = 2,
        FeatureLayer = 4,
        GeoFeatureLayer = 8,
    }
}
