using System.Linq.Expressions;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>Parameter control to manage boolean value</summary>
    public class XtBooleanPageVM : XtBaseParamPageVM
    {
        /// <summary>Default constructor</summary>
        /// <param name="tool">as <see cref="IXtTool"/></param>
        /// <param name="toolVM"><see cref="XtBaseToolVM"/></param>
        /// <param name="primaryParamName">Class-bound parameter name</param>
        public XtBooleanPageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName, bool defaultValue = true)
            : base(tool, toolVM, primaryParamName)
        {
            this.ControlVM = new XtBooleanControlVM(tool, toolVM, (XtBooleanValueParameter)_toolVM.Parameters[primaryParamName]);
        }

        /// <summary><see cref="XtBooleanControlVM"/></summary>
        public XtBooleanControlVM ControlVM { get; private set; }

        /// <summary>Sets <see cref="UserControl"/></summary>
        protected override UserControl ConstructView()
        {
            return new XtBooleanPage { DataContext = this };
        }

        #region BINDING PROPERTIES

        /// <summary>Gets or sets a value indicating whether control is enabled</summary>
        public bool Enabled
        {
            get { return ((XtBooleanValueParameter)_toolVM.Parameters[_primaryParamName]).Enabled; }
            set
            {
                OnPropertyChanging<bool>(() => Enabled);
                ((XtBooleanValueParameter)_toolVM.Parameters[_primaryParamName]).Enabled = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged<bool>(() => Enabled);
            }
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            base.OnParameterPropertyChanged(parameter, paramPropertyName);

            if (_pageControl == null)
                return;

            if (parameter == base.PrimaryParam)
            {
                OnPropertyChanged(string.Empty);
                return;
            }
        }

        /// <summary>Gets null if all input is ok, or a non-empty string if input is invalid</summary>
        public override string Error
        {
            get
            {
                var error = base.Error;
                return error;
            }
        }

        /// <summary>Gets true if all required fields are filled</summary>
        public override bool Complete
        {
            get
            {
                var complete = base.Complete;
                return complete;
            }
        }
        #endregion
    }
}
