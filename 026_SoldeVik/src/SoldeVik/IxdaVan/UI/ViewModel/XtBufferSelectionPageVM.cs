/*
 * Serves as the view model for a tool page where a buffer distance comes either from a numeric
 * field of a layer or from a single distance value. All state is kept in the tool view model's
 * parameter collection, under "BufferType", "BufferValue" and "BufferField" and under the layer
 * parameter whose name is given to the constructor. The page wraps a fields control and a distance
 * control. When the layer parameter's text value changes, it reloads the field list, limits it to
 * numeric types and sets BufferType to Field if the layer has fields, or to Value if it does not.
 * Error and Complete consult only the child control that matches the current BufferType.
 */
using System;
using System.Linq;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtBufferSelectionPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Name of the layer parameter that supplies the fields; it is set once in the constructor.
        /// </summary>
        string _bufferDefinitionParamName = null;

        #region Constructors

        public XtBufferSelectionPageVM(IXtTool tool, XtBaseToolVM toolVM, string bufferDefinitionParamName)
            : base(tool, toolVM, "BufferType")
        {
            _bufferDefinitionParamName = bufferDefinitionParamName;
            // All filter buttons of the fields control are hidden, and its selection is copied
            // into the BufferField parameter by the handler attached below.
            BufferFieldVM = new XtFieldsControlVM(tool, toolVM, false, BufferFieldParam, false)
            {
                ShowNumericFilterButton = false,
                ShowTextFilterButton = false,
                ShowDateFilterButton = false,
                ShowOtherFilterButton = false,
            };
            // The handler is detached again in Dispose.
            BufferFieldVM.SelectionChanged += OnBufferFieldVMSelectionChanged;
            BufferValueVM = new XtDistanceControlVM(tool, toolVM, BufferValueParam, null)
            {
                ShowLabel = false,
            };
        }

        #endregion Constructors

        #region Methods

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtBufferSelectionPage()
            {
                DataContext = this,
            };
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // An Enabled change on any parameter only refreshes BufferFieldSelectorVisible, which
            // reads BufferFieldParam.Enabled.
            if (paramPropertyName == ParameterPropertyNames.Parameter.Enabled)
            {
                OnPropertyChanged("BufferFieldSelectorVisible");
            }
            else
            {
                // Only a ValueAsText change on the buffer definition layer parameter triggers a
                // reload; the property name is obtained from a lambda rather than a string
                // literal.
                if (parameter.Name == _bufferDefinitionParamName &&
                    paramPropertyName == ReflectionUtils.GetPropertyName(() => parameter.ValueAsText))
                {
                    IXtFields bufferFields = BufferDefinitionLayerParam.Fields;
                    // When the layer has no fields, the list is set to null and the fields control
                    // is not initialized again.
                    BufferFieldParam.Fields = bufferFields != null ? bufferFields.ToList() : null;
                    if (bufferFields != null)
                    {
                        // Only the four numeric types (float, double, short and long) are offered,
                        // because the field's values serve as distances.
                        BufferFieldVM.FieldTypes = new XtFieldType[]
                        {
                            XtFieldType.XtFloat,
                            XtFieldType.XtDouble,
                            XtFieldType.XtShort,
                            XtFieldType.XtLong,
                        };
                        BufferFieldVM.Initialize(BufferFieldParam.Fields);
                    }
                    // For example, choosing a layer that has fields selects Field, and a layer
                    // whose Fields is null falls back to Value. Either way the setter also updates
                    // the tool's parameters.
                    this.BufferType = bufferFields != null ? BufferType.Field : BufferType.Value;
                    OnPropertyChanged("BufferFieldSelectorVisible");
                }
            }
        }
        #endregion Methods
        public override string Error
        {
            get
            {
                // Any BufferType other than Field or Value reports no error.
                switch (this.BufferType)
                {
                    case BufferType.Field:
                        {
                            return BufferFieldVM.Error;
                        }
                    case BufferType.Value:
                        {
                            return BufferValueVM.Error;
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The child view models are disposed only on the first explicit dispose, but
            // base.Dispose is called every time.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    var vm = BufferFieldVM;
                    if (vm != null)
                    {
                        // The handler is detached before the control is disposed, so the control
                        // no longer holds a reference to this page.
                        vm.SelectionChanged -= OnBufferFieldVMSelectionChanged;
                        BufferFieldVM.Dispose();
                    }
                    var vmValue = BufferValueVM;
                    if (vmValue != null)
                    {
                        vmValue.Dispose();
                    }
                }
            }
            base.Dispose(disposing);
        }

        public override bool Complete
        {
            get
            {
                // For Field, the BufferField parameter must be non-empty and the fields control
                // complete. For Value, the BufferValue parameter must be non-empty and the
                // distance control must yield a number; a non-empty parameter whose control Value
                // is null counts as incomplete. Any other type counts as complete.
                switch (BufferType)
                {
                    case BufferType.Field:
                        {
                            if (BufferFieldParam.IsEmpty)
                            {
                                return false;
                            }
                            return BufferFieldVM.Complete;
                        }
                    case BufferType.Value:
                        {
                            if (BufferValueParam.IsEmpty)
                            {
                                return false;
                            }
                            double? value = BufferValueVM.Value;
                            return value.HasValue;
                        }
                    default:
                        {
                            return true;
                        }
                }
            }
        }
        #region Public Properties

        public BufferType BufferType
        {
            // The value lives in the parameter collection, not in a field, and the cast throws if
            // the "BufferType" entry has a different type.
            get { return ((XtEnumValueParameter<BufferType>)_toolVM.Parameters["BufferType"]).Value; }
            set
            {
                // The order is to announce the change, write the value, let the tool update
                // dependent parameters, refresh the tool's errors and then notify, so listeners
                // see parameters that are already updated.
                OnPropertyChanging("BufferType");
                ((XtEnumValueParameter<BufferType>)_toolVM.Parameters["BufferType"]).Value = value;
                _tool.UpdateParameters(_toolVM.Parameters, null);
                _toolVM.OnErrorPropertyChange();
                OnPropertyChanged("BufferType");
            }
        }

        public bool BufferFieldSelectorVisible
        {
            get
            {
                return BufferFieldOptionVisible && BufferFieldParam.Enabled;
            }
        }

        public bool BufferFieldOptionVisible
        {
            get
            {
                // The field option is hidden only when a layer is selected and that layer is not
                // valid.
                return BufferDefinitionLayerParam.Layer == null || BufferDefinitionLayerParam.Layer.Valid;
            }
        }

        public XtFieldsControlVM BufferFieldVM { get; private set; }

        public XtDistanceControlVM BufferValueVM { get; private set; }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// These lookups use "as", so an entry of another type yields null.
        /// </summary>
        private IXtNumericParameter BufferValueParam
        {
            get
            {
                return _toolVM.Parameters["BufferValue"] as IXtNumericParameter;
            }
        }

        private XtFieldParameter BufferFieldParam
        {
            get
            {
                return _toolVM.Parameters["BufferField"] as XtFieldParameter;
            }
        }

        private XtFeatureLayerParameter BufferDefinitionLayerParam
        {
            get
            {
                return _toolVM.Parameters[_bufferDefinitionParamName] as XtFeatureLayerParameter;
            }
        }

        #endregion Private Properties

        #region Event Handling

        private void OnBufferFieldVMSelectionChanged(object sender, EventArgs e)
        {
            // Only the first checked field in CheckedFields order is stored, and with none checked
            // SelectedField gets the default value.
            BufferFieldParam.SelectedField = BufferFieldVM.CheckedFields.Select((f) => f.Model).FirstOrDefault();
        }

        #endregion Event Handling
    }
}
