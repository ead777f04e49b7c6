/*
 * Backs the options page of the table-to-Excel export with four boolean option controls, disposing
 * them with the page and merging the error text of three of them.
 */
using System;
using System.Windows.Controls;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using SoldeVik.IxdaVan.UI.ViewModel.Extensions;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtTable2ExcelOptionsPageVM : XtBaseParamPageVM
    {
        protected override UserControl ConstructView()
        {
            return new XtTable2ExcelOptionsPage();
        }

        protected override void Dispose(bool disposing)
        {
            // Each non-null option control is released once, and only on an explicit Dispose.
            if (!IsDisposed && disposing)
            {
                if (ExportDomainDescriptionsVM != null) ExportDomainDescriptionsVM.Dispose();
                if (FieldAliasesVM != null) FieldAliasesVM.Dispose();
                if (ExportRelatesVM != null) ExportRelatesVM.Dispose();
                if (OpenFileVM != null) OpenFileVM.Dispose();
            }
            base.Dispose(disposing);
        }
        public override string Error
        {
            get
            {
                string output = string.Empty;
                // OpenFileVM is not part of this array, so its state never adds to the error text.
                var controls = new[] {ExportDomainDescriptionsVM, FieldAliasesVM, ExportRelatesVM};
                for (int i = 0; i < controls.Length; i++)
                {
                    var control = controls[i];
                    if (!control.Enabled)
                        continue;

                    string err = control.Error;
                    if (string.IsNullOrWhiteSpace(err))
                        continue;

                    // A newline goes only between entries; for example, with the first control
                    // disabled and the other two reporting A and B, the result is A, a newline,
                    // then B.
                    output += (string.IsNullOrWhiteSpace(output) ? string.Empty : Environment.NewLine) + err;
                }
                return output;
            }
        }

        public XtBooleanControlVM ExportDomainDescriptionsVM { get; }
        public XtBooleanControlVM FieldAliasesVM { get; }
        public XtBooleanControlVM ExportRelatesVM { get; }
        public XtBooleanControlVM OpenFileVM { get; }
    }
}
