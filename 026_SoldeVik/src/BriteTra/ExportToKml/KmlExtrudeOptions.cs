using System;
using System.ComponentModel;
using KmlExtrudeAltUnits = SoldeVik.Utils.Configurator.Configs.ExtrudeAltUnits;

namespace BriteTra.ExportToKml
{
    /// <summary>
    /// 在 KML 中拉升要素的選項
    /// </summary>
    public sealed class KmlExtrudeOptions : INotifyPropertyChanged, System.IEquatable<KmlExtrudeOptions>
    {
        /// <summary>
        /// Each setter writes its field and raises PropertyChanged only when the value differs, so
        /// assigning the same value again never notifies bound controls.
        /// </summary>
        private bool _extrudeByField;

        private string _fieldName = string.Empty;

        private int _extrudeValue;

        private bool _use3dView;

        private KmlExtrudeAltUnits _extrudeAltUnits;

        private KmlExtrudeAltMode _extrudeAltMode;

        /// <summary>
        /// 是否以屬性表中的某欄位值做為拉升高度
        /// </summary>
        public bool ExtrudeByField
        {
            get { return _extrudeByField; }
            set
            {
                if (_extrudeByField != value)
                {
                    _extrudeByField = value;
                    // The string passed must match the property name exactly, or bindings
                    // listening for that property will not refresh.
                    OnPropertyChanged("ExtrudeByField");
                }
            }
        }

        /// <summary>
        /// 欄位名稱
        /// </summary>
        public string FieldName
        {
            get { return _fieldName; }
            set
            {
                // Names that differ only in letter case count as equal, so such an assignment
                // keeps the old spelling and raises no event. A null value is stored as given, and
                // the getter then returns null instead of the initial empty string.
                if (!string.Equals(_fieldName, value, StringComparison.OrdinalIgnoreCase))
                {
                    _fieldName = value;
                    OnPropertyChanged("FieldName");
                }
            }
        }

        /// <summary>
        /// 要素拉升成固定的數值
        /// </summary>
        public int ExtrudeValue
        {
            get { return _extrudeValue; }
            set
            {
                if (_extrudeValue != value)
                {
                    _extrudeValue = value;
                    OnPropertyChanged("ExtrudeValue");
                }
            }
        }

        /// <summary>
        /// 是否使用 3D 視圖
        /// </summary>
        public bool Use3DView
        {
            get { return _use3dView; }
            set
            {
                if (_use3dView != value)
                {
                    _use3dView = value;
                    OnPropertyChanged("Use3DView");
                }
            }
        }

        /// <summary>
        /// 要素拉升時所使用的距離單位
        /// </summary>
        public KmlExtrudeAltUnits ExtrudeAltUnits
        {
            get { return _extrudeAltUnits; }
            set
            {
                if (_extrudeAltUnits != value)
                {
                    _extrudeAltUnits = value;
                    OnPropertyChanged("ExtrudeAltUnits");
                }
            }
        }

        /// <summary>
        /// 要素拉升時所使用的高度模式
        /// </summary>
        public KmlExtrudeAltMode ExtrudeAltMode
        {
            get { return _extrudeAltMode; }
            set
            {
                if (_extrudeAltMode != value)
                {
                    _extrudeAltMode = value;
                    OnPropertyChanged("ExtrudeAltMode");
                }
            }
        }

        /// <summary>
        /// 屬性有變更時發生
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot cause a null reference.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #region IEquatable<KmlExtrudeOptions> Members

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"></see> to compare with the current <see cref="T:System.Object"></see>.</param>
        /// <returns>
        /// true if the specified <see cref="T:System.Object"></see> is equal to the current <see cref="T:System.Object"></see>; otherwise, false.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            // A null, or an object of any other type, gives false through the typed overload.
            return Equals(obj as KmlExtrudeOptions);
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"></see>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public bool Equals(KmlExtrudeOptions other)
        {
            // Null is never equal and the same instance always is. Otherwise all six fields are
            // compared, with the field name ignoring case, so options whose field names are
            // "Height" and "HEIGHT" are equal.
            if (ReferenceEquals(other, null))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (_extrudeByField != other._extrudeByField)
            {
                return false;
            }

            if (!string.Equals(_fieldName, other._fieldName, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            if (_extrudeValue != other._extrudeValue)
            {
                return false;
            }

            if (_use3dView != other._use3dView)
            {
                return false;
            }

            if (_extrudeAltUnits != other._extrudeAltUnits)
            {
                return false;
            }

            if (_extrudeAltMode != other._extrudeAltMode)
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
