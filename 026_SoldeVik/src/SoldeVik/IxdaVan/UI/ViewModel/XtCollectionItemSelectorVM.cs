/*
 * A view model that binds one collection parameter of a tool to a selection control. Its display
 * properties read straight from the parameter. A chosen value is written back only when it is one
 * of the parameter's values and differs from the current text; the tool then updates its
 * parameters and the value is revalidated. Parameter changes arrive through the parameter's own
 * PropertyChanged event and through the base class hook, and both are relayed as this view model's
 * notifications. Dispose removes the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtCollectionItemSelectorVM : XtBaseControlVM
    {
        private readonly string ValuesParameterPropertyName;
        private readonly XtCollectionParameter _parameter;
        private bool _showItemsToolTip;

        public XtCollectionItemSelectorVM(IXtTool tool, XtBaseToolVM toolVM, XtCollectionParameter param)
            : base(tool, toolVM)
        {
            // save Values parameter property name
            var pe = System.Linq.Expressions.Expression.Parameter(typeof(XtCollectionParameter), "parameter");
            // Builds the expression parameter => parameter.GpParameter.Values by reflection and
            // hands it to ReflectionUtils.GetPropertyName; the result is compared with change
            // notifications in OnParameterPropertyChanged.
            ValuesParameterPropertyName = (ReflectionUtils.GetPropertyName<XtCollectionParameter, IDictionary<string, string>>
                                           (System.Linq.Expressions.Expression.Lambda<Func<XtCollectionParameter, IDictionary<string, string>>>
                                            (System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Property(pe, typeof(XtBaseParameter<SoldeVikGPCollectionParameter>).GetMethod("get_GpParameter")), typeof(SoldeVikGPCollectionParameter).GetMethod("get_Values", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)), pe)));

            // default property values
            _showItemsToolTip = true;

            if (param == null)
                throw new ArgumentNullException("param");

            _parameter = param;
            // The parameter holds a reference to this view model until Dispose removes this
            // handler.
            _parameter.PropertyChanged += ParameterPropertyChanged;
        }

        /// <summary>
        /// Relays only Enabled; value and collection changes are handled in
        /// OnParameterPropertyChanged.
        /// </summary>
        void ParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ParameterPropertyNames.Parameter.Enabled)
                OnPropertyChanged("Enabled");
        }


        public string GroupName
        {
            get { return _parameter.Name; }
        }

        public string DisplayName
        {
            get { return _parameter.DisplayName; }
        }

        public string Label
        {
            get { return _parameter.Description; }
        }

        public string Tooltip
        {
            get { return _parameter.Tooltip; }
        }

        public string Watermark
        {
            get { return _parameter.Description; }
        }

        public bool Enabled
        {
            get { return _parameter.Enabled; }
            set { _parameter.Enabled = value; }
        }

        public bool Complete
        {
            get
            {
                // Checked in order: any validation error makes it incomplete; otherwise an
                // optional parameter is complete even when empty, and a required one needs a
                // non-empty value.
                return
                    !string.IsNullOrWhiteSpace(Error) ? false :
                    (_parameter.ParamType == XtParameterType.Optional) ? true :
                    !_parameter.IsEmpty;
            }
        }

        public string Value
        {
            get { return _parameter.ValueAsText; }
            set
            {
                // Text not found in the parameter's values is ignored with no notification, so the
                // control keeps showing the old value.
                if (!_parameter.Values.Contains(value))
                    return;
                if (object.Equals(_parameter.ValueAsText, value))
                    return;

                OnPropertyChanging("Value");
                _parameter.ValueAsText = value;
                // The tool updates the whole parameter list before "Value" is raised, so listeners
                // see the updated state.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("Value");
                ValidateValue();
            }
        }

        public IEnumerable<CollectionUIItem> ValuesUIItems
        {
            get
            {
                var param = _parameter;
                if (param == null)
                    return null;

                var codedValues = param.CodedValues;
                // Projected lazily, so each enumeration creates new CollectionUIItem objects from
                // the current coded values.
                return codedValues.Select(x => new CollectionUIItem(x.Key, x.Value));
            }
        }

        public bool ShowItemsToolTip
        {
            get { return _showItemsToolTip; }
            set
            {
                if (value == _showItemsToolTip)
                    return;

                OnPropertyChanging("ShowItemsToolTip");
                _showItemsToolTip = value;
                OnPropertyChanged("ShowItemsToolTip");
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // The base hook fires for every parameter of the tool; only a reference match with
            // this parameter is handled.
            if (((object)parameter) != _parameter)
                return;

            if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
                OnPropertyChanged("Enabled");
            else if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                OnPropertyChanged("Value");
            else if (paramPropertyName == ValuesParameterPropertyName)
                OnPropertyChanged("AddEnabled");

            // Runs on every notification for this parameter, including property names not matched
            // above.
            ValidateValue();
        }

        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;
            if (!disposing)
                return;

            // Removes the subscription made in the constructor.
            if (_parameter != null)
                _parameter.PropertyChanged -= ParameterPropertyChanged;

            base.Dispose(disposing);
        }

        private void ValidateValue()
        {
            // A disabled parameter is not validated; null is passed to SetMessages instead of a
            // result.
            var res = Enabled ? _tool.ValidateParameter(_parameter, _toolVM.Parameters, requiresImmediateValidation: false) : null;
            SetMessages("Value", res, fireNotification: true);
        }


    }

}
