/*
 * Copies a feature layer's Selectable flag onto other feature layers and can undo it.
 * WriteProperties captures the flag from the source into _selectable and a property set, and
 * ReadProperties loads it back from one. ApplyLayerState records each target's current flag before
 * setting the copied one, so RestoreLayerState can return it. Reset drops the copied flag and all
 * recorded originals.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;
using BriteTra.Resources;

namespace IxdaVan
{
    internal class SelectablePage : LayerPropertiesTool
    {
        #region Const

        /// <summary>
        /// SelectableKey is handed to the base constructor, while ValueKey names the single entry
        /// inside this page's property set.
        /// </summary>
        public const string SelectableKey = "SELECTABLE";

        protected const string ValueKey = "VALUE";

        #endregion

        #region Variables

        private bool _selectable;

        /// <summary>
        /// Each layer applied to gets one entry keyed by the layer object, and RestoreLayerState
        /// reads it back by the same key.
        /// </summary>
        private readonly Dictionary<object, bool> _originalSelectable = new Dictionary<object, bool>();

        #endregion

        #region Constructors

        public SelectablePage() : base(SelectableKey)
        {
        }

        #endregion

        #region Override

        public override string Caption => Resource.CopyLayerProperties_Selectable;

        public override bool CanRead(object obj)
        {
            return obj != null && obj is IFeatureLayer;
        }

        public override bool IsLayerSupported(object obj)
        {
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
                // The current flag is recorded first; a repeated apply on the same layer records
                // the value the earlier apply set, not the layer's first value.
                _originalSelectable[obj] = layer.Selectable;
                layer.Selectable = _selectable;

                return true;
            }

            return false;
        }

        protected override void RestoreLayerState(object obj)
        {
            if (obj is IFeatureLayer layer)
            {
                // A layer with no recorded entry makes this indexer throw, so obj must have gone
                // through ApplyLayerState.
                layer.Selectable = _originalSelectable[obj];
            }
        }

        protected override bool WriteProperties(object obj, IPropertySet propertySet)
        {
            if (obj is IFeatureLayer layer)
            {
                _selectable = layer.Selectable;

                propertySet.SetProperty(ValueKey, _selectable);

                return true;
            }

            return false;
        }

        protected override bool ReadProperties(IPropertySet propertySet)
        {
            try
            {
                // A missing key or a stored value that is not a boxed bool throws here; the
                // exception is logged, false is returned and _selectable is left as it was.
                _selectable = (bool)propertySet.GetProperty(ValueKey);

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
            _selectable = default;

            _originalSelectable.Clear();

            base.Reset();
        }

        #endregion
    }
}
