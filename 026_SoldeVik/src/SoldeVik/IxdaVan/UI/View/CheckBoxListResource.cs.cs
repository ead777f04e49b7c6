/*
 * Pairs any row object with a checked flag for binding, such as in a checkbox list. Each property
 * raises PropertyChanged with its own name only when its value actually changes, so bindings
 * refresh just the property that moved.
 */
using System;
using System.Xml.Serialization;
using BindingMode = System.Windows.Data.BindingMode;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;
using PropertyChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Checked enabled boolean wrapper container
    /// </summary>
    internal sealed class CheckedRowVM : INotifyPropertyChanged
    {
        bool _isRowChecked;
        object _rowDataContext;

        /// <summary>
        /// Event trigger when field is changed to update UI
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public bool IsRowChecked
        {
            get { return _isRowChecked;}
            set
            {
                if (_isRowChecked != value)
                {
                    _isRowChecked = value;
                    // With no subscribers the event is null and nothing is raised.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRowChecked"));
                }
            }
        }

        public object RowDataContext
        {
            get { return _rowDataContext; }
            set
            {
                // The result is null when no context is stored yet, so any assignment then, even
                // null over null, counts as a change. Otherwise the stored object's Equals
                // decides, and an equal object leaves the old instance in place.
                var isSame = _rowDataContext?.Equals(value);
                if (isSame==null || !(bool) isSame)
                {
                    _rowDataContext = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("RowDataContext"));
                }
            }
        }
    }
}
