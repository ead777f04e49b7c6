/*
 * Edits one metadata reference record, built from MetadataReferenceGeneralData fields. SetMetadata
 * copies the record into the text boxes and the security classification combo box, and GetMetadata
 * builds a new record from them. The contact is stored as a ContactInfoData object in
 * txtContact.Tag and is edited in a modal dialog that hosts a ContactInfoPanel; the box itself
 * shows only a person or organization name. Text changes in every editable control, and metadata
 * changes from the contact panel, all go to ControlContentChanged. The language, standard name and
 * standard version boxes are checked for empty text on Validating.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.AL.Data;
using MetadataEditor.Common.Utils;
using MetadataEditor.AL;

namespace MetadataEditor.UI.Panels
{
    using Properties = Metadata.Standards.FGDC.Properties;
    [MetadataPanelAttribute("General metadata reference")]
    public partial class MetadataReferenceGeneralPanel : MetadataPanel
    {
        public MetadataReferenceGeneralPanel()
        {
            // InitializeComponent must run first, because the next two calls use the controls it
            // creates and would find their fields still null.
            InitializeComponent();
            InitializeContactForm();
            AttachContentChangedHandlers();
        }

        #region Members

        /// <summary>
        /// Built once in the constructor and reused for every contact edit; the designer half's
        /// Dispose releases it.
        /// </summary>
        private Form contactForm;
        /// <summary>
        /// Lives inside contactForm, and its data is read back after the dialog closes.
        /// </summary>
        private ContactInfoPanel contactInfoPanel;
        #endregion

        #region Properties

        public override Type DataType { get { return typeof(MetadataReferenceGeneralData); } }
        #endregion

        #region Implementations

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetMetadataReferenceGeneralData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetMetadataReferenceGeneralData(data as MetadataReferenceGeneralData);
        }

        /// <summary>
        /// A null or wrongly typed record only gives txtContact.Tag a fresh ContactInfoData, so
        /// ButtonEdit_Click still has an object to load. The other controls keep their current
        /// text, and IsDataDirty is left unchanged.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            MetadataReferenceGeneralData rd = data as MetadataReferenceGeneralData;
            if (rd == null)
            {
                this.txtContact.Tag = new ContactInfoData();
                return;
            }
            try
            {
                // Paired with EndInitMetadata in the finally block, so the pair stays balanced
                // even if an assignment throws.
                BeginInitMetadata();

                this.txtLangMetadata.Text = rd.Langmeta;
                this.txtMetadataAccessConstraints.Text = rd.Metac;
                cbxSecurityClassification.Text = rd.Metsc;
                this.txtMetadataDate.Text = rd.Metd;
                this.txtMetadataFutureReviewDate.Text = rd.Metfrd;
                this.txtMetadataReviewDate.Text = rd.Metrd;
                this.txtMetadataStandardName.Text = rd.Metstdn;
                this.txtMetadataStandardVersion.Text = rd.Metstdv;
                this.txtMetadataSecurityHandlingDescription.Text = rd.Metshd;
                this.txtMetadataSecurityInfoCLassificationSystem.Text = rd.Metscs;
                this.txtMetadataTimeConvention.Text = rd.Mettc;
                this.txtMetadataUseConstraints.Text = rd.Metuc;

                this.txtContact.Tag = rd.Metc;
                // The person name wins over the organization name. For example, with IsCntperp
                // false and IsCntorgp true, Cntorg is shown; with both flags false, the box is
                // empty.
                this.txtContact.Text = rd.Metc.IsCntperp ? rd.Metc.Cntper : (rd.Metc.IsCntorgp ? rd.Metc.Cntorg : string.Empty);
            }
            finally
            {
                // Cleared in finally, so a freshly loaded record starts out as not dirty even if
                // loading stopped partway.
                IsDataDirty = false;
                EndInitMetadata();
            }

        }

        /// <summary>
        /// A new record is built on each call. Metc is the very object held in txtContact.Tag, or
        /// null if the Tag holds something else. Metsc takes the combo box's Text, so a typed value
        /// that is not in the item list is kept too.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            return new MetadataReferenceGeneralData()
                {
                    Langmeta = this.txtLangMetadata.Text,
                    Metac = this.txtMetadataAccessConstraints.Text,
                    Metc = this.txtContact.Tag as ContactInfoData,
                    Metd = this.txtMetadataDate.Text,
                    Metfrd = this.txtMetadataFutureReviewDate.Text,
                    Metrd = this.txtMetadataReviewDate.Text,
                    Metstdn = this.txtMetadataStandardName.Text,
                    Metstdv = this.txtMetadataStandardVersion.Text,
                    Mettc = this.txtMetadataTimeConvention.Text,
                    Metuc = this.txtMetadataUseConstraints.Text,
                    Metscs = this.txtMetadataSecurityInfoCLassificationSystem.Text,
                    Metsc = this.cbxSecurityClassification.Text,
                    Metshd = this.txtMetadataSecurityHandlingDescription.Text,
                };
        }
        #endregion

        #region Utilities

        private void InitializeContactForm()
        {
            this.contactForm = new Form();
            this.contactInfoPanel = new ContactInfoPanel();
            // The dialog is sized from the panel plus 28 pixels of height. The panel is docked to
            // fill the dialog.
            this.contactForm.Size = new System.Drawing.Size(this.contactInfoPanel.Size.Width, this.contactInfoPanel.Size.Height + 28);
            this.contactForm.Text = Properties.Resources.LocalizedText12;
            this.contactForm.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.contactForm.HelpButton = true;
            this.contactForm.MinimizeBox = false;
            this.contactForm.MaximizeBox = false;
            this.contactInfoPanel.Dock = DockStyle.Fill;
            // Routes the contact panel's metadata changes to the same handler as this panel's own
            // controls, so contact edits count as changes here.
            this.contactInfoPanel.MetadataChanged += new EventHandler<MetadataChangedEventArgs>(ControlContentChanged);
            this.contactForm.Controls.Add(this.contactInfoPanel);
        }

        /// <summary>
        /// txtContact is read-only to the user, but its Text changes in code after a contact edit,
        /// so it is hooked up as well.
        /// </summary>
        private void AttachContentChangedHandlers()
        {
            this.txtLangMetadata.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataAccessConstraints.TextChanged += new EventHandler(ControlContentChanged);
            this.txtContact.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataDate.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataFutureReviewDate.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataReviewDate.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataStandardName.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataStandardVersion.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataTimeConvention.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataUseConstraints.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataSecurityInfoCLassificationSystem.TextChanged += new EventHandler(ControlContentChanged);
            this.cbxSecurityClassification.TextChanged += new EventHandler(ControlContentChanged);
            this.txtMetadataSecurityHandlingDescription.TextChanged += new EventHandler(ControlContentChanged);
        }
        #endregion

        /// <summary>
        /// A null helper throws before any help text is assigned. The contact dialog's panel gets
        /// its help first, so the dialog also shows help.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
            {
                throw new ArgumentNullException("helper");
            }

            this.contactInfoPanel.InitHelpProvider(helper);

            Gui.InitHelpText(helper, this.btnContact, Properties.Resources.ResourceText61174);
            Gui.InitHelpText(helper, this.label6, this.txtLangMetadata, Properties.Resources.ResourceText61544);
            Gui.InitHelpText(helper, this.label3, this.txtMetadataReviewDate, Properties.Resources.ResourceText62039);
            Gui.InitHelpText(helper, this.label11, this.txtMetadataSecurityInfoCLassificationSystem, Properties.Resources.ResourceText58479);
            Gui.InitHelpText(helper, this.label2, this.txtMetadataDate, Properties.Resources.ResourceText59743);
            Gui.InitHelpText(helper, this.label4, this.txtMetadataFutureReviewDate, Properties.Resources.ResourceText58304);
            Gui.InitHelpText(helper, this.label14, this.txtMetadataUseConstraints, Properties.Resources.ResourceText58117);
            Gui.InitHelpText(helper, this.label13, this.txtMetadataAccessConstraints, Properties.Resources.ResourceText57383);
            Gui.InitHelpText(helper, this.label17, this.txtMetadataSecurityHandlingDescription, Properties.Resources.ResourceText59445);
            Gui.InitHelpText(helper, this.label16, this.txtMetadataStandardVersion, Properties.Resources.ResourceText61946);
            Gui.InitHelpText(helper, this.label15, this.txtMetadataTimeConvention, Properties.Resources.ResourceText58342);
            Gui.InitHelpText(helper, this.label5, this.txtMetadataStandardName, Properties.Resources.ResourceText63343);

            Gui.InitHelpText(helper, this.label1, this.txtContact, Properties.Resources.LocalizedText62790);
            Gui.InitHelpText(helper, this.label12, this.cbxSecurityClassification, Properties.Resources.ResourceText61097);
        }

        /// <summary>
        /// Loads the Tag's contact into the dialog panel and shows it modally. It then reads the
        /// panel's data back whatever way the dialog was closed, and derives the shown name by the
        /// same person-then-organization rule as SetMetadata.
        /// </summary>
        private void ButtonEdit_Click(object sender, EventArgs e)
        {
            ContactInfoData contactInfo = this.txtContact.Tag as ContactInfoData;

            try
            {
                BeginInitMetadata();
                // Wrapped in BeginInitMetadata and EndInitMetadata so they stay paired around the
                // load even if SetMetadata throws.
                this.contactInfoPanel.SetMetadata(contactInfo);
            }
            finally
            {
                EndInitMetadata();
            }

            this.contactForm.ShowDialog();

            contactInfo = (ContactInfoData)this.contactInfoPanel.GetMetadata();

            var text = string.Empty;

            if(contactInfo.IsCntperp)
            {
                text = contactInfo.Cntper;
            }
            else if(contactInfo.IsCntorgp)
            {
                text = contactInfo.Cntorg;
            }

            // Setting Text only when it differs means TextChanged, and so ControlContentChanged,
            // fires only when the shown name really changes.
            if (this.txtContact.Text != text)
            {
                this.txtContact.Text = text;
            }

            // The Tag is replaced even when the name stays the same, so that edits to other
            // contact fields still reach GetMetadata.
            this.txtContact.Tag = contactInfo;
        }

        private void textBox_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hooked up only to the language, standard name and standard version boxes. The error
            // mark goes through errorProvider, and e is never cancelled, so focus can still leave
            // the box.
            Validators.ValidateEmptyString(sender as Control, this.errorProvider);
        }
    }
}
