using System;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View.Pages.Custom;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// View model for the near distance page of the near dialog
    /// </summary>
    public sealed class XtNearDistancePageVM : XtBaseParamPageVM
    {
        readonly XtEnumValueControlVM<NearMethodType> _enumValueControlVM;
        readonly XtDistanceControlVM _geoUnitsVm;

        /// <summary>
        /// Getter for the enum value view model
        /// </summary>
        public XtEnumValueControlVM<NearMethodType> EnumValueControlVM { get { return _enumValueControlVM; } }

        /// <summary>
        /// Getter for the distance view model
        /// </summary>
        public XtDistanceControlVM GeoUnitsVM { get { return _geoUnitsVm; } }

        #region Override

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtNearDistancePage {DataContext = this};
        }

        #endregion override

        protected override void Dispose(bool disposing)
        {
            if(! IsDisposed)
            {
                if( disposing )
                {
                    ((IDisposable)_enumValueControlVM)?.Dispose();
                    ((IDisposable)_geoUnitsVm)?.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
