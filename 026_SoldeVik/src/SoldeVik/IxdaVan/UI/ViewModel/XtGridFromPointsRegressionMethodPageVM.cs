/*
 * Builds the page for choosing an interpolation algorithm and a neighbor count. The constructor
 * looks up both parameters in the tool view model's parameter collection and wraps each in a
 * control view model. The page is complete only when the algorithm control is complete and a
 * neighbor value is set, and Error joins the non-blank messages of the base and both controls.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtGridFromPointsRegressionMethodPageVM : XtBaseParamPageVM
    {
        #region Constructors

        public XtGridFromPointsRegressionMethodPageVM(IXtTool tool,
                                                      XtBaseToolVM toolVM,
                                                      string algorithmParameterName = "algorithm_type",
                                                      string neighborParameterName = "max_neighbors")
            : base(tool, toolVM, algorithmParameterName)
        {
            // The ?. gives null when there is no parameter collection, and the as cast gives null
            // when the entry has another type.
            AlgorithmTypeParameter = _toolVM.Parameters?[global::IxdaVan.StringLookup.Decrypt("", 62069)] as XtEnumValueParameter<IDWAlgorithmType>;

            NeighborParameter = _toolVM.Parameters?[global::IxdaVan.StringLookup.Decrypt("", 60580)] as XtIntValueParameter;

            AlgorithmTypeControlVM = new XtEnumValueControlVM<IDWAlgorithmType>(_tool, _toolVM, AlgorithmTypeParameter);
            // The neighbor count reuses the distance control with its slider and units hidden.
            NeighborControlVM = new XtDistanceControlVM(tool, toolVM, NeighborParameter) { ShowSlider = false, ShowUnits = false };
        }

        #endregion

        #region Properties

        public XtEnumValueControlVM<IDWAlgorithmType> AlgorithmTypeControlVM { get; }
        public XtDistanceControlVM NeighborControlVM { get; }

        private XtEnumValueParameter<IDWAlgorithmType> AlgorithmTypeParameter { get; }
        private XtIntValueParameter NeighborParameter { get; }

        #endregion

        #region Implementation of abstract methods

        /// <summary>
        /// A null neighbor value makes the page incomplete, whatever the algorithm control reports.
        /// </summary>
        public override bool Complete => (AlgorithmTypeControlVM.Complete && NeighborParameter.Value != null);

        /// <summary>
        /// Blank entries are dropped so no empty lines appear; for example, when only the neighbor
        /// control has an error, the result is that message alone.
        /// </summary>
        public override string Error =>
            string.Join(Environment.NewLine, new[] { base.Error, AlgorithmTypeControlVM.Error, NeighborControlVM.Error }.Where(e => !string.IsNullOrWhiteSpace(e)));

        protected override void Dispose(bool disposing)
        {
            // The algorithm control is disposed only on explicit disposal when not already
            // disposed; base disposal runs in every case.
            if (!IsDisposed && disposing)
                AlgorithmTypeControlVM?.Dispose();
            base.Dispose(disposing);
        }

        protected override UserControl ConstructView()
        {
            return new XtGridFromPointsRegressionMethodPage();
        }

        #endregion
    }
}
