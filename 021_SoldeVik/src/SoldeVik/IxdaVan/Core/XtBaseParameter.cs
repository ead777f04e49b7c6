/*
 * Base for all typed parameters: it creates and owns a GP parameter object of type TGpParameter
 * and resolves localized label, description and tooltip text when constructed. It exposes the
 * value as text, maps between the Xt enums and the ESRI enums, and records which other parameters
 * this one depends on. Every setter that changes visible state raises PropertyChanged so bound
 * views refresh. Derived classes add typed Value properties on top of GpParameter and override
 * ValueAsText or DisplayValue where the text needs special handling.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ESRI.ArcGIS.Geoprocessing;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.Core
{
    public abstract class XtBaseParameter<TGpParameter> : INotifyPropertyChanged, IXtParameter
        where TGpParameter : SoldeVikGPParameterBase, new()
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected bool _enabled = true;
        /// <summary>
        /// Every AddDependency call adds to _hostParams, but only calls without onlyAsHost also add
        /// to _dependencies and register with the GP parameter.
        /// </summary>
        protected IList<IXtParameter> _hostParams = new List<IXtParameter>();
        protected IList<IXtParameter> _dependencies = new List<IXtParameter>();
        private TGpParameter _gpParameter;
        private bool _shouldBeInitialized = true;
        private string _description;
        private string _tooltip;
        private string _label;


        /// <summary>
        /// Each text tries the tool-specific key before the generic one: for tool "Buffer" and
        /// parameter "Distance" the label comes from "Buffer.Distance.Label", else
        /// "Distance.Label". The first non-blank entry wins, and the result is null if neither key
        /// exists.
        /// </summary>
        protected XtBaseParameter(string toolName, string paramName, XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
        {
            // evaluate lanuage in the mercy of current culture
            _label = new[] { string.Format("{0}.{1}.Label", toolName, paramName), string.Format("{0}.Label", paramName) }
                .Select(s => Properties.Resources.ResourceManager.GetString(s, ConfigurationManager.CurrentUiCulture))
                .FirstOrDefault(s => !string.IsNullOrWhiteSpace(s));
            // Description and tooltip use the same two-key fallback and culture as the label.
            _description = new[] { string.Format("{0}.{1}.Description", toolName, paramName), string.Format("{0}.Description", paramName) }
                .Select(s => Properties.Resources.ResourceManager.GetString(s, ConfigurationManager.CurrentUiCulture))
                .FirstOrDefault(s => !string.IsNullOrWhiteSpace(s));
            _tooltip = new[] { string.Format("{0}.{1}.Tooltip", toolName, paramName), string.Format("{0}.Tooltip", paramName) }
                .Select(s => Properties.Resources.ResourceManager.GetString(s, ConfigurationManager.CurrentUiCulture))
                .FirstOrDefault(s => !string.IsNullOrWhiteSpace(s));

            // DisplayName is taken from the resolved label, so it is null when no label resource
            // exists.
            _gpParameter = new TGpParameter
            {
                Name = paramName,
                DisplayName = _label,
                ParameterType = ExtractGP(paramType),
                Direction = ExtractGP(paramDirection)
            };
        }

        public string DataSourceFullPath
        {
            get
            {
                try
                {
                    // Any exception while resolving the path becomes null, so callers must treat
                    // null as "no data source".
                    return XtGpUtilities.GetDataSourceFullPath(GpParameter.GpValue);
                }
                catch
                {
                    return null;
                }
            }
        }

        public string Name
        {
            get { return _gpParameter.Name; }
        }

        public string DisplayName
        {
            get { return _gpParameter.DisplayName; }
        }

        public XtParameterDirection Direction
        {
            // Any direction other than Output reads back as Input.
            get { return ExtractUI(GpParameter.Direction); }
            protected set { GpParameter.Direction = ExtractGP(value); }
        }

        public XtParameterType ParamType
        {
            get { return ExtractUI(GpParameter.ParameterType); }
            protected set { GpParameter.ParameterType = ExtractGP(value); }
        }

        public bool Enabled
        {
            get
            {
                // Enabled state is kept on the GP parameter itself, not in a field of this class.
                return _gpParameter.Enabled;
            }
            set
            {
                _gpParameter.Enabled = value;
                OnPropertyChanged(ParameterPropertyNames.Parameter.Enabled);

            }
        }
        public string Description
        {
            get { return _description; }
            protected set { _description = value; }
        }

        public string Tooltip
        {
            get { return _tooltip; }
            protected set { _tooltip = value; }
        }

        public string Label
        {
            get { return _label; }
            set
            {
                _label = value;
                // Only _label changes here; GpParameter.DisplayName keeps the value set in the
                // constructor, so DisplayName and Label can differ after this setter runs.
                OnPropertyChanged(() => Label);
            }
        }

        public TGpParameter GpParameter
        {
            get { return _gpParameter; }
        }

        SoldeVikGPParameterBase IXtParameter.GpParameter
        {
            get { return GpParameter; }
        }

        public virtual string ValueAsText
        {
            get
            {
                var val = GpParameter.GpValue;
                if (val != null)
                    return val.GetAsText();
                return string.Empty;
            }
            set
            {
                // GpValue is passed by ref to EmptyGpValue and SetAsText so the GP parameter can
                // replace the instance; the result is written back below.
                var gpval = GpParameter.GpValue;
                // Without a value object the text is ignored and no notification is raised.
                if (gpval == null)
                    return;

                // A null string empties the value; any other string is parsed by the GP
                // parameter's SetAsText.
                if (value == null)
                {
                    GpParameter.EmptyGpValue(ref gpval);
                }
                else
                {
                    GpParameter.SetAsText(ref gpval, value);
                }
                GpParameter.GpValue = gpval;
                // Altered is set on every assignment that reaches this point, even if the text
                // matches the old value.
                GpParameter.Altered = true;

                OnPropertyChanged(ParameterPropertyNames.Parameter.ValueAsText);
                OnPropertyChanged(ParameterPropertyNames.Parameter.DisplayValue);
            }
        }

        public virtual string DisplayValue
        {
            // Derived classes override this to show formatted or localized text instead of the raw
            // value text.
            get { return ValueAsText; }
        }

        public bool IsEmpty
        {
            get { return GpParameter.HasEmptyValue; }
        }

        /// <summary>
        /// Determines whether this parameter should be re-initalized when a dependant parameter changes its value
        /// </summary>
        public bool ShouldBeInitialized
        {
            get { return _shouldBeInitialized; }
            set { _shouldBeInitialized = value; }
        }

        /// <summary>
        /// Duplicate calls are not checked, so the same parameter added twice is listed twice.
        /// </summary>
        public void AddDependency(IXtParameter anotherParameter, bool onlyAsHost = false)
        {
            _hostParams.Add(anotherParameter);
            if (onlyAsHost)
                return;

            _dependencies.Add(anotherParameter);
            GpParameter.AddDependency(anotherParameter.GpParameter);
        }

        /// <summary>
        /// Clears both local lists and the GP parameter's dependencies, so later AddDependency
        /// calls start from nothing.
        /// </summary>
        public void ResetDependencies()
        {
            _hostParams.Clear();
            _dependencies.Clear();
            GpParameter.ResetDependencies();
        }

        public IEnumerable<IXtParameter> HostParameters
        {
            get { return _hostParams; }
        }

        public IEnumerable<IXtParameter> Dependencies
        {
            get { return _dependencies; }
        }

        /// <summary>
        /// Lets outside code raise a notification for a property whose value changed through the GP
        /// parameter rather than through a setter here.
        /// </summary>
        public void ForcePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        public virtual void Reset()
        { }

        public IXtParameter Clone()
        {
            // GetUninitializedObject runs no constructor or field initializer, so only the
            // description, the tooltip and a clone of the GP parameter are copied. _label, both
            // dependency lists and any event handlers stay null, _shouldBeInitialized is false,
            // and derived fields take default values (a cloned XtDoubleValueParameter has Maximum
            // 0, not double.MaxValue).
            var newObj = (XtBaseParameter<TGpParameter>)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(GetType());
            newObj.Description = Description;
            newObj.Tooltip = Tooltip;
            newObj._gpParameter = (TGpParameter)_gpParameter.Clone();
            return newObj;
        }

        protected void OnPropertyChanged(Expression<Func<object>> propertyExpression)
        {
            // Gets the property name from a lambda such as () => Label instead of a string
            // literal.
            string propertyName = ReflectionUtils.GetName(propertyExpression);
            OnPropertyChanged(propertyName);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local first means a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler == null)
                return;

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        private esriGPParameterDirection ExtractGP(XtParameterDirection direction)
        {
            // Only Output maps to output; every other value maps to input.
            return direction == XtParameterDirection.Output
                ? esriGPParameterDirection.esriGPParameterDirectionOutput
                : esriGPParameterDirection.esriGPParameterDirectionInput;
        }

        private XtParameterDirection ExtractUI(esriGPParameterDirection direction)
        {
            return direction == esriGPParameterDirection.esriGPParameterDirectionOutput
                ? XtParameterDirection.Output
                : XtParameterDirection.Input;
        }

        private esriGPParameterType ExtractGP(XtParameterType direction)
        {
            // Values not listed fall back to Required in both mapping directions.
            switch (direction)
            {
                case XtParameterType.Required:
                    return esriGPParameterType.esriGPParameterTypeRequired;
                case XtParameterType.Optional:
                    return esriGPParameterType.esriGPParameterTypeOptional;
                case XtParameterType.Derived:
                    return esriGPParameterType.esriGPParameterTypeDerived;
                default:
                    return esriGPParameterType.esriGPParameterTypeRequired;
            }
        }

        private XtParameterType ExtractUI(esriGPParameterType direction)
        {
            switch (direction)
            {
                case esriGPParameterType.esriGPParameterTypeRequired:
                    return XtParameterType.Required;
                case esriGPParameterType.esriGPParameterTypeOptional:
                    return XtParameterType.Optional;
                case esriGPParameterType.esriGPParameterTypeDerived:
                    return XtParameterType.Derived;
                default:
                    return XtParameterType.Required;
            }
        }
    }
}
