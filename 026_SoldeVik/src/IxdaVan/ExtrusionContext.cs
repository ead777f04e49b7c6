using SoldeVik.Utils;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace IxdaVan
{
    /// <summary>
    /// Параметры преобразования геометрии в KML.
    /// </summary>
    class ExtrusionContext
    {
        #region props
        /// <summary>
        /// Z-значение точек. Если не указано, используется Z исходной точки.
        /// </summary>
        public double? Altitude { get; set; }
        /// <summary>
        /// Коэффициент масштабирования.
        /// </summary>
        public double Scale { get; set; } = 1.0;
        /// <summary>
        /// Смещение.
        /// </summary>
        public double Offset { get; set; } = 0d;
        /// <summary>
        /// Единицы измерения координат данных
        /// </summary>
        public ILinearUnit AltitudeUnit { get; set; }
        /// <summary>
        /// Преобразование геометрии в геометрию kml.
        /// </summary>
        /// <param name="geometry">Разбиваемая на части geometry.</param>
        /// <returns></returns>
        internal CoordinateList ToPath(IPointCollection geometry)
        {
            List<Coordinate> parts;
            int num = geometry.PointCount;
            parts = new List<Coordinate>(num);
            for (int i = 0; i < num; i++)
                parts.Add(ToPoint(geometry.Point[i]));
            return new CoordinateList() {Coordinates = parts};
        }
        /// <summary>
        /// Преобразование ESRI Point в координату с указанием или определением Z-значения.
        /// </summary>
        /// <param name="pnt">Преобразуемый ESRI Point.</param>
        /// <returns></returns>
        internal Coordinate ToPoint(IPoint pnt)
        {
            return new Coordinate() {X = pnt.X, Y = pnt.Y, Z = GetAltitude(pnt)};
        }

        private double GetAltitude(IPoint pnt) 
        {
            double z = 0d;
            if (Altitude.HasValue)
                return Altitude.Value;
            IZAware zAware = pnt as IZAware;
            if (zAware == null || !zAware.ZAware)
                return z;
            z = pnt.Z;
            ILinearUnit unit = AltitudeUnit;
            if (unit != null)
                z = SoldeVik.Utils.AL.UnitConverter.ConvertUnits(z, unit, esriUnits.esriMeters);
            return z;
        }
        #endregion

        #region ctor
        public ExtrusionContext() { }
        #endregion

    }
}
