using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using SoldeVik.Utils;
using SoldeVik.Utils.Attributes;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.Common
{
    [NotInternalized]
    public class RecentItem : INotifyPropertyChanged, IEquatable<RecentItem>
    {
        private const string TimeStampFormat = "u";
        [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
        public static class PropertyNames
        {
            /// <summary>Property name for property RecentItem.Time</summary>
            public static readonly string Time = ReflectionUtils.GetPropertyName<RecentItem, DateTime>(t => t.Time);
        }

        /// <summary>Property Changed event</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Private Fields
        private string _name;
        private string _value;
        private bool _isFavorite;
        #endregion

        /// <summary>Initializes a new instance of the <see cref="RecentItem"/> class.</summary>
        public RecentItem()
        {
            Time = DateTime.Now; 
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the time.
        /// </summary>
        [XmlIgnore]
        public DateTime Time { get; private set; }

        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        [XmlElement("TimeStamp")]
        public string TimeStamp 
        { 
            get { return Time.ToString(TimeStampFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo); }
            set { Time = DateTime.ParseExact(value, TimeStampFormat, System.Globalization.DateTimeFormatInfo.InvariantInfo); } 
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        [XmlElement("Value")]
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object" /> to compare with this instance.</param>
        /// <returns>true if the specified <see cref="T:System.Object" /> is equal to this instance; otherwise, false.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as RecentItem);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. </returns>
        public override int GetHashCode()
        {
            var hash = 899;
            hash ^= (Value ?? string.Empty).ToLower().GetHashCode();
            return hash;
        }

        /// <summary>
        /// Equalses the specified other.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.</returns>
        public bool Equals(RecentItem other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Compare(Value, other.Value, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        /// <summary>
        /// Notifies that a property has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
