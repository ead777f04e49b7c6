/*
 * Edits the status metadata through two combo boxes, one for progress and one for update, that
 * accept free text as well as the listed choices. The base panel learns the data type from
 * DataType and moves data to and from the manager through the two overridden accessors.
 * SetMetadata fills the boxes from a StatusData, GetMetadata builds one from their current text,
 * and any text change is reported to ControlContentChanged.
 */
namespace MetadataEditor.UI.Panels
{
    using System;
    using System.Windows.Forms;
    using MetadataEditor.AL;
    using MetadataEditor.AL.Data;
    using MetadataEditor.Common;
    using MetadataEditor.Common.AL.Data;
    using MetadataEditor.Common.Utils;
    using Metadata.Standards.FGDC.Properties;

    [MetadataPanel("Status")]
    public partial class StatusPanel : MetadataPanel
    {
        public StatusPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the combo boxes are created there.
            InitializeControlEvents();
        }

        public override Type DataType
        {
            get { return typeof(StatusData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetStatusData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetStatusData(data as StatusData);
        }

        public override void SetMetadata(AbstractData data)
        {
            var status = data as StatusData;
            if (data == null)
                return;

            try
            {
                BeginInitMetadata();
                cboProgress.Text = status.Progress;
                cboUpdate.Text = status.Update;
            }
            finally
            {
                // Runs in the finally block, so values just loaded count as unedited even if an
                // assignment throws.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            // A new object is built on each call from whatever text the boxes hold, including
            // empty text.
            return new StatusData
            {
                Progress = cboProgress.Text,
                Update = cboUpdate.Text,
            };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");

            Gui.InitHelpText(helper, lblStatus, cboProgress, Resources.LocalizedText572);
            Gui.InitHelpText(helper, label2, cboUpdate, Resources.LocalizedText014);
        }

        private void InitializeControlEvents()
        {
            cboProgress.TextChanged += ControlContentChanged;
            cboUpdate.TextChanged += ControlContentChanged;
        }

        private void TextControlValidating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Both combo boxes share this handler, so the control to check comes from sender.
            Validators.ValidateEmptyString(sender as Control, errProvider);
        }
    }
}
