using ESRI.ArcGIS.Geometry;
using System.Collections.Generic;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Abstract class that should be inherited by all classes that build
    /// Esri multipart geometry types.
    /// </summary>
    /// <typeparam name="T">
    /// <see cref="ESRI.ArcGIS.Geometry.IGeometry"/>-derived type that will be created by
    /// the builder.
    /// </typeparam>
    public abstract class MultipartBuilder<T> : GeometryBuilder<T>
        where T : class, IGeometry
    {
        public MultipartBuilder(ISpatialReference spatialReference = null)
            : base(null)
        { 
        }

        /// <summary>
        /// Adds a part to the multipart geometry being built. The class
        /// that extends this class must implement the specific logic for
        /// adding the part.
        /// </summary>
        /// <param name="points">
        /// Points that make up the part being added. For polyline and
        /// polygon geometry types, this would result in a path and ring,
        /// respectively. For bezier and circular-arc geometry, the points
        /// are control points.
        /// </param>
        public abstract void AddPart(IEnumerable<IPoint> points);
    }
}
