/*
 * Shows one enum-valued tool parameter as a boolean page. The label comes from the parameter's
 * description, and the checked state is held by an XtEnumAsBooleanControlVM. Each change to the
 * value or to the enabled flag is sent back to the tool through UpdateParameters, together with
 * the tool view model's full parameter set.
 */
using System;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Exceptions;
using SoldeVik.IxdaVan.MahApps.Metro.Controls;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.View.Pages;
using SoldeVik.IxdaVan.UI.ViewModel.ToolViews;
using SoldeVik.IxdaVan.UI.Helpers;
using System.Windows.Interop;
using System.Windows.Forms.Design;

namespace SoldeVik.IxdaVan.UI.ViewModel.Pages
{
    public class XtEnumAsBooleanPageVM<TEnum> : XtBaseParamPageVM where TEnum : struct
    {
        private string _label;

        /// <summary>
        /// Constructs an instance of XtEnumAsBooleanPageVM. Raises XtParameterMissingException if primaryParamName param does not exist.
        /// </summary>
        public XtEnumAsBooleanPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, TEnum trueValue, TEnum? defaultFalseValue = default(TEnum?))
            : base(tool, toolVM, primaryParamName)
        {
            Label = _toolVM.Parameters[primaryParamName].Description;
            // The primary parameter must be an XtEnumValueParameter<TEnum>, and the direct cast
            // throws InvalidCastException for any other type. The control view model maps the enum
            // to a boolean using trueValue and the optional defaultFalseValue.
            ControlVM = new XtEnumAsBooleanControlVM<TEnum>(tool, toolVM, (XtEnumValueParameter<TEnum>)_toolVM.Parameters[primaryParamName], trueValue, defaultFalseValue);
        }

        protected override UserControl ConstructView()
        {
            // The view binds to this page, so it reads Label, Value and Enabled from here rather
            // than from ControlVM.
            return new XtEnumAsBooleanPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // ControlVM is disposed only on an explicit Dispose call and only once, but
            // base.Dispose runs every time.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // disposing = True; means this code running because of Dispose call, not GC
                    if (ControlVM != null) { ControlVM.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }

        public XtEnumAsBooleanControlVM<TEnum> ControlVM { get; private set; }

        public string Label
        {
            get { return _label; }
            set { OnPropertyChanging(() => Label); _label = value; OnPropertyChanged(() => Label); }
        }

        public bool Value
        {
            get { return ControlVM.ValueAsBoolean; }
            set {
                OnPropertyChanging(() => Value);
                ControlVM.ValueAsBoolean = value;
                // The boolean is written to the parameter first, so the tool already sees the new
                // value when the whole parameter set is sent and before listeners hear of the
                // change.
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged(() => Value);
            }
        }

        public bool Enabled
        {
            get { return _toolVM.Parameters[_primaryParamName].Enabled; }
            // Enabled has no backing field: it reads and writes the primary parameter's flag
            // directly and, like Value, resends all parameters to the tool.
            set { OnPropertyChanging(() => Enabled); _toolVM.Parameters[_primaryParamName].Enabled = value; _tool.UpdateParameters(_toolVM.Parameters); OnPropertyChanged(() => Enabled); }
        }


    }
}
