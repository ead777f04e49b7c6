/*
 * Models a document property that remembers its first assigned value so later edits can be
 * detected, raises change notifications, and renders its value as text. The text comes from a
 * matching domain entry, then a formatter event, then Convert.ToString. A tree node subclass ties
 * such a property to a feature layer's definition queries. FillDomainValues rebuilds the choice
 * list from an empty-query entry plus each expression stored on the layer. A command opens the
 * query builder dialog, stores the chosen expression on the layer, then appends and selects it in
 * the node's Value.
 */
using BriteTra.DefinitionQuery;
using BriteTra.Resources;
using BriteTra.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ESRI.ArcGIS.Carto;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Windows.Interop;
using System.Windows;
using System.Xml.Serialization;
using System.Diagnostics;

namespace BriteTra.MxdInfo
{

    [Serializable]
    [DebuggerDisplay("Name = {PropertyName}, Type = {PropertyType,nq}")]
    public class DocumentProperty : INotifyPropertyChanged
    {
        /// <summary>
        /// Baseline for dirty checks, taken from the first assignment before validation runs;
        /// ClearDirty moves it to the current value.
        /// </summary>
        private object _initValue;
        private object _propertyValue;
        /// <summary>
        /// Cached display text, written only by assignments after the first one; while empty the
        /// getter recomputes the text each time.
        /// </summary>
        private string _propertyValueText;
        /// <summary>
        /// Set after the first assignment passes validation; if validation rejects that first value
        /// the setter returns early, so the next assignment is again treated as the first.
        /// </summary>
        private bool _isValueInitialaized;

        /// <summary>
        /// NonSerialized on the backing fields keeps subscribed handlers out of binary
        /// serialization of the property.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;
        [field: NonSerialized]
        public event LabelProvider ToStringHandler;
        public event ObjectPredicate ValueValidationHandler;

        /// <summary>
        /// A new property gets a random ID, String type and read-only status; the handler is
        /// subscribed before any value exists.
        /// </summary>
        public DocumentProperty(PropertyChangedEventHandler propertyChanged = null)
        {
            IsEditable = false;
            Guid guid = Guid.NewGuid();
            // The "X" format writes the GUID as braced hexadecimal groups.
            PropertyID = guid.ToString("X");
            PropertyType = MxdInfoPropertyType.String;

            if (propertyChanged != null)
            {
                this.PropertyChanged += propertyChanged;
            }
        }

