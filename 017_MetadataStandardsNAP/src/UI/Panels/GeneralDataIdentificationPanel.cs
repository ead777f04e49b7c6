/*
 * Edits general data identification metadata (abstract, purpose, languages, character sets, topic
 * categories, environment description and supplemental information) in a WinForms panel. The
 * constructor builds the controls, fills the three multi-select boxes from the language code list
 * and two code enums, then hooks every editable control to the base class's content-changed
 * handler. SetMetadata copies a GeneralDataIdentificationData into the controls inside a
 * BeginInitMetadata/EndInitMetadata bracket, and GetMetadata builds a new data object from the
 * current control state. GetRelatedDataFrom and SetRelatedDataTo pass that object to and from the
 * MetadataManager.
 */
using System;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using System.Windows.Forms;
using System.ComponentModel;
using MetadataEditor.Common.Utils;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using System.Linq;
using System.Collections.Generic;


namespace Metadata.Standards.NAP.UI.Panels
{
    [MetadataPanel("General data identification")]
    public class GeneralDataIdentificationPanel : MetadataPanel
    {
        public GeneralDataIdentificationPanel()
        {
            InitializeComponent();

            // Sorting uses LanguageComparer, so languages appear by display name in the current
            // culture, with ties broken by code.
            var languages = LanguageCodelist.Instance.Codes.OrderBy(langCode => langCode, new LanguageComparer());

            foreach (var item in languages)
            {

                // Every language starts unchecked; SetMetadata checks the stored ones later.
                this.languageBox.AddItem(item, false);
            }

            StringComposerBox.FillByEnum<Metadata.Standards.NAP.General.MD_CharacterSetCode.Codes>(this.characterSetBox, Metadata.Standards.NAP.General.MD_CharacterSetCode.GetName);
            StringComposerBox.FillByEnum<Metadata.Standards.NAP.General.MD_TopicCategoryCode.Codes>(this.topicCategoryBox, Metadata.Standards.NAP.General.MD_TopicCategoryCode.GetName);

            // Handlers are attached only after the boxes are filled, so filling them never reaches
            // ControlContentChanged.
            SubscribeToContentChanges();
        }

        /// <summary>
        /// Resets the controls only; IsDataDirty is left as it is, and SetMetadata resets it after
        /// loading.
        /// </summary>
        public override void Cleanup()
        {
            abstractTextBox.Text = string.Empty;
            languageBox.SetAllItemCheck(false);
            characterSetBox.SetAllItemCheck(false);
            topicCategoryBox.SetAllItemCheck(false);
            environmentDescriptionTextBox.Text = string.Empty;
            purposeTextBox.Text = string.Empty;
            supplementalInfoTextBox.Text = string.Empty;
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetGeneralDataIdentification();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetGeneralDataIdentification(data as GeneralDataIdentificationData);
        }

        /// <summary>
        /// Null input or data of another type returns at once, leaving the controls and the dirty
        /// flag untouched.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            var d = data as GeneralDataIdentificationData;
            if (d == null)
                return;

            try
            {
                BeginInitMetadata();
                // Clearing first matters because the loops below only check items, so selections
                // from a previous record would otherwise stay checked.
                Cleanup();

                this.abstractTextBox.Text = (string)d.Abstract;
                this.purposeTextBox.Text = (string)d.Purpose;

                foreach (var item in d.Language)
                {
                    var value = item.Value;
                    if (value == null) continue;

                    // A stored value may hold several parts separated by ';', and only the part
                    // before the first one is looked up, e.g. "xx;yy" gives "xx"; Split always
                    // yields at least one element.
                    var temp = value.Split(new[] { ';' }).FirstOrDefault();
                    var langCode = LanguageCodelist.Instance.GetLanguageCode(temp);

                    this.languageBox.SetItemChecked(langCode, true);
                }

                foreach (var item in d.CharacterSet)
                {
                    // The box item is built from the stored code rather than looked up among the
                    // box's existing items.
                    characterSetBox.SetItemChecked(new ComboBoxItem<Metadata.Standards.NAP.General.MD_CharacterSetCode.Codes>(item.Code), true);
                }

                foreach (var item in d.TopicCategory)
                {
                    topicCategoryBox.SetItemChecked(new ComboBoxItem<Metadata.Standards.NAP.General.MD_TopicCategoryCode.Codes>(item.Code), true);
                }

                this.environmentDescriptionTextBox.Text = (string)d.EnvironmentDescription;

                this.supplementalInfoTextBox.Text = (string)d.SupplementalInformation;
            }
            finally
            {
                // Being in finally, the init bracket always closes and the panel ends with
                // IsDataDirty false, even if loading throws partway or raised change events.
                EndInitMetadata();

                this.IsDataDirty = false;
            }
        }

        /// <summary>
        /// A fresh object is built on each call; empty text boxes still produce NapString values,
        /// and only checked items of each box are added.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            var data = new GeneralDataIdentificationData();

            data.Abstract = (NapString)this.abstractTextBox.Text;

