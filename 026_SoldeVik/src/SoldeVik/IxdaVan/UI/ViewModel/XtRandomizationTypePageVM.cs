/*
 * Page for choosing a RandomizationType, with an added distance control for the "DensityArea"
 * parameter. The view binds to the page, which exposes RandomizationTypeChoice and
 * DistanceControlVM. Setting the choice writes the enum parameter, then calls the tool's
 * UpdateParameters over the whole parameter set, with changing and changed notifications around
 * both steps. Whether the page is complete depends on the choice: CountWithinDistance needs a
 * distance value.
 */
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtRandomizationTypePageVM : XtBaseParamPageVM
    {
        private readonly XtEnumValueControlVM<RandomizationType> _enumValueControlVM;
        private readonly XtDistanceControlVM _distanceControlVM;

        public XtRandomizationTypePageVM(IXtTool tool, XtBaseToolVM toolVM, string primaryParamName)
            : base(tool, toolVM, primaryParamName)
        {
            _enumValueControlVM = new XtEnumValueControlVM<RandomizationType>(tool, toolVM, (XtEnumValueParameter<RandomizationType>)PrimaryParam);
            // "DensityArea" is resolved from the tool's parameter set during construction, so it
            // must already be present and numeric.
            _distanceControlVM = new XtDistanceControlVM(tool, toolVM, (IXtNumericParameter)_toolVM.Parameters["DensityArea"], null);
        }

        /// <summary>
        /// The parameter is looked up in the tool's collection on every access, so it always
        /// reflects whatever is stored under _primaryParamName.
        /// </summary>
        private XtEnumValueParameter<RandomizationType> RandomizationTypeParameter
        {
            get
            {
                return (XtEnumValueParameter<RandomizationType>)_toolVM.Parameters[_primaryParamName];
            }
        }

        public RandomizationType RandomizationTypeChoice
        {
            get { return RandomizationTypeParameter.Value; }
            set
            {
                OnPropertyChanging("RandomizationTypeChoice");
                // The value is stored before UpdateParameters so the tool recalculates the other
                // parameters against the new choice.
                RandomizationTypeParameter.Value = value;
                _tool.UpdateParameters(_toolVM.Parameters, null);
                OnPropertyChanged("RandomizationTypeChoice");
            }
        }

        public override bool Complete
        {
            get 
            {
                var bComplete = true; 
                var currentRandomizationType = RandomizationTypeChoice;

                // For example, CountWithinDistance with an empty distance gives HasValue false, so
                // the page is incomplete whatever the base says. WithinFeatureClass and every
                // other value leave bComplete true, so the base alone decides.
                switch (currentRandomizationType)
                {
                    case RandomizationType.WithinFeatureClass:
                        break;

                    case RandomizationType.CountWithinDistance:
                        var valueArea = _distanceControlVM.Value;
                        bComplete = valueArea.HasValue;
                        break;

                    default:
                        break;
                }

                return base.Complete && bComplete; 
            }
        }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtRandomizationTypePage { DataContext = this };
        }

        public XtDistanceControlVM DistanceControlVM 
        {
            get { return _distanceControlVM; }
        }
    }
}
