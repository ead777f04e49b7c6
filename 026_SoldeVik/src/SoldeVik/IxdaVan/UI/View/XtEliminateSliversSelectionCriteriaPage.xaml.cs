/*
 * A view model for a selection-criteria page that exposes the shape-factor type, the maximum shape
 * factor and the maximum area from the tool view model's parameters. Each setter writes the
 * parameter, calls the tool's UpdateParameters with the whole parameter set and then raises
 * PropertyChanged. Bindings notified afterwards therefore see any values the tool changed. The
 * page is complete only when a maximum shape factor is set. It also owns an area control view
 * model built over the same MaxArea parameter and disposes it along with itself.
 */
using System;
using System.Windows;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel;

namespace SoldeVik.IxdaVan.UI.View
{
    /// <summary>
    /// Interaction logic for XtEliminateSliversSelectionCriteriaPage.xaml
    /// </summary>
    public partial class XtEliminateSliversSelectionCriteriaPage
    {
        public XtEliminateSliversSelectionCriteriaPage()
        {
            InitializeComponent();
        }
    }
}

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtEliminateSliversSelectionCriteriaPageVM : XtBaseParamPageVM
    {
        public XtEliminateSliversSelectionCriteriaPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM)
        {
            _title = UI.Properties.Resources.XtEliminateSliverSelectionCriteriaPage_Title;
            // The area control uses the MaxArea entry that MaxAreaParameter and MaxAreaValue also
            // read.
            AreaControlVM = new XtAreaControlVM(tool, toolVM, (IXtNumericParameter)toolVM.Parameters["MaxArea"]);
        }

        public XtAreaControlVM AreaControlVM { get;  }
        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtEliminateSliversSelectionCriteriaPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            // The child view model is disposed only on explicit disposal, and only if this object
            // is not disposed yet.
            if (!IsDisposed && disposing)
            {
                AreaControlVM?.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Props

        public override bool Complete => base.Complete && ShapeFactorMax != null;

        public XtEnumValueParameter<ShapeFactorType> ShapeFactorParameter =>
            (XtEnumValueParameter<ShapeFactorType>)_toolVM.Parameters["ShapeFactor"];

        public XtDoubleValueParameter ShapeFactorMaxParameter => (XtDoubleValueParameter)_toolVM.Parameters["ShapeFactorMax"];
        public XtAreaParameter MaxAreaParameter => (XtAreaParameter)_toolVM.Parameters["MaxArea"];

        public ShapeFactorType ShapeFactor
        {
            get => ShapeFactorParameter.Value;
            set
            {
                // There is no equality guard here, so every assignment notifies and reruns
                // UpdateParameters.
                OnPropertyChanging("ShapeFactor");
                ShapeFactorParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("ShapeFactor");
            }
        }

        public double? ShapeFactorMax
        {
            get => ShapeFactorMaxParameter.Value;
            set
            {
                // Nullable Equals treats two nulls as equal, so clearing an empty value returns
                // early, while 2.0 against null does not.
                if (ShapeFactorMaxParameter.Value.Equals(value))
                    return;
                OnPropertyChanging("ShapeFactorMax");
                ShapeFactorMaxParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("ShapeFactorMax");
            }
        }

        public double MaxAreaValue
        {
            // A null area reads as 0.
            get => MaxAreaParameter.Value ?? 0;  
            set
            {
                OnPropertyChanging("MaxAreaValue");
                // Every write reruns the tool update, even if the value is unchanged.
                MaxAreaParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters);
                OnPropertyChanged("MaxAreaValue");
            }
        }

        #endregion
    }
}
