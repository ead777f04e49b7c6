/*
 * Builds a new statistics property for a given property type and picks which class to create from
 * that type.
 */
using SoldeVik.IxdaVan.Statistics;

namespace IxdaVan
{
    internal static class StatisticsPropertyFactory
    {
        public static StatisticsProperty Create(StatisticsPropertyType type)
        {
            switch (type)
            {
                // The three open-time types each get an ITrackable, which must derive from
                // StatisticsProperty to be returned here.
                case StatisticsPropertyType.OpenTime:
                    {
                        return new ITrackable();
                    }
                case StatisticsPropertyType.ThemeEditorOpenTime:
                    {
                        return new ITrackable();
                    }
                case StatisticsPropertyType.BatchMetadataEditingSelectorOpenTime:
                    {
                        return new ITrackable();
                    }
                // Any other value, including undefined enum values, gets the plain base class.
                default:
                    {
                        return new StatisticsProperty();
                    }
            }
        }
    }
}
