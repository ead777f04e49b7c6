using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// The view model for the KML options page.
    /// </summary>
    public sealed class XtKmlExportOptionsPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="XtKmlExportOptionsPageVM"/> class.
        /// </summary>
        /// <param name="tool">The tool.</param>
        /// <param name="toolVM">The tool view model.</param>
        public XtKmlExportOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM)
        {
            _title = Resources.OptionsPageTitle;
            RasterFormatVM = new XtEnumValueControlVM<KmlImageType>(tool, toolVM, RasterFormatParameter);
        }

        public XtEnumValueControlVM<KmlImageType> RasterFormatVM { get; }

        /// <summary>
        /// Creates a view for this view model.
        /// </summary>
        /// <returns>
        /// A <see cref="UserControl" /> that is a view to this view model.
        /// </returns>
        protected override UserControl ConstructView()
        {
            return new XtKmlExportOptionsPage { DataContext = this, };
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources;
        /// <c>false</c> to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    RasterFormatVM?.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets an error string if this instance is invalid; otherwise <see cref="string.Empty"/>. The default is <see cref="string.Empty"/>.
        /// </summary>
        public override string Error => RasterFormatVM.Error;

        /// <summary>
        /// Gets a value that indicates whether this instance is complete.
        /// </summary>
        public override bool Complete => RasterFormatVM.Complete;

        public XtEnumValueParameter<KmlImageType> RasterFormatParameter
        {
            get
            {
                return (XtEnumValueParameter<KmlImageType>)_toolVM.Parameters[Resources.ExportToKml_RasterFormatParameterName];
            }
        }
    }
}
