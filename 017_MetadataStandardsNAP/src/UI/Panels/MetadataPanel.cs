/*
 * Shared base for the NAP editor panels. It narrows the generic manager from MetadataPanelBase to
 * MetadataManager and hands it to protected overloads that subclasses override; by default these
 * return null and do nothing. It also owns one ErrorProvider, which subclasses attach to controls
 * through SubscribeEmptyStringValidator.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.UI;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;

namespace Metadata.Standards.NAP.UI.Panels
{
    public class MetadataPanel : MetadataPanelBase
    {
        private IContainer components;
        private ErrorProvider errorProvider;

        public MetadataPanel()
        {
            InitializeComponent();
        }

        public ErrorProvider ErrorProvider
        {
            get { return errorProvider; }
        }

        /// <summary>
        /// Sealed so that subclasses override only the MetadataManager overload. The cast throws
        /// InvalidCastException for any other manager type, and it makes the call bind to that
        /// overload rather than to this method.
        /// </summary>
        public sealed override AbstractData GetRelatedDataFrom(MetadataManagerBase manager)
        {
            return GetRelatedDataFrom((MetadataManager)manager);
        }

        public sealed override void SetRelatedDataTo(MetadataManagerBase manager, AbstractData data)
        {
            SetRelatedDataTo((MetadataManager)manager, data);
        }

        protected virtual AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return null;
        }

        protected virtual void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
        }

        protected void EmptyStringValidator(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }

        /// <summary>
        /// Places the error icon to the left of the control, then runs the empty-string check
        /// whenever the control raises Validating. Calling this twice for one control runs the
        /// check twice.
        /// </summary>
        protected void SubscribeEmptyStringValidator(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            errorProvider.SetIconAlignment(control, ErrorIconAlignment.MiddleLeft);
            control.Validating += EmptyStringValidator;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // MetadataPanel
            // 
            this.Name = "MetadataPanel";
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