        /// <summary>
        /// The copy gets a fresh ID and shares the source's DomainValues collection by reference.
        /// PropertyValue is copied while the copy is uninitialized, so it becomes the baseline, no
        /// PropertyChanged is raised, and no validation runs because the handlers are attached
        /// afterwards.
        /// </summary>
        public DocumentProperty(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
        {
            this.PropertyName = docProp.PropertyName;
            this.PropertyID = Guid.NewGuid().ToString("X");
            
            this.PropertyType = docProp.PropertyType;

            if (propertyChanged != null)
            {
                this.PropertyChanged += propertyChanged;
            }
            this.PropertyValue = docProp.PropertyValue;
            this.IsEditable = docProp.IsEditable;
            this.DomainValues = docProp.DomainValues;

            if (docProp.ToStringHandler != null)
            {
                // Adding the source delegate combines its whole invocation list into this
                // instance's event.
                this.ToStringHandler += docProp.ToStringHandler;
            }

            if (docProp.ValueValidationHandler != null)
            {
                this.ValueValidationHandler += docProp.ValueValidationHandler;
            }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first avoids a race with a handler unsubscribing
            // between the null check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [XmlAttribute("PropertyID")]
        public string PropertyID { get; set; }
        [XmlAttribute("PropertyName")]
        public string PropertyName { get; set; }
        [XmlAttribute("PropertyValueText")]
        public string PropertyValueText
        {
            get
            {
                if (!string.IsNullOrEmpty(_propertyValueText))
                {
                    return _propertyValueText;
                }

                return GetPropertyValueText();
            }
            private set
            {
                if (_propertyValueText != value)
                {
                    _propertyValueText = value;
                    OnPropertyChanged("PropertyValueText");
                }
            }
        }

        private string GetPropertyValueText()
        {
            if (null != DomainValues)
            {
                foreach (KeyValuePair<string, object> docPropValue in DomainValues)
                {
                    if (docPropValue.Value.Equals(PropertyValue))
                    {
                        return docPropValue.Key;
                    }
                }
            }

            if (null != ToStringHandler)
            {
                return ToStringHandler(PropertyValue);
            }

            return Convert.ToString(PropertyValue);
        }

        [XmlIgnore]
        public object PropertyValue
        {
            get
            {
                return _propertyValue;
            }
            set
            {
                // The first assignment only records the baseline and value: no notification is
                // raised and the text is not cached.
                if (!_isValueInitialaized)
                {
                    _initValue = value;

                    if ((null != ValueValidationHandler) && (!ValueValidationHandler(value)))
                    {
                        return;
                    }

                    _propertyValue = value;
                }
                else
                {
                    // Assigning an equal value, or null over null, changes nothing and raises no
                    // event.
                    if ((null != _propertyValue) && (_propertyValue.Equals(value)))
                    {
                        return;
                    }
                    else if (null == _propertyValue && null == value)
                    {
                        return;
                    }

                    if ((null != ValueValidationHandler) && (!ValueValidationHandler(value)))
                    {
                        return;
                    }

                    _propertyValue = value;
                    // Text is refreshed before PropertyValue is raised, so bound views reading
                    // both see consistent values.
                    PropertyValueText = GetPropertyValueText();
                    OnPropertyChanged("PropertyValue");
                }

                if (!_isValueInitialaized)
                {
                    _isValueInitialaized = true;
                }
            }
        }

        [XmlIgnore]
        public bool IsFirstValueChanged
        {
            get
            {
                // False before any accepted assignment or when both values are null, true when
                // exactly one is null, otherwise true unless they are Equal. Example: baseline "a"
                // and current "b" gives true.
                if (_isValueInitialaized)
                {
                    if ((null != _initValue) || (null != _propertyValue))
                    {
                        if ((null == _initValue) || (null == _propertyValue))
                        {
                            return true;
                        }

                        return !_initValue.Equals(_propertyValue);
                    }
                }

                return false;
            }
        }

        [XmlIgnore]
        public bool IsEditable { get; set; }
        [XmlIgnore]
        public MxdInfoPropertyType PropertyType { get; set; }
        [XmlIgnore]
        public ObservableCollection<KeyValuePair<string, object>> DomainValues { get; set; }

        /// <summary>
        /// Accepts the current value as the new baseline and raises PropertyValue so views bound to
        /// dirty state refresh; does nothing when nothing changed.
        /// </summary>
        public void ClearDirty()
        {
            if (IsFirstValueChanged)
            {
                _initValue = _propertyValue;
                OnPropertyChanged("PropertyValue");
            }
        }
    }


    /// <summary>
    /// Node whose Value lists the definition query expressions of Layer and lets the user add a new
    /// one.
    /// </summary>
    [Serializable]
    public class DefinitionQueryNode : DocumentInfoNode
    {
        private DefinitionQueryManager _definitionQueryManager;
        private ICommand _definitionQueryCommand;

        public DefinitionQueryNode()
            : base()
        {
            // Every constructor builds its own manager from the shared application object.
            _definitionQueryManager = new DefinitionQueryManager(Localization2.ArcGisUtils.Application);
        }

        public DefinitionQueryNode(PropertyChangedEventHandler propertyChanged = null)
            : base(propertyChanged)
        {
            _definitionQueryManager = new DefinitionQueryManager(Localization2.ArcGisUtils.Application);
        }

        public DefinitionQueryNode(DocumentProperty docProp, PropertyChangedEventHandler propertyChanged = null)
            : base(docProp, propertyChanged)
        {
            _definitionQueryManager = new DefinitionQueryManager(Localization2.ArcGisUtils.Application);
        }

        [XmlIgnore]
        public ICommand DefinitionQueryCommand
        {
            get
            {
                if (null == _definitionQueryCommand)
                {
                    // Created on first access and reused after that, so bindings always see the
                    // same command instance.
                    _definitionQueryCommand = new RelayCommand(AddtDefinitionQuery, CanEditDefinitionQuery);
                }

                return _definitionQueryCommand;
            }
        }

        [XmlIgnore]
        public IFeatureLayer Layer { get; set; }

        private bool CanEditDefinitionQuery(object param)
        {
            bool bRet = false;

            try
            {
                // Any exception from the layer check is swallowed and leaves the command disabled.
                bRet = ((null != Layer) && (Localization2.LayerChecker.IsLayerValid(Layer, true)));
            }
            catch (Exception)
            {
            }

            return bRet;
        }

        private void AddtDefinitionQuery(object param)
        {
            // The parameter must be the owning Window, whose handle parents the dialog; any other
            // argument makes the command do nothing.
            Window window = param as Window;
            if (null == window)
            {
                return;
            }
            string defQueryString = string.Empty;

            if (_definitionQueryManager.ShowQueryBulderDialog(Layer, new WindowInteropHelper(window).Handle, ref defQueryString))
            {
                // An expression the manager treats as empty is stored as null.
                if (DefinitionQueryManager.IsNullOrEmpty(ref defQueryString))
                {
                    defQueryString = null;
                }

                _definitionQueryManager.AddExpression(Layer, null, defQueryString);
                // Value.DomainValues must already exist, since FillDomainValues creates it. The
                // entry is appended before the value is assigned so the setter's text lookup can
                // find it as a label.
                Value.DomainValues.Add(new KeyValuePair<string, object>(defQueryString, defQueryString));
                this.Value.PropertyValue = defQueryString;
            }
        }

        public void FillDomainValues()
        {
            DefinitionQueryExtension defExt = null;
            int count = 0;
            int index = 0;
            string expression = string.Empty;

            // The collection is cleared in place rather than replaced when it exists, so views
            // bound to it keep their reference.
            if (null == this.Value.DomainValues)
            {
                this.Value.DomainValues = new ObservableCollection<KeyValuePair<string, object>>();
            }
            else
            {
                this.Value.DomainValues.Clear();
            }

            // The first choice is always the localized empty-query label mapped to an empty
            // string.
            this.Value.DomainValues.Add(new KeyValuePair<string, object>(Resource.DefinitionQueryManagerEmptyQuery, string.Empty));

            if (null != Layer)
            {
                defExt = _definitionQueryManager.GetDefinitionQueryExtension(Layer);
                // Without a layer or extension the count stays zero, so the loop never touches the
                // null extension.
                count = (null == defExt) ? 0 : defExt.Count;
            }

            while (index < count)
            {
                expression = defExt.get_Expression(index);
                // Each stored expression serves as both the label and the value.
                this.Value.DomainValues.Add(new KeyValuePair<string, object>(expression, expression));
                index++;
            }
        }
    }
}
