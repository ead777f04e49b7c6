using System;
using System.ComponentModel;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Core.Enums;

namespace BriteTra.Executors.Kml.ExportToKml
{
    /// <summary>
    /// Altitude options for a KML layer.
    /// </summary>
    public sealed class KmlAltitudeOptions: INotifyPropertyChanged, IEquatable<KmlAltitudeOptions>
    {
        #region Variables (6) 

        private double _altitudeValue;
        /// <summary>
        /// Starts empty rather than null, so AltitudeField returns a non-null string until a caller
        /// assigns null.
        /// </summary>
        private string _altitudeField = string.Empty;
        private bool _extrude;
        private ExtrudeAltMode _extrudeMode;
        private ExtrudeAltUnits _extrudeUnits;
        private KmlAltitudeType _altitudeType;
        #endregion Variables 

        #region Properties (6) 

        /// <summary>
        /// Gets or sets the type of the altitude.
        /// </summary>
        /// <value>
        /// The type of the altitude.
        /// </value>
        public KmlAltitudeType AltitudeType
        {
            get { return _altitudeType; }
            set { _altitudeType = value; }
        }
        public string AltitudeField
        {
            get { return _altitudeField; }
            set
            {
                // The name is compared ignoring case, so changing only its case keeps the stored
                // text and raises no event.
                if (!string.Equals(_altitudeField, value, StringComparison.OrdinalIgnoreCase))
                {
                    _altitudeField = value;
                    OnPropertyChanged("FieldName");
                }
            }
        }

        public double AltitudeValue
        {
            get { return _altitudeValue; }
            set
            {
                // Doubles are compared exactly, so a value that differs by any amount is stored
                // and announced.
                if (_altitudeValue != value)
                {
                    _altitudeValue = value;
                    OnPropertyChanged("ExtrudeValue");
                }
            }
        }

            /// <summary>
            ///  Gets or sets whether to extrude [to the ground].
            /// </summary>
            public bool Extrude
        {
            get { return _extrude; }
            set
            {
                if (_extrude != value)
                {
                    _extrude = value;
                    OnPropertyChanged("Extrude");
                }
            }
        }

        /// <summary>
        /// Gets or sets the extrude units.
        /// </summary>
        /// <value>
        /// The extrude units.
        /// </value>
        public ExtrudeAltUnits AltitudeUnits
        {
            get { return _extrudeUnits; }
            set
            {
                if (_extrudeUnits != value)
                {
                    _extrudeUnits = value;
                    OnPropertyChanged("ExtrudeAltUnits");
                }
            }
        }

        /// <summary>
        /// Gets or sets the extrude mode.
        /// </summary>
        /// <value>
        /// The extrude mode.
        /// </value>
        public ExtrudeAltMode AltitudeMode
        {
            get { return _extrudeMode; }
            set
            {
                if (_extrudeMode != value)
                {
                    _extrudeMode = value;
                    OnPropertyChanged("ExtrudeAltMode");
                }
            }
        }
        #endregion Properties 

        #region Event Handling (3) 

        /// <summary>
        /// Occurs when [property changed].
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handle notifying subscribers that property has changed
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // The handler is copied first so a subscriber leaving between the check and the call
            // cannot cause a null reference; with no subscribers nothing is raised.
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion Event Handling 

        #region Object Members

        /// <summary>
        /// Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null or an object of another type becomes null here, and the typed Equals returns
            // false for it.
            return Equals(obj as KmlAltitudeOptions);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // The field name is hashed ignoring case so that names Equals treats as equal also
            // hash alike; a null name hashes as an empty one.
            return AltitudeType.GetHashCode() ^ StringComparer.OrdinalIgnoreCase.GetHashCode(AltitudeField ?? string.Empty) ^ AltitudeValue.GetHashCode() ^ Extrude.GetHashCode() ^ AltitudeUnits.GetHashCode() ^ AltitudeMode.GetHashCode();
        }

        #endregion Object Members

        #region IEquatable Members

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(KmlAltitudeOptions other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // These checks cover the same six values as GetHashCode; a new setting must be added
            // to both or equal objects may hash differently.
            if (AltitudeType != other.AltitudeType) return false;
            // Field names are matched ignoring case, as in the AltitudeField setter.
            if (!string.Equals(_altitudeField, other._altitudeField, StringComparison.OrdinalIgnoreCase)) return false;
            if (_altitudeValue != other._altitudeValue) return false;
            if (_extrude != other._extrude) return false;
            if (_extrudeUnits != other._extrudeUnits) return false;
            if (_extrudeMode != other._extrudeMode) return false;
            return true;
        }
        #endregion
    }
}
