/*
 * Copies a layer's visible scale range (maximum and minimum scale) from a source layer onto other
 * layers and can undo it. WriteProperties reads both scales from the source into the two fields
 * and a property set, and ReadProperties loads them back from a property set. ApplyLayerState
 * saves each target's own scales before stamping the copied ones on, so RestoreLayerState can put
 * them back. Reset clears the copied values and every saved original.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace IxdaVan
{
    internal class ScaleRangePage : LayerPropertiesTool
    {
        #region Const

        public const string ScaleKey = "SCALE";

        protected const string MaximumScaleKey = "MAXIMUM_SCALE";

        protected const string MinimumScaleKey = "MINIMUM_SCALE";

        #endregion

        #region Variables

        private double _maximumScale;
        private double _minimumScale;

        /// <summary>
        /// Originals are keyed by the layer object itself, one entry per layer applied to, and the
        /// minimum dictionary gets its entry at the same time as the maximum one.
        /// </summary>
        private readonly Dictionary<object, double> _originalMaximumScales = new Dictionary<object, double>();
        private readonly Dictionary<object, double> _originalMinimumScales = new Dictionary<object, double>();

        #endregion

        #region Constructors

        public ScaleRangePage() : base(ScaleKey)
        {
        }

        #endregion

        #region Override

        public override string Caption => Resource.CopyLayerProperties_ScaleRange;

        public override bool CanRead(object obj)
        {
            return obj != null && obj is ILayer;
        }

        public override bool IsLayerSupported(object obj)
        {
            // Unlike CanRead, this rejects TIN layers, so a TIN layer's range can be read as a
            // source while the layer itself is reported as unsupported.
            return obj != null && obj is ILayer && !(obj is ITinLayer);
        }

        public override bool CanRestore(object obj)
        {
            return IsApplied && obj != null && obj is ILayer;
        }

        protected override bool ApplyLayerState(object obj)
        {
            if (obj is ILayer layer)
            {
                // Saving before overwriting is what makes a restore possible; a second apply on
                // the same layer before a restore saves the values the first apply set instead.
                _originalMaximumScales[obj] = layer.MaximumScale;
                _originalMinimumScales[obj] = layer.MinimumScale;

                layer.MaximumScale = _maximumScale;
                layer.MinimumScale = _minimumScale;

                return true;
            }

            return false;
        }

        protected override void RestoreLayerState(object obj)
        {
            if (obj is ILayer layer)
            {
                // The indexer throws for a layer that ApplyLayerState never handled, and
                // CanRestore only checks IsApplied, not this particular layer.
                layer.MaximumScale = _originalMaximumScales[obj];
                layer.MinimumScale = _originalMinimumScales[obj];
            }
        }

        protected override bool WriteProperties(object obj, IPropertySet propertySet)
        {
            if (obj is ILayer layer)
            {
                _maximumScale = layer.MaximumScale;
                _minimumScale = layer.MinimumScale;

                propertySet.SetProperty(MaximumScaleKey, _maximumScale);
                propertySet.SetProperty(MinimumScaleKey, _minimumScale);

                return true;
            }

            return false;
        }

        protected override bool ReadProperties(IPropertySet propertySet)
        {
            try
            {
                // The unboxing cast succeeds only on a boxed double; anything else throws, is
                // logged and returns false, and if only the minimum fails the maximum field has
                // already been overwritten.
                _maximumScale = (double)propertySet.GetProperty(MaximumScaleKey);
                _minimumScale = (double)propertySet.GetProperty(MinimumScaleKey);

                return true;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex, XmlParseError);
            }
            return false;
        }

        protected override void Reset()
        {
            _maximumScale = default(double);
            _minimumScale = default(double);

            _originalMaximumScales.Clear();
            _originalMinimumScales.Clear();

            base.Reset();
        }

        #endregion
    }
}
