/*
 * Backs a wizard page with three boolean copy options. Each option is read by key from the tool
 * view model's parameter collection and is shown through its own boolean control view model.
 * Complete, Error and Warning combine the base page's state with checks on each option. Dispose
 * releases the three control view models and then hands off to the base class. The parameters are
 * looked up again on every access, so they reflect the collection as it is at that moment.
 */
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed class XtDataOptionsPageViewModel : XtBaseParamPageVM
    {
        /// <summary>
        /// The as cast yields null when the stored parameter is not boolean, and Complete then
        /// treats that option as satisfied.
        /// </summary>
        private IXtBooleanParameter CopyDomainsParam { get { return _toolVM.Parameters["copy_domains"] as IXtBooleanParameter; } }
        private IXtBooleanParameter CopySubtypesParam { get { return _toolVM.Parameters["copy_subtypes"] as IXtBooleanParameter; } }
        private IXtBooleanParameter CopyAttachmentsParam { get { return _toolVM.Parameters["copy_attachments"] as IXtBooleanParameter; } }

        public XtBooleanControlVM CopyDomainsVM { get; private set; }
        public XtBooleanControlVM CopySubtypesVM { get; private set; }
        public XtBooleanControlVM CopyAttachmentsVM { get; private set; }

        protected override System.Windows.Controls.UserControl ConstructView()
        {
            return new XtDataOptionsPage();
        }

        /// <summary>
        /// The page is incomplete when the base page is, or when any of the three options is
        /// enabled but empty. A missing or disabled option does not block completion. Example: if
        /// copy_domains is enabled and empty, this returns false even when the other two options
        /// are filled in.
        /// </summary>
        public override bool Complete
        {
            get
            {
                if (!base.Complete)
                    return false;

                var copyDomains = CopyDomainsParam;
                if (copyDomains != null && copyDomains.ParamType == XtParameterType.Enabled && 
                    copyDomains.IsEmpty)
                    return false;

                var copySubtypes = CopySubtypesParam;
                if (copySubtypes != null && copySubtypes.ParamType == XtParameterType.Enabled && 
                    copySubtypes.IsEmpty)
                    return false;

                var copyAttachments = CopyAttachmentsParam;
                if (copyAttachments != null && copyAttachments.ParamType == XtParameterType.Enabled &&
                    copyAttachments.IsEmpty)
                    return false;

                return true;
            }
        }

        public override string Error
        {
            get
            {
                // Each nonblank control message is added with a line break after it, so two errors
                // give two lines and no errors give an empty string.
                var error = new System.Text.StringBuilder();

                var copyDomainsError = CopyDomainsVM.Error;
                if (!string.IsNullOrWhiteSpace(copyDomainsError))
                    error.AppendLine(copyDomainsError);

                var copySubtypesError = CopySubtypesVM.Error;
                if (!string.IsNullOrWhiteSpace(copySubtypesError))
                    error.AppendLine(copySubtypesError);

                var copyAttachmentsError = CopyAttachmentsVM.Error;
                if (!string.IsNullOrWhiteSpace(copyAttachmentsError))
                    error.AppendLine(copyAttachmentsError);

                return error.ToString();
            }
        }

        public override string Warning
        {
            get
            {
                // Built the same way as Error, from the three controls' warnings in the same
                // order.
                var warning = new System.Text.StringBuilder();

                var copyDomainsWarning = CopyDomainsVM.Warning;
                if (!string.IsNullOrWhiteSpace(copyDomainsWarning))
                    warning.AppendLine(copyDomainsWarning);

                var copySubtypesWarning = CopySubtypesVM.Warning;
                if (!string.IsNullOrWhiteSpace(copySubtypesWarning))
                    warning.AppendLine(copySubtypesWarning);

                var copyAttachmentsWarning = CopyAttachmentsVM.Warning;
                if (!string.IsNullOrWhiteSpace(copyAttachmentsWarning))
                    warning.AppendLine(copyAttachmentsWarning);

                return warning.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Child view models are disposed only on the first explicit disposal. A call with
            // disposing false, or a repeated call, skips them, but the base Dispose runs in every
            // case.
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (CopyDomainsVM != null)
                        CopyDomainsVM.Dispose();

                    if (CopySubtypesVM != null)
                        CopySubtypesVM.Dispose();

                    if (CopyAttachmentsVM != null)
                        CopyAttachmentsVM.Dispose();
                }
            }

            base.Dispose(disposing);
        }
    }
}
