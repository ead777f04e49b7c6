/*
 * Backs an options page for exporting a table to a file and holds boolean controls whose errors,
 * when those controls are enabled, form the page error. When one file parameter reports a change
 * to its text value, or a change with no property name, the page refreshes the output file's
 * extension. UpdateOutputExtension reads the output parameter, may rewrite its name and push the
 * parameters back to the tool, and then records the desired extension. A flag set during the
 * update stops the notifications it raises from starting another update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.Utilities;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtTable2FileOptionsPageVM : XtBaseParamPageVM
    {
        #region Data members

        /// <summary>
        /// True while UpdateOutputExtension runs, so that change notifications it causes do not
        /// start the update again.
        /// </summary>
        private bool _isExtensionBeingChanged;
        private bool _isFormatBeingChanged;

        #endregion

        #region Properties

        public override string Error
        {
            get
            {
                var b = new List<string>();
                // Only enabled controls contribute; blank messages are filtered out before the
                // rest are joined with newlines.
                b.AddRange(new[] { ExportDomainDescriptionsVM, FieldAliasesVM }.Where(vm => vm.Enabled).Select(vm => vm.Error));
                return string.Join(Environment.NewLine, b.Where(e => !string.IsNullOrWhiteSpace(e)));
            }
        }

        public XtBooleanControlVM ExportDomainDescriptionsVM { get; }
        public XtBooleanControlVM FieldAliasesVM { get; }
        public XtBooleanControlVM OpenFileVM { get; }

        #endregion

        protected override UserControl ConstructView()
        {
            // The view's DataContext is set to this page so its bindings resolve against it.
            return new XtTable2FileOptionsPage { DataContext = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (!IsDisposed && disposing)
            {
                ExportDomainDescriptionsVM?.Dispose();
                FieldAliasesVM?.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            // An empty or null property name also triggers the update, along with a change to the
            // value text.
            if (parameter.Name == global::IxdaVan.StringLookup.Decrypt("", 63301) &&
                (string.IsNullOrEmpty(paramPropertyName) || paramPropertyName == ParameterPropertyNames.Parameter.ValueAsText))
            {
                try
                {
                    // Path.GetExtension can throw ArgumentException for a path with invalid
                    // characters; the catch below swallows it, so a bad name just skips the
                    // update.
                    var fileExtension = Path.GetExtension(((IXtFileParameter)parameter).FullName);

                    if (!_isExtensionBeingChanged)
                        UpdateOutputExtension();
                }
                catch (ArgumentException) { }
            }
        }

        #region Support Methods

        private void UpdateOutputExtension()
        {
            try
            {
                // Set before any early return so the finally block always clears it.
                _isExtensionBeingChanged = true;
                var outParameter = _toolVM.Parameters.Get<IXtFileParameter>(global::IxdaVan.StringLookup.Decrypt("", 63301));
                // Nothing is done for a missing or empty output parameter, or for a blank name
                // below.
                if (outParameter == null || outParameter.IsEmpty)
                    return;

                var fileName = outParameter.FullName;
                if (string.IsNullOrWhiteSpace(fileName))
                    return;

                var oldExtension = Path.GetExtension(fileName);
                var ext = oldExtension;
                // The name is rewritten only when the extension differs and IsSdePath rejects the
                // path; the tool then receives the updated parameters.
                if (!FileExtensions.Equals(oldExtension, ext) && !XtGpUtilities.IsSdePath(fileName))
                {
                    outParameter.FullName = Path.ChangeExtension(fileName, ext);
                    _tool.UpdateParameters(_toolVM.Parameters);
                }

                // Recorded even when the file name was left unchanged.
                outParameter.DesiredExtension = ext;
            }
            catch (Exception) { }
            finally
            {
                // Cleared in finally so that a return or a swallowed exception cannot leave the
                // flag set, which would block every later update.
                _isExtensionBeingChanged = false;
            }
        }

        #endregion
    }
}
