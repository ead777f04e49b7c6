/*
 * Builds the options page for converting a grid to contours by wrapping two tool parameters,
 * "Z_Field" and "DropBoundingContours", in child control view models that the page view binds to.
 * Both children are created in the constructor from the shared tool view model's parameter
 * collection and are disposed with the page. The page's Error and Complete results depend only on
 * the base page and the string field child. The boolean child adds no messages to them.
 */
using System;
using System.Text;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtConvertGridToContoursOptionsPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Initializes a new instance of XtConvertGridToContoursOptionsPageVM.
        /// </summary>
        public
            XtConvertGridToContoursOptionsPageVM(IXtTool tool, XtBaseToolVM toolVM)
            : base(tool, toolVM, "")
        {
            _title = Resources.ConvertGridToContours_Options;
            // A parameter that is missing or is not an XtStringValueParameter becomes null through
            // the as-cast, and the XtStringControlVM constructor then throws
            // ArgumentNullException.
            var zFieldParameter = _toolVM.Parameters["Z_Field"] as XtStringValueParameter;
            StringFieldVM = new XtStringControlVM(tool, toolVM, zFieldParameter);
            DropBoundingContoursVM = new XtBooleanControlVM(tool, toolVM, _toolVM.Parameters.Get<IXtBooleanParameter>("DropBoundingContours"));
        }

        protected override UserControl ConstructView()
        {
            return new XtConvertGridToContoursOptionsPage();
        }

        public override string Error
        {
            get
            {
                // Starts from the base page's error text and appends the string field's error only
                // when its messages report errors. Trim removes the newline left by AppendLine, so
                // an empty base error plus "X" gives "X".
                var errorBuilder = new StringBuilder(base.Error);

                if (StringFieldVM.Messages.HasErrors())
                {
                    var error = StringFieldVM.Error;
                    if (!string.IsNullOrWhiteSpace(error))
                        errorBuilder.AppendLine(error);
                }
                return errorBuilder.ToString().Trim();
            }
        }
        public override bool Complete
        {
            // Both checks are needed, since the field can flag errors while its Error text is
            // blank.
            get { return string.IsNullOrWhiteSpace(Error) && !StringFieldVM.Messages.HasErrors(); }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Children are released only on the first call and only when disposing is true. The
            // base implementation is still called in every case.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    // Get rid of managed resources
                    if (StringFieldVM != null)
                        StringFieldVM.Dispose();
                    if (DropBoundingContoursVM != null)
                        DropBoundingContoursVM.Dispose();
                }
            }
            base.Dispose(disposing); // Call base class implementation
        }

        #region Child View models

        public XtStringControlVM StringFieldVM { get; }
        public XtBooleanControlVM DropBoundingContoursVM { get; }

        #endregion
    }
}
