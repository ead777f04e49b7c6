/*
 * Holds a user-editable extent and coordinate system, both taken from the map's visible extent at
 * construction. UpdateExtent and UpdateCoordinateSystem overwrite the stored values. GetExtent
 * builds a new envelope on every call, clamping the stored corners into the spatial reference's
 * domain when one is set.
 */
using System;
using ComboxItem = SoldeVik.IxdaVan.UI.WinFormsControls.SmartComboBox.ComboBoxItem<SoldeVik.Common.UI.ExtentSources.Base.ExtentData>;
using SoldeVik.Common.UI.ExtentSources.Base;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;
using IxdaVan;

namespace SoldeVik.Common.UI.ExtentSources
{
    public sealed class CustomExtentItem : ExtentSourceItem, ISpatialReferenceHolder
    {
        private ISpatialReference m_spatialReference;
        private double m_xMin;
        private double m_yMin;
        private double m_xMax;
        private double m_yMax;
        private IMap m_map;

        public CustomExtentItem(IMap map)
        {
            m_map = map;
            // The extent is copied into plain doubles once, so panning the map later does not
            // change this item.
            var env = ((IActiveView)m_map).Extent;
            m_spatialReference = env.SpatialReference;
            env.QueryCoords(out m_xMin, out m_yMin, out m_xMax, out m_yMax);
        }

        public override bool CanUserSelectSpatialReference => true;

        public override bool CanUserChangeExtent => true;

        public override SymbolStyle SourceType => SymbolStyle.Custom;

        public override bool Valid => true;

        protected override IEnvelope GetExtent()
        {
            var env = new EnvelopeClass();

            ISpatialReference spatialReference = m_spatialReference;

            if (spatialReference != null)
            {
                // GetDomain returns both x bounds before the y bounds, unlike QueryCoords and
                // PutCoords, which use xMin, yMin, xMax, yMax order.
                spatialReference.GetDomain(out var xMin, out var xMax, out var yMin, out var yMax);

                // Each corner is clamped into the domain. With a domain x of 0 to 100, a stored
                // xMin of -20 gives x1 = 0 and a stored xMax of 150 gives x3 = 100. With stored x
                // values of 200 and 300, both become 100, so the box collapses onto the domain
                // edge.
                double x1 = Math.Min(Math.Max(m_xMin, xMin), xMax);
                double x2 = Math.Min(Math.Max(m_yMin, yMin), yMax);
                double x3 = Math.Max(Math.Min(m_xMax, xMax), xMin);
                double x4 = Math.Max(Math.Min(m_yMax, yMax), yMin);

                env.PutCoords(x1, x2, x3, x4);
                env.SpatialReference = m_spatialReference;
            }
            else
            {
                // Without a spatial reference, the raw stored coordinates are used and the
                // envelope is left without a spatial reference.
                env.PutCoords(m_xMin, m_yMin, m_xMax, m_yMax);
            }

            return env;
        }

        public void UpdateExtent(double xMin, double yMin, double xMax, double yMax)
        {
            // This sealed class always returns true for CanUserChangeExtent, so the new
            // coordinates are always stored.
            if (CanUserChangeExtent)
            {
                m_xMin = xMin;
                m_yMin = yMin;
                m_xMax = xMax;
                m_yMax = yMax;
            }
        }

        public override ISpatialReference CoordinateSystem => m_spatialReference;

        public void UpdateCoordinateSystem(ISpatialReference coordinateSystem)
        {
            // The stored coordinates are not reprojected. They are read in the new system and
            // clamped to its domain on the next GetExtent.
            m_spatialReference = coordinateSystem;
        }

        public override string ToString() {return Resources.LocalizedString32;}
    }
}
