// Part 026, GPX: a GPX file read by the dataset factory into waypoints, routes and tracks, as the GPX import reads it.
using System;
using System.IO;
using System.Linq;
using SoldeVik.GPX;
using Xunit;

namespace IxdaVan.Tests.Small
{
    public class GpxReadingTests
    {
        private const string Gpx = @"<?xml version=""1.0""?>
<gpx version=""1.1"" creator=""test"" xmlns=""http://www.topografix.com/GPX/1/1"">
  <wpt lat=""59.5"" lon=""10.25""><ele>12.5</ele><name>Pier</name><time>2020-05-01T10:00:00Z</time></wpt>
  <wpt lat=""59.6"" lon=""10.3""><name>Hut</name></wpt>
  <rte><name>Walk</name><rtept lat=""1"" lon=""2"" /><rtept lat=""3"" lon=""4"" /></rte>
  <trk><name>Ride</name>
    <trkseg><trkpt lat=""5"" lon=""6"" /><trkpt lat=""7"" lon=""8"" /></trkseg>
    <trkseg><trkpt lat=""9"" lon=""10"" /></trkseg>
  </trk>
</gpx>";

        private static object Factory(out Type type)
        {
            type = typeof(IGpxDataset).Assembly.GetType("IxdaVan.GpxDatasetFactory");
            return type.GetProperty("Instance").GetValue(null);
        }

        private static string Write(string text)
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gpx");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void AGpxFileReadsIntoItsWaypointsRoutesAndTracks()
        {
            var factory = Factory(out var type);
            var ds = (IGpxDataset)type.GetMethod("Load").Invoke(factory, new object[] { Write(Gpx) });

            Assert.Equal("1.1", ds.Version);
            Assert.Equal(new[] { GpxFeatureType.WayPoint, GpxFeatureType.RoutePoint, GpxFeatureType.Route, GpxFeatureType.TrackPoint, GpxFeatureType.Track },
                ds.GetFeatureTypes().ToArray());
            var pier = (GpxWayPoint)ds.GetFeatures(GpxFeatureType.WayPoint).First();
            Assert.Equal(("Pier", 59.5, 10.25, 12.5, 1), (pier.Name, pier.Latitude, pier.Longitude, pier.Elevation, pier.ID));
            Assert.Equal(new DateTime(2020, 5, 1, 10, 0, 0, DateTimeKind.Utc), pier.Time.Value.ToUniversalTime());
            Assert.Null(ds.GetPoints(GpxFeatureType.WayPoint).Last().Elevation);
            Assert.Equal(new[] { 1.0, 3 }, ds.GetPoints(GpxFeatureType.RoutePoint).Select(p => p.Latitude));
            var track = (GpxTrack)ds.GetFeatures(GpxFeatureType.Track).Single();
            Assert.Equal(("Ride", 2), (track.Name, track.Segments.Count));
            Assert.Equal(new[] { 6.0, 8, 10 }, ds.GetPoints(GpxFeatureType.TrackPoint).Select(p => p.Longitude));
        }

        [Fact]
        public void WhatIsNotGpxGivesNoFeaturesAndAMissingFileNoDataset()
        {
            var factory = Factory(out var type);
            var ds = (IGpxDataset)type.GetMethod("Load").Invoke(factory, new object[] { Write("<kml><wpt lat=\"1\" lon=\"2\"/></kml>") });
            Assert.Empty(ds.GetFeatureTypes());

            var args = new object[] { Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".gpx"), null };
            Assert.False((bool)type.GetMethod("TryLoad").Invoke(factory, args));
            Assert.Null(args[1]);
        }
    }
}
