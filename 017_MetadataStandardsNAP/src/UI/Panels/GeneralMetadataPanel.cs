/*
 * Edits the general metadata record (MD_MetadataAttibutes) through one panel. The constructor
 * fills the scope, language and character-set lists, picks defaults and only then hooks change
 * events. SetMetadata copies a record into the controls between BeginInitMetadata and
 * EndInitMetadata and clears the dirty flag, and GetMetadata builds a new record from the
 * controls. GetRelatedDataFrom and SetRelatedDataTo move that record to and from a
 * MetadataManager. The date stamp is shown on load, but GetMetadata always replaces it with the
 * current time.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using SoldeVik;
using IxdaVan;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;
using System.Globalization;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using Metadata.Standards.NAP.General;
namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// General metadata edit panel
    /// </summary>
    [MetadataPanel("General metadata")]
    public partial class GeneralMetadataPanel : MetadataPanel
    {
        public GeneralMetadataPanel()
        {
            this.InitializeComponent();

            // Only the identifier, language and standard name are registered with the empty-string
            // validator; the other fields may be left blank.
            SubscribeEmptyStringValidator(this.textBoxMetadataIdentifier);
            SubscribeEmptyStringValidator(this.comboBoxMetadataLanguage);
            SubscribeEmptyStringValidator(this.textBoxStandardMetadataName);

            //hierarchy level
            StringComposerBox.FillByEnum<MD_ScopeCode.Codes>(this.textboxScope, MD_ScopeCode.GetName);
            // Dataset is the starting scope before any record is loaded; SetMetadata unchecks
            // everything first, so this default does not survive a load.
            this.textboxScope.SetItemChecked(new ComboBoxItem<MD_ScopeCode.Codes>(MD_ScopeCode.Codes.dataset), true);

            // language code list
            this.comboBoxMetadataLanguage.BeginUpdate();
            foreach (var language in LanguageCodelist.Instance.Codes)
            {
                this.comboBoxMetadataLanguage.Items.Add(language);
            }
            this.comboBoxMetadataLanguage.EndUpdate();
            // With a non-empty list, the current culture's three-letter ISO name is tried first,
            // e.g. "eng" for an English culture.
            if (0 < this.comboBoxMetadataLanguage.Items.Count)
            {
                var lng = LanguageCodelist.Instance.GetLanguageCode(System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName);
                if (null != lng)
                    this.comboBoxMetadataLanguage.SelectedItem = lng;
                // SelectedIndex stays -1 when no code was found or it is not in Items; the list is
                // sorted, so index 0 is the alphabetically first entry.
                if (this.comboBoxMetadataLanguage.SelectedIndex < 0)
                    this.comboBoxMetadataLanguage.SelectedIndex = 0;
            }

            // character sets
            this.comboBoxMetadataCharacterSet.BeginUpdate();
            ComboBoxItem<MD_CharacterSetCode.Codes>.FillComboBox(this.comboBoxMetadataCharacterSet, MD_CharacterSetCode.WriteCode);
            this.comboBoxMetadataCharacterSet.EndUpdate();
            // UTF-8 stays selected unless a loaded record carries its own character set.
            this.comboBoxMetadataCharacterSet.SelectedItem = new ComboBoxItem<MD_CharacterSetCode.Codes>(MD_CharacterSetCode.Codes.utf8);

            // Events are hooked last so that filling and defaulting the controls above raises no
            // ControlContentChanged.
            Subscribe();
        }

        public override Type DataType
        {
            get { return typeof(Metadata.Standards.NAP.AL.MD_MetadataAttibutes); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetGeneralMetadata();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetGeneralMetadata(data as Metadata.Standards.NAP.AL.MD_MetadataAttibutes);
        }

        /// <summary>
        /// Null or data of any other type is ignored and the controls are left as they are.
        /// </summary>
        public override void SetMetadata(AbstractData data)
        {
            var metadata = data as Metadata.Standards.NAP.AL.MD_MetadataAttibutes;
            if (null == metadata)
                return;

            try
            {
                base.BeginInitMetadata();

                // Clearing all checks first leaves checked only the values from the record's
                // HierarchyLevel.
                this.textboxScope.SetAllItemCheck(false);
                this.textBoxMetadataIdentifier.Text = metadata.FileIdentifier.Value;
                {
                    LanguageCodelist.LanguageCode languageItem = null;
                    try
                    {
                        // Language may hold several codes joined by ';' and only the first is
                        // used, e.g. "eng;rus" gives "eng". Any exception or unknown code falls
                        // through to the current culture's language in finally; if that is not
                        // found either, null is assigned and the selection is cleared.
                        var lng = metadata.Language.Value;
                        if (null != lng)
                            lng = lng.Split(';').FirstOrDefault();
                        languageItem = LanguageCodelist.Instance.GetLanguageCode(lng);
                    }
                    catch { }
                    finally { if (null == languageItem)languageItem = LanguageCodelist.Instance.GetLanguageCode(System.Globalization.CultureInfo.CurrentCulture.ThreeLetterISOLanguageName); }

                    this.comboBoxMetadataLanguage.SelectedItem = languageItem;
                }
                foreach (var scope in metadata.HierarchyLevel)
                    this.textboxScope.SetItemChecked(new ComboBoxItem<MD_ScopeCode.Codes>(scope.Code), true);

                if (metadata.ParentIdentifier != null)
                    this.textBoxParentIdentifier.Text = metadata.ParentIdentifier.Value;
                // The stamp is only displayed; GetMetadata does not read this box back.
                this.dateTimePickerMetadataStamp.Text = metadata.DateStamp.ToString();

                if (metadata.CharacterSet != null)
                    this.comboBoxMetadataCharacterSet.SelectedItem = new ComboBoxItem<MD_CharacterSetCode.Codes>(metadata.CharacterSet.Code); 

                this.textBoxStandardMetadataName.Text = metadata.MetadataStandardName.Value;
                this.textBoxStandardMetadataVersion.Text = metadata.MetadataStandardVersion.Value;
                this.textBoxMetadataLinkage.Text = metadata.DataSetURI.Value;

            }
            finally
            {
                // Runs in finally so a load, even one that fails partway, leaves the panel marked
                // unmodified before EndInitMetadata is called.
                base.IsDataDirty = false;
                base.EndInitMetadata();
            }
        }

        /// <summary>
        /// Expects a language and a character set to be selected, because both SelectedItem values
        /// are cast and dereferenced without a null check.
        /// </summary>
        public override AbstractData GetMetadata()
        {
            MD_MetadataAttibutes metadata = new MD_MetadataAttibutes();
            // Each checked item becomes one HierarchyLevel entry; with nothing checked the list
            // stays empty.
            object[] array = this.textboxScope.CheckedItems;
            for (int i = 0; i <= array.Length - 1; ++i)
            {
                var item = (ComboBoxItem<MD_ScopeCode.Codes>)array[i];
                metadata.HierarchyLevel.Add(new MD_ScopeCode(item.Value));
            }

            metadata.FileIdentifier.Value = textBoxMetadataIdentifier.Text;
            // The parent identifier is always written, empty text included, whereas SetMetadata
            // skips a null ParentIdentifier.
            metadata.ParentIdentifier.Value = textBoxParentIdentifier.Text;

            metadata.Language.Value = ((LanguageCodelist.LanguageCode)this.comboBoxMetadataLanguage.SelectedItem).Code;

            metadata.CharacterSet = new MD_CharacterSetCode(((ComboBoxItem<MD_CharacterSetCode.Codes>)this.comboBoxMetadataCharacterSet.SelectedItem).Value);

            // The stamp is the moment of this call, not the value shown in the date box.
            metadata.DateStamp = new NapDateTime(DateTime.Now);

            metadata.MetadataStandardName.Value = this.textBoxStandardMetadataName.Text;
            metadata.MetadataStandardVersion.Value = this.textBoxStandardMetadataVersion.Text;

            metadata.DataSetURI.Value = this.textBoxMetadataLinkage.Text;

            return metadata;
        }

        /// <summary>
        /// Each label is paired with its control under the same help text; the GUID button gets its
        /// own entry.
        /// </summary>
        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, this.label_metadata_uniqueid, this.textBoxMetadataIdentifier, Resources.help_uniqueID);
            Gui.InitHelpText(helper, labelLanguage, this.comboBoxMetadataLanguage, Resources.help_language);
            Gui.InitHelpText(helper, labelCharset, this.comboBoxMetadataCharacterSet, Resources.help_charset);
            Gui.InitHelpText(helper, labelParentIdentifier, this.textBoxParentIdentifier, Resources.help_parentIdentifier);
            Gui.InitHelpText(helper, labelDateStamp, this.dateTimePickerMetadataStamp, Resources.help_date_stamp);
            Gui.InitHelpText(helper, label_metadata_standard, this.textBoxStandardMetadataName, Resources.help_standart);
            Gui.InitHelpText(helper, label_standard_version, this.textBoxStandardMetadataVersion, Resources.help_version);
            Gui.InitHelpText(helper, labelMetadataLink, this.textBoxMetadataLinkage, Resources.help_uri);
            Gui.InitHelpText(helper, labelScope, this.textboxScope, Resources.help_scope);
            Gui.InitHelpText(helper, this.buttonGuid, Resources.help_GenerateMetadataGUID);
        }

        /// <summary>
        /// The character-set combo and the date box are not hooked, so editing them does not call
        /// ControlContentChanged.
        /// </summary>
        private void Subscribe()
        {
            this.textBoxMetadataIdentifier.TextChanged += new EventHandler(this.ControlContentChanged);
            this.textBoxParentIdentifier.TextChanged += new EventHandler(this.ControlContentChanged);
            this.textBoxMetadataLinkage.TextChanged += new EventHandler(this.ControlContentChanged);
            this.textBoxStandardMetadataName.TextChanged += new EventHandler(this.ControlContentChanged);
            this.textboxScope.ItemCheck += new ItemCheckEventHandler(this.ControlContentChanged);
            this.textBoxStandardMetadataVersion.TextChanged += new EventHandler(this.ControlContentChanged);
            this.comboBoxMetadataLanguage.SelectedIndexChanged += new EventHandler(this.ControlContentChanged);
        }

        private void buttonGuid_Click(object sender, EventArgs e)
        {
            // A new random GUID in its default hyphenated 36-character form replaces the
            // identifier, and the TextChanged hook then reports the change.
            textBoxMetadataIdentifier.Text = Guid.NewGuid().ToString();
        }
    }
}
