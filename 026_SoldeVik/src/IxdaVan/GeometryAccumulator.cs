/*
 * Collects geometries in a list and, when asked for a result, passes the whole list with the hull
 * computer, buffer distance and units to a hull exporter, which returns one geometry. Add is the
 * only way geometries enter the list. Commit and Clear both just empty it.
 */
using System.Collections.Generic;

using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.esriSystem;
namespace IxdaVan
{
    internal sealed class GeometryAccumulator : IGeometryCollector
    {
        private readonly List<IGeometry> geometries = new List<IGeometry>();
        private IHullComputer hullComputer; private double distance; private esriUnits units; private ConvexHullExporter exporter;
        public GeometryAccumulator(IHullComputer computer, double bufferDistance, esriUnits distanceUnits)
        {
            hullComputer = computer;
            distance = bufferDistance;
            units = distanceUnits;
            exporter = new ConvexHullExporter();
        }
        public void Commit()
        {
            geometries.Clear();
        }
        public void Clear()
        {
            geometries.Clear();
        }
        public void Add(IGeometry geometry)
        {
            geometries.Add(geometry);
        }
        /// <summary>
        /// The allowNull flag is not consulted; whatever the exporter returns, including for an
        /// empty list, is passed straight back.
        /// </summary>
        public IGeometry GetGeometry(bool allowNull)
        {
            return exporter.ComputeConvexHull(geometries, hullComputer, distance, units);
        }
        public List<IGeometry> GetGeometries()
        {
            return new List<IGeometry>();
        }
        public void WriteTo(ICursor inCursor, IRowBuffer inRowBuffer)
        {
        }
    }
}
