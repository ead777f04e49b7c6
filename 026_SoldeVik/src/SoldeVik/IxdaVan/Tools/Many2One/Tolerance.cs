/*
 * Holds a distance tolerance as a non-negative value plus ESRI units, with change notification for
 * binding. Convert turns it into a number for a given spatial reference.
 */
using System;
using System.ComponentModel;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.Tools.Many2One {
    public sealed class Tolerance : INotifyPropertyChanged, ICloneable, IEquatable<Tolerance>{
        internal static readonly string ValuePropertyName;
        internal static readonly string UnitsPropertyName;

        static Tolerance() {
            var o = new Tolerance();
            ValuePropertyName = ReflectionUtils.GetName(() => o.Value);
            UnitsPropertyName = ReflectionUtils.GetName(() => o.Units);
        }

        /// <summary>
        /// A new tolerance starts at zero with unknown units, which HasValue reports as false.
        /// </summary>
        public Tolerance() {
            Value = 0;
            Units = esriUnits.esriUnknownUnits;
        }

        private double toleranceValue;
        private esriUnits toleranceUnits;

        public double Value {
            get { return toleranceValue; }
            set {
                // Negative input is clamped, so -2.5 becomes 0. The next check then skips updates
                // whose difference is within double.Epsilon.
                if (value < 0) value = 0; // prevent negatives
                if (!(Math.Abs(toleranceValue - value) > double.Epsilon)) return;
                toleranceValue = value;
                OnPropertyChanged(ValuePropertyName);
            }
        }

        public esriUnits Units {
            get { return toleranceUnits; }
            set {
                // The esriUnitsLast sentinel is stored as unknown units instead.
                if (value == esriUnits.esriUnitsLast) value = esriUnits.esriUnknownUnits;
                if (toleranceUnits == value) return;
                toleranceUnits = value;
                OnPropertyChanged(UnitsPropertyName);
            }
        }

        public bool HasValue {
            get {
                // True only for a positive value whose units run from unknown up to, but not
                // including, esriUnitsLast.
                return Value > 0 && Units >= esriUnits.esriUnknownUnits && Units < esriUnits.esriUnitsLast;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName) {
            var handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public object Clone() {
            return new Tolerance {
                Value = Value,
                Units = Units
            };
        }

        /// <summary>
        /// Values count as equal within double.Epsilon. The other tolerance is dereferenced, so it
        /// must not be null.
        /// </summary>
        public bool Equals(Tolerance other) {
            return Math.Abs(Value - other.Value) < double.Epsilon 
                && Units == other.Units;
        }

        /// <summary>
        /// With unknown units the raw value is returned unchanged; otherwise UnitConverter converts
        /// it using the spatial reference.
        /// </summary>
        public double Convert(ISpatialReference spatialReference) {
            return Units == esriUnits.esriUnknownUnits
                ? Value
                : UnitConverter.ConvertUnits(Value, Units, spatialReference);
        }
    }
}
