/*
 * Exposes one enum-valued tool parameter to the UI as bindable properties, passing names, texts
 * and enabled state straight through to the parameter. Setting Value checks the enum, writes the
 * parameter, has the tool update all parameters of the tool view model, raises change
 * notifications and then revalidates. Changes reported on this parameter are turned back into
 * notifications for Enabled, Value or the item list, and any reported change of it triggers
 * revalidation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Validation;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class XtEnumValueControlVM<TEnum> : XtBaseControlVM where TEnum : struct
    {
        private readonly String ValuesParameterPropertyName;
        private readonly XtEnumValueParameter<TEnum> _parameter;
        
        public XtEnumValueControlVM(IXtTool tool, XtBaseToolVM toolVM, XtEnumValueParameter<TEnum> enumValueParam)
            : base(tool, toolVM)
        {
            // The Values property name is taken from an expression, so that
            // OnParameterPropertyChanged can recognise changes to the allowed values by name.
            Expression<Func<XtEnumValueParameter<TEnum>, TEnum[]>> p1 = p => p.Values;
            ValuesParameterPropertyName = ReflectionUtils.GetPropertyName(p1);
            _showItemsToolTip = true;

            if (enumValueParam == null)
                throw new ArgumentNullException(paramName:"enumValueParam");

            _parameter = enumValueParam;
        }

        public String GroupName
        {
            get { return _parameter.Name; }
        }

        public String Label
        {
            get { return _parameter.DisplayName; }
        }

        public String Tooltip
        {
            get { return _parameter.Description; }
        }

        public String Watermark
        {
            get { return _parameter.Tooltip; }
        }

        public Boolean Enabled
        {
            get { return _parameter.Enabled; }
            set { _parameter.Enabled = value; }
        }

        /// <summary>
        /// An error message makes the control incomplete; otherwise input parameters need a
        /// non-empty value, while output parameters count as complete.
        /// </summary>
        public Boolean Complete
        {
            get {
                if (!String.IsNullOrWhiteSpace(Error))
                    return false;
                if (_parameter.ParamType != XtParameterType.Output)
                    return !_parameter.IsEmpty;
                return true;
            }
        }

        public TEnum Value
        {
            get
            {
                return _parameter.Value;
            }
            set
            {
                // Values not named by TEnum are rejected; the numeric form goes into the
                // exception.
                if (!Enum.IsDefined(typeof(TEnum), value))
                    throw new InvalidEnumArgumentException(argumentName:"value", invalidValue:Convert.ToInt32(value), enumClass:typeof(TEnum));

                // An equal value returns early, so no notification, tool update or validation
                // happens.
                if (Object.Equals(Value, value))
                    return;
                
                OnPropertyChanging(propertyName:nameof(Value));
                _parameter.Value = value;
                // The tool updates the parameter set before Value changed is raised, so listeners
                // react to the updated parameters.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(propertyName:nameof(Value));
                ValidateValue();
            }
        }

        public IEnumerable<EnumUIItem<TEnum>> ValuesUIItems
        {
            get
            {
                // The predicate passed to Wrap accepts a value when the allowed list is null or
                // contains it; with Values {A, C}, only A and C pass.
                IEnumerable<TEnum> _enumValues = (_parameter != null) ? _parameter.Values : Enum.GetValues(typeof(TEnum)).OfType<TEnum>();
                return EnumUIItem<TEnum>.Wrap(_ => (_enumValues == null) || _enumValues.Contains(_));
            }
        }

        private Boolean _showItemsToolTip;

        public Boolean ShowItemsToolTip
        {
            get { return _showItemsToolTip; }
            set 
            {
                if (value == _showItemsToolTip)
                    return;
                OnPropertyChanging(nameof(ShowItemsToolTip));
                _showItemsToolTip = value;
                OnPropertyChanged(nameof(ShowItemsToolTip));
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, String paramPropertyName)
        {
             // Notifications for other parameters of the same tool are ignored here.
             if (parameter != _parameter)
                return;

             if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
                OnPropertyChanged(propertyName: nameof(Enabled));
             else if (paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText)
                OnPropertyChanged(propertyName:nameof(Value));
             else if (paramPropertyName == ValuesParameterPropertyName)
                OnPropertyChanged(nameof(ValuesUIItems));

             ValidateValue();
        }

        private void ValidateValue()
        {
            // A disabled parameter is not validated; SetMessages gets a null result for Value.
            IXtValidationResult validationResult = Enabled ? _tool.ValidateParameter(_parameter, _toolVM.Parameters, null, false, false) : null;
            SetMessages(propertyName: nameof(Value), validationResult: validationResult);
        }
    }
}
