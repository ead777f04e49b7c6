using ESRI.ArcGIS.Geometry;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Abstract class that should be inherited by all classes that build
    /// Esri geometry types.
    /// </summary>
    /// <typeparam name="T">
    /// <see cref="ESRI.ArcGIS.Geometry.IGeometry"/>-derived type that will be created by
    /// the builder.
    /// </typeparam>
    public abstract class GeometryBuilder<T> where T : class, IGeometry
    {
        protected T _geometry;

        public GeometryBuilder(ISpatialReference spatialReference = null)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether the geometry is Z-aware,
        /// i.e. whether it conatains z-coordinates.
        /// </summary>
        public virtual bool HasZ
        {
            get
            {
                var zAware = _geometry as IZAware;
                return zAware == null ? false : zAware.ZAware;
            }
            set
            {
                var zAware = _geometry as IZAware;
                if (zAware != null)
                {
                    zAware.ZAware = value;
                }
            }
        }

        /// <summary>
        /// Creates and returns the geometry that has been built.
        /// </summary>
        /// <returns>
        /// A clone of the geometry being built.
        /// </returns>
        public virtual T ToGeometry()
        {
            return (T)GeometryUtils.Clone(_geometry);
        }
    }
}
