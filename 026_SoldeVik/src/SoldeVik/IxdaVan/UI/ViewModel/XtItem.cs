/*
 * A serializable item pairing a name with a string value, a creation time, a favorite flag and a
 * data source descriptor. Each setter raises PropertyChanged only when the value really changes.
 * Time is persisted through the TimeStamp string rather than directly. Two items are equal when
 * their Value strings match ignoring case, whatever their names or times. The nested PropertyNames
 * class yields the names of Time and IsFavorite for code that inspects change notifications.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using SoldeVik.Utils;
using SoldeVik.Utils.Attributes;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    [NotInternalized]
    public class XtItem : INotifyPropertyChanged, IEquatable<XtItem>
    {
        /// <summary>
        /// The standard "u" pattern gives a sortable form such as 2000-01-31 13:45:00Z; the getter
        /// and setter must share it so a saved stamp parses back.
        /// </summary>
        const string TimeStampFormat = "u";
        private string _name;
        private string _value;
        private bool _isFavorite;

        #region Construction

        public XtItem()
        {
            // A new item is stamped with local now; deserialization later overwrites this through
            // the TimeStamp setter.
            Time = DateTime.Now;
            DataSourceDescriptor = new XtDataSourceDescriptor();
        }

        #endregion

        #region Public Properties

        [XmlElement("DataSourceDescriptor")]
        public XtDataSourceDescriptor DataSourceDescriptor { get; set; }

        [XmlAttribute("Name")]
        public string Name
        {
            get { return _name; }
            set
            {
                // Skipping equal values keeps repeated assignments from firing change events.
                if (_name == value)
                    return;
                _name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// Hidden from XML because TimeStamp carries the same value as a fixed-format string.
        /// </summary>
        [XmlIgnore]
        public DateTime Time { get; private set; }

        [XmlElement("TimeStamp")]
        public string TimeStamp
        {
            get
            {
                return Time.ToString(TimeStampFormat, DateTimeFormatInfo.InvariantInfo);
            }
            set
            {
                // ParseExact throws on null or on any text not in the "u" pattern, so a malformed
                // stored stamp fails deserialization.
                Time = DateTime.ParseExact(value, TimeStampFormat, DateTimeFormatInfo.InvariantInfo);
            }
        }

        [XmlElement("Value")]
        public string Value
        {
            get { return _value; }
            set
            {
                if (_value == value)
                    return;
                _value = value;
                OnPropertyChanged(nameof(Value));
            }
        }

        [XmlElement("IsFavorite")]
        public bool IsFavorite
        {
            get { return _isFavorite; }
            set
            {
                if(_isFavorite == value)
                    return;
                _isFavorite = value;
                OnPropertyChanged(nameof(IsFavorite));
            }
        }


        #endregion

        #region Object overrides

        public override bool Equals(object obj)
        {
            // Any object that is not an XtItem becomes null here and so compares unequal.
            return Equals(obj as XtItem);
        }

        public override int GetHashCode()
        {
            var hash = 899;
            // A null Value hashes like an empty one, matching Equals, where two null Values also
            // compare equal.
            var value = Value ?? string.Empty;
            // Lower-casing keeps the hash in step with the case-insensitive Equals, so "Abc" and
            // "abc" hash alike.
            return hash ^ value.ToLower().GetHashCode();
        }

        #endregion

        #region IEquatable<XtItem> members

        public bool Equals(XtItem other)
        {
            if ((object)other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return string.Compare(Value, other.Value, StringComparison.CurrentCultureIgnoreCase) == 0;
        }

        #endregion

        public static class PropertyNames
        {
            public static readonly string Time;
            public static readonly string IsFavorite;

            static PropertyNames()
            {
                var x = Expression.Parameter(typeof(XtItem), "x");
                // The lambda x => x.Time is built by hand from the property's getter method and
                // handed over to get the property's name.
                Expression<Func<XtItem, DateTime>> propertyExpression = Expression.Lambda<Func<XtItem, DateTime>>(Expression.Property(x, typeof(XtItem).GetMethod("get_Time")), x);
                Time = ReflectionUtils.GetPropertyName(propertyExpression);

                x = Expression.Parameter(typeof(XtItem), "x");
                Expression<Func<XtItem, bool>> propertyExpressionb = Expression.Lambda<Func<XtItem, bool>>(Expression.Property(x, typeof(XtItem).GetMethod("get_IsFavorite")), x);
                IsFavorite = ReflectionUtils.GetPropertyName(propertyExpressionb);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            // Copying the handler to a local first means a handler removed after the null check
            // cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }


        #endregion
    }
}
