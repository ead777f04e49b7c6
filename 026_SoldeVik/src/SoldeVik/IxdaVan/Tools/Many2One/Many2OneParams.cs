/*
 * Holds the settings for a many-to-one run as a bindable object. Each setter stores the new value
 * and raises PropertyChanged, using a name cached once by the static constructor. A setter skips
 * both steps when the value is unchanged. OutputStorage and Tolerance are created on first read,
 * so they never return null. Clone makes separate copies of those two nested objects, while the
 * layer and the group-field sequence stay shared by reference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.Tools.Many2One {
    public class Many2OneParams : INotifyPropertyChanged, ICloneable {
        /// <summary>
        /// Builds a throwaway instance only so each expression lambda can point at a property;
        /// ReflectionUtils.GetName reads the property name from it.
        /// </summary>
        static Many2OneParams() {
            var oo = new Many2OneParams();
            InputLayerPropertyName = ReflectionUtils.GetName(() => oo.InputLayer);
            UseSelectedPropertyName = ReflectionUtils.GetName(() => oo.UseSelected);
            OutputStoragePropertyName = ReflectionUtils.GetName(() => oo.OutputStorage);
            AddToCurrentMapPropertyName = ReflectionUtils.GetName(() => oo.AddToCurrentMap);
            CreateSpatialIndexPropertyName = ReflectionUtils.GetName(() => oo.CreateSpatialIndex);
            UseGroupPropertyName = ReflectionUtils.GetName(() => oo.UseGroup);
            GroupFieldsPropertyName = ReflectionUtils.GetName(() => oo.GroupFields);
            UseOrderPropertyName = ReflectionUtils.GetName(() => oo.UseOrder);
            OrderFieldNamePropertyName = ReflectionUtils.GetName(() => oo.OrderFieldName);
            TolerancePropertyName = ReflectionUtils.GetName(() => oo.Tolerance);
        }

        #region PropertyNames

        internal static readonly string InputLayerPropertyName;
        internal static readonly string UseSelectedPropertyName;
        internal static readonly string OutputStoragePropertyName;
        internal static readonly string AddToCurrentMapPropertyName;
        internal static readonly string CreateSpatialIndexPropertyName;
        internal static readonly string UseGroupPropertyName;
        internal static readonly string GroupFieldsPropertyName;
        internal static readonly string UseOrderPropertyName;
        internal static readonly string OrderFieldNamePropertyName;
        internal static readonly string TolerancePropertyName;

        #endregion

        private IFeatureLayer inputLayer;
        private bool useSelected;
        private bool addToCurrentMap;
        private bool createSpatialIndex;
        private bool useGroup;
        private IEnumerable<IXtField> groupFields;
        private bool useOrder;
        private string orderFieldName;
        private OutputStorage outputStorage;
        private Tolerance tolerance;
        public IFeatureLayer InputLayer {
            get { return inputLayer; }
            set {
                // Null-aware check: null to null counts as no change. Otherwise the layer's own
                // Equals decides, so assigning the same layer again raises nothing.
                if (inputLayer == null ? value == null : inputLayer.Equals(value)) return;
                inputLayer = value;
                OnPropertyChanged(InputLayerPropertyName);
            }
        }

        public bool UseSelected {
            get { return useSelected; }
            set {
                if (useSelected == value) return;
                useSelected = value;
                OnPropertyChanged(UseSelectedPropertyName);
            }
        }

        public OutputStorage OutputStorage {
            // Created lazily on first read, so even a fresh instance returns an object and Clone
            // can call Clone on it.
            get { return outputStorage ?? (outputStorage = new OutputStorage()); }
            set {
                if (Equals(outputStorage, value)) return;
                outputStorage = value;
                OnPropertyChanged(OutputStoragePropertyName);
            }
        }

        public bool AddToCurrentMap {
            get { return addToCurrentMap; }
            set {
                if (addToCurrentMap == value) return;
                addToCurrentMap = value;
                OnPropertyChanged(AddToCurrentMapPropertyName);
            }
        }

        public bool CreateSpatialIndex {
            get { return createSpatialIndex; }
            set {
                if (createSpatialIndex == value) return;
                createSpatialIndex = value;
                OnPropertyChanged(CreateSpatialIndexPropertyName);
            }
        }

        public bool UseGroup {
            get { return useGroup; }
            set {
                if (useGroup == value) return;
                useGroup = value;
                OnPropertyChanged(UseGroupPropertyName);
            }
        }

        public IEnumerable<IXtField> GroupFields {
            get { return groupFields; }
            // Unlike the other settings, this stores the sequence as given, with no equality check
            // and no PropertyChanged.
            set { groupFields = value;  } 
        }

        public bool UseOrder {
            get { return useOrder; }
            set {
                if (useOrder == value) return;
                useOrder = value;
                // Turning ordering off clears the name through the field, not the property. So
                // only the UseOrder notification fires, and by then the name is already empty.
                if (!useOrder) orderFieldName = string.Empty;
                OnPropertyChanged(UseOrderPropertyName);
            }
        }

        public string OrderFieldName {
            get { return orderFieldName; }
            set {
                // The comparison ignores case under the invariant culture, so changing "Code" to
                // "CODE" raises nothing; null to null also counts as equal.
                if (string.Equals(orderFieldName, value, System.StringComparison.InvariantCultureIgnoreCase)) return;
                orderFieldName = value;
                OnPropertyChanged(OrderFieldNamePropertyName);
            }
        }

        public Tolerance Tolerance {
            get { return tolerance ?? (tolerance = new Tolerance()); }
            set {
                // Tolerance does not override Equals(object), so this compares references.
                // Assigning a clone with the same value and units still counts as a change.
                if (Equals(tolerance, value)) return;
                tolerance = value;
                OnPropertyChanged(TolerancePropertyName);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName) {
            // Copies the handler to a local first, so an unsubscribe between the null check and
            // the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler == null) return;
            handler(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Builds the copy through the setters; the new object has no subscribers, so no events
        /// fire. InputLayer and GroupFields are copied as references. UseOrder is assigned before
        /// OrderFieldName, so the name is kept even when UseOrder is false.
        /// </summary>
        public virtual object Clone() {
            return new Many2OneParams {
                InputLayer = InputLayer,
                UseSelected = UseSelected,
                AddToCurrentMap = AddToCurrentMap,
                CreateSpatialIndex = CreateSpatialIndex,
                UseGroup = UseGroup,
                GroupFields = GroupFields,
                UseOrder = UseOrder,
                OrderFieldName = OrderFieldName, 
                OutputStorage = (OutputStorage)this.OutputStorage.Clone(),
                Tolerance = (Tolerance)this.Tolerance.Clone()
            };
        }
    }
}
