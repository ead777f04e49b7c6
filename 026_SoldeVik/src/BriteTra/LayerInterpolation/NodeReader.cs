using System;
using System.Collections;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using PelneLio;
using SoldeVik.Common;
using BriteTra.Common;

namespace BriteTra.LayerInterpolation
{
    /// <summary>
    /// Reads the nodes of an interpolation source, one vector a point feature: its coordinates (x, y), its value
    /// alone, or its coordinates with its value (x, y, value). The value is the value field's, or the point's Z
    /// where the value field is the shape field. Each pass searches the feature class again and stops with a
    /// <see cref="UserCancelException"/> once the progressor is cancelled.
    /// </summary>
    internal sealed class NodeReader : IRealVectorCollection
    {
        public enum Mode
        {
            Coordinates,
            ValueOnly,
            ValueGradients
        }

        private readonly IProgressor progressor;
        private readonly IFeatureClass fc;
        private readonly Mode mode;
        private readonly int valueFieldIndex;

        public NodeReader(IProgressor progressor, IFeatureClass fc)
            : this(progressor, fc, Mode.Coordinates, null)
        {
        }

        public NodeReader(IProgressor progressor, IFeatureClass fc, Mode mode, string valueFieldName)
        {
            this.progressor = progressor;
            this.fc = fc;
            this.mode = mode;
            valueFieldIndex = valueFieldName == null ? -1 : fc.FindField(valueFieldName);
        }

        public int Count
        {
            get { return fc.FeatureCount(null); }
        }

        public int Dimension
        {
            get { return mode == Mode.Coordinates ? 2 : mode == Mode.ValueOnly ? 1 : 3; }
        }

        public IEnumerator GetEnumerator()
        {
            IFeatureCursor cursor = fc.Search(null, false);
            for (IFeature feature = cursor.NextFeature(); feature != null; feature = cursor.NextFeature())
            {
                if (progressor.IsCancelled())
                {
                    throw new UserCancelException();
                }
                IPoint point = (IPoint)feature.Shape;
                if (mode == Mode.Coordinates)
                {
                    yield return new RealVector(new[] { point.X, point.Y });
                    continue;
                }
                double value = valueFieldIndex == fc.FindField(fc.ShapeFieldName)
                    ? point.Z
                    : Convert.ToDouble(feature.get_Value(valueFieldIndex));
                yield return mode == Mode.ValueOnly
                    ? new RealVector(new[] { value })
                    : new RealVector(new[] { point.X, point.Y, value });
            }
        }
    }
}