            foreach (LanguageCodelist.LanguageCode item in this.languageBox.CheckedItems)
            {
                // Only the code is written back, so text after the first ';' in a loaded language
                // value is not preserved.
                data.Language.Add((NapString)item.Code);
            }

            data.Purpose = (NapString)this.purposeTextBox.Text;

            foreach (ComboBoxItem<Metadata.Standards.NAP.General.MD_CharacterSetCode.Codes> item in this.characterSetBox.CheckedItems)
            {
                data.CharacterSet.Add(new MD_CharacterSetCode(item.Value));
            }

            foreach (ComboBoxItem<Metadata.Standards.NAP.General.MD_TopicCategoryCode.Codes> item in this.topicCategoryBox.CheckedItems)
            {
                data.TopicCategory.Add(new MD_TopicCategoryCode(item.Value));
            }

            data.EnvironmentDescription = (NapString)this.environmentDescriptionTextBox.Text;

            data.SupplementalInformation = (NapString)this.supplementalInfoTextBox.Text;

            return data;
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            Gui.InitHelpText(helper, this.abstractLabel, this.abstractTextBox, Resources.ccu);
            Gui.InitHelpText(helper, this.purposeLabel, this.purposeTextBox, Resources.ccv);
            Gui.InitHelpText(helper, this.languageLabel, this.languageBox, Resources.ccw);
            Gui.InitHelpText(helper, this.characterSetLabel, this.characterSetBox, Resources.ccx);
            Gui.InitHelpText(helper, this.topicCategoryLabel, this.topicCategoryBox, Resources.ccy);
            Gui.InitHelpText(helper, this.environmentDescriptionLabel, this.environmentDescriptionTextBox, Resources.ccz);
            Gui.InitHelpText(helper, this.supplementalInfoLabel, this.supplementalInfoTextBox, Resources.cda);
        }

        #region Class LanguageComparer

        /// <summary>
        /// Nulls sort first, and the ordinal code comparison keeps the order stable when two
        /// languages share a name; the non-generic overload uses as-casts, so objects of any other
        /// type compare as null.
        /// </summary>
        private class LanguageComparer : IComparer<LanguageCodelist.LanguageCode>, System.Collections.IComparer
        {
            public LanguageComparer()
            { }

            /// <inheritdoc />
            public int Compare(LanguageCodelist.LanguageCode x, LanguageCodelist.LanguageCode y)
            {
                if (ReferenceEquals(x, y)) return 0;
                if (x == null) return -1;
                if (y == null) return 1;
                int result = StringComparer.CurrentCultureIgnoreCase.Compare(x.Name, y.Name);
                if (result == 0) return StringComparer.OrdinalIgnoreCase.Compare(x.Code, y.Code);
                return result;
            }

            /// <inheritdoc />
            int System.Collections.IComparer.Compare(object x, object y)
            { return Compare(x as LanguageCodelist.LanguageCode, y as LanguageCodelist.LanguageCode); }
        }

        #endregion

        /// <summary>
        /// Text edits and check changes all go to the same base handler, so any edit in any field
        /// reaches the base class's change tracking.
        /// </summary>
        private void SubscribeToContentChanges()
        {
            abstractTextBox.TextChanged += base.ControlContentChanged;
            purposeTextBox.TextChanged += base.ControlContentChanged;
            languageBox.ItemCheck += base.ControlContentChanged;
            characterSetBox.ItemCheck += base.ControlContentChanged;
            topicCategoryBox.ItemCheck += base.ControlContentChanged;
            environmentDescriptionTextBox.TextChanged += base.ControlContentChanged;
            supplementalInfoTextBox.TextChanged += base.ControlContentChanged;
        }

        #region Component Designer generated code

        /// <summary>
        /// Only the abstract box has this handler, attached in InitializeComponent; Validators
        /// performs the check and shows any error through this panel's errorProvider.
        /// </summary>
        private void abstractTextBox_Validating(object sender, CancelEventArgs e)
        {
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }


        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The errorProvider was created with this container, so it is disposed here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new ComponentResourceManager(typeof(GeneralDataIdentificationPanel));
            this.abstractLabel = new Label();
            this.abstractTextBox = new TextBox();
            this.purposeTextBox = new TextBox();
            this.purposeLabel = new Label();
            this.errorProvider = new ErrorProvider(this.components);
            this.languageLabel = new Label();
            this.languageBox = new StringComposerBox();
            this.characterSetBox = new StringComposerBox();
            this.characterSetLabel = new Label();
            this.topicCategoryBox = new StringComposerBox();
            this.topicCategoryLabel = new Label();
            this.environmentDescriptionTextBox = new TextBox();
            this.environmentDescriptionLabel = new Label();
            this.supplementalInfoTextBox = new TextBox();
            this.supplementalInfoLabel = new Label();
            ((ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // abstractLabel
            // 
            resources.ApplyResources(this.abstractLabel, "label1");
            this.abstractLabel.Name = "label1";
            // 
            // abstractTextBox
            // 
            resources.ApplyResources(this.abstractTextBox, "textBx_Abstract");
            this.abstractTextBox.Name = "textBx_Abstract";
            this.abstractTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.abstractTextBox_Validating);
            // 
            // purposeTextBox
            // 
            resources.ApplyResources(this.purposeTextBox, "textBx_Purpose");
            this.purposeTextBox.Name = "textBx_Purpose";
            // 
            // purposeLabel
            // 
            resources.ApplyResources(this.purposeLabel, "label2");
            this.purposeLabel.Name = "label2";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.SetIconAlignment(this.abstractTextBox, ((ErrorIconAlignment)(resources.GetObject("errorProvider1.IconAlignment"))));
            // 
            // languageLabel
            // 
            resources.ApplyResources(this.languageLabel, "label3");
            this.languageLabel.Name = "label3";
            // 
            // languageBox
            // 
            resources.ApplyResources(this.languageBox, "cb_Language");
            this.languageBox.DropDownHeight = 1;
            this.languageBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageBox.FormattingEnabled = true;
            this.languageBox.Name = "cb_Language";
            this.languageBox.Separator = "; ";
            // 
            // characterSetBox
            // 
            resources.ApplyResources(this.characterSetBox, "cb_CharacterSet");
            this.characterSetBox.DropDownHeight = 1;
            this.characterSetBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.characterSetBox.FormattingEnabled = true;
            this.characterSetBox.Name = "cb_CharacterSet";
            this.characterSetBox.Separator = "; ";
            // 
            // characterSetLabel
            // 
            resources.ApplyResources(this.characterSetLabel, "label4");
            this.characterSetLabel.Name = "label4";
            // 
            // topicCategoryBox
            // 
            resources.ApplyResources(this.topicCategoryBox, "cb_TopicCategory");
            this.topicCategoryBox.DropDownHeight = 1;
            this.topicCategoryBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.topicCategoryBox.FormattingEnabled = true;
            this.topicCategoryBox.Name = "cb_TopicCategory";
            this.topicCategoryBox.Separator = "; ";
            // 
            // topicCategoryLabel
            // 
            resources.ApplyResources(this.topicCategoryLabel, "label5");
            this.topicCategoryLabel.Name = "label5";
            // 
            // environmentDescriptionTextBox
            // 
            resources.ApplyResources(this.environmentDescriptionTextBox, "textBx_EnvironmentDescr");
            this.environmentDescriptionTextBox.Name = "textBx_EnvironmentDescr";
            // 
            // environmentDescriptionLabel
            // 
            resources.ApplyResources(this.environmentDescriptionLabel, "label6");
            this.environmentDescriptionLabel.Name = "label6";
            // 
            // supplementalInfoTextBox
            // 
            resources.ApplyResources(this.supplementalInfoTextBox, "textBx_SupplementalInfo");
            this.supplementalInfoTextBox.Name = "textBx_SupplementalInfo";
            // 
            // supplementalInfoLabel
            // 
            resources.ApplyResources(this.supplementalInfoLabel, "label7");
            this.supplementalInfoLabel.Name = "label7";
            // 
            // GeneralDataIdentificationPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.supplementalInfoTextBox);
            this.Controls.Add(this.supplementalInfoLabel);
            this.Controls.Add(this.environmentDescriptionTextBox);
            this.Controls.Add(this.environmentDescriptionLabel);
            this.Controls.Add(this.topicCategoryBox);
            this.Controls.Add(this.topicCategoryLabel);
            this.Controls.Add(this.characterSetBox);
            this.Controls.Add(this.characterSetLabel);
            this.Controls.Add(this.languageBox);
            this.Controls.Add(this.languageLabel);
            this.Controls.Add(this.purposeTextBox);
            this.Controls.Add(this.purposeLabel);
            this.Controls.Add(this.abstractTextBox);
            this.Controls.Add(this.abstractLabel);
            this.Name = "GeneralDataIdentificationPanel";
            ((ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        private Label abstractLabel;
        private TextBox abstractTextBox;
        private TextBox purposeTextBox;
        private Label purposeLabel;
        private ErrorProvider errorProvider;
        private Label languageLabel;
        /// <summary>
        /// Holds LanguageCodelist.LanguageCode items, which GetMetadata relies on when casting
        /// CheckedItems.
        /// </summary>
        private StringComposerBox languageBox;
        /// <summary>
        /// Holds ComboBoxItem values wrapping MD_CharacterSetCode.Codes, filled from the enum in
        /// the constructor; topicCategoryBox follows the same pattern for topic categories.
        /// </summary>
        private StringComposerBox characterSetBox;
        private Label characterSetLabel;
        private StringComposerBox topicCategoryBox;
        private Label topicCategoryLabel;
        private TextBox environmentDescriptionTextBox;
        private Label environmentDescriptionLabel;
        private TextBox supplementalInfoTextBox;
        private Label supplementalInfoLabel;

        #endregion
    }
}
