/*
 * Formats a sequence of GeoRSS points as one text value: each point is rendered in the requested
 * feed format and the pieces are joined with single spaces.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Core.Utilities;

namespace IxdaVan
{
    internal static class GeoRssExtensions
    {
        public static string ToGeoRssString(this IEnumerable<GeoRssPoint> points, SoldeVik.IxdaVan.Core.Enums.GeoRssFeedFormat format)
        {
            char delim = ' ';
            return string.Join(delim.ToString(), points.Select(p => p.ToFormattedString(format)).ToArray());
        }
    }
}
