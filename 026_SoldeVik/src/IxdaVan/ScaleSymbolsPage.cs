/*
 * Copies a feature layer's ScaleSymbols flag, which decides whether its symbols are scaled, onto
 * other feature layers and can undo it. WriteProperties takes the flag from the source into
 * _scaleSymbols and stores it under ValueKey, and ReadProperties loads it back from a property
 * set. ApplyLayerState saves each target's own flag before overwriting it, RestoreLayerState puts
 * the saved flag back, and Reset forgets both the copied flag and the saved originals.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace IxdaVan
{
    internal class ScaleSymbolsPage : LayerPropertiesTool
    {
        #region Const

        public const string ScaleSymbolsKey = "SCALE_SYMBOL";

        protected const string ValueKey = "VALUE";

        #endregion

        #region Variables

        private bool _scaleSymbols;

        /// <summary>
        /// One entry per layer applied to, keyed by the layer object; RestoreLayerState relies on
        /// that entry being present.
        /// </summary>
        private readonly Dictionary<object, bool> _originalScaleSymbols = new Dictionary<object, bool>();

        #endregion

        #region Constructors

        public ScaleSymbolsPage() : base(ScaleSymbolsKey)
        {
        }

        #endregion

        #region Override

        public override string Caption => Resource.CopyLayerProperties_ScaleSymbols;

        public override bool CanRead(object obj)
        {
            return obj != null && obj is IFeatureLayer;
        }

        public override bool IsLayerSupported(object obj)
        {
            // This is the same test as CanRead, so any feature layer that can serve as a source is
            // also accepted as a target.
            return obj != null && obj is IFeatureLayer;
        }

        public override bool CanRestore(object obj)
        {
            return IsApplied && obj != null && obj is IFeatureLayer;
        }

        protected override bool ApplyLayerState(object obj)
        {
            if (obj is IFeatureLayer layer)
            {
                // The flag is saved before it is overwritten; applying twice without a restore in
                // between saves the already-applied value the second time.
                _originalScaleSymbols[obj] = layer.ScaleSymbols;

                layer.ScaleSymbols = _scaleSymbols;

                return true;
            }

            return false;
        }

        protected override void RestoreLayerState(object obj)
        {
            if (obj is IFeatureLayer layer)
            {
                // This throws KeyNotFoundException for a layer that ApplyLayerState never handled.
                layer.ScaleSymbols = _originalScaleSymbols[obj];
            }
        }

        protected override bool WriteProperties(object obj, IPropertySet propertySet)
        {
            if (obj is IFeatureLayer layer)
            {
                _scaleSymbols = layer.ScaleSymbols;

                propertySet.SetProperty(ValueKey, _scaleSymbols);

                return true;
            }

            return false;
        }

        protected override bool ReadProperties(IPropertySet propertySet)
        {
            try
            {
                // Only a boxed bool unboxes here; a failed lookup or any other stored type is
                // caught, logged and reported as false, and the field keeps its previous value.
                _scaleSymbols = (bool)propertySet.GetProperty(ValueKey);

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
            _scaleSymbols = default;

            _originalScaleSymbols.Clear();

            base.Reset();
        }

        #endregion
    }
}
