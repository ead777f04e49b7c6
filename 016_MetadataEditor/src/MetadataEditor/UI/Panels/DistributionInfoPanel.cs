/*
 * Edits the distribution fields of a metadata record through five text boxes, moving them to and
 * from a DistributionInfoData object. SetMetadata fills the boxes between BeginInitMetadata and
 * EndInitMetadata and then clears the dirty flag, while GetMetadata builds a new object from the
 * current text. Every box reports TextChanged to ControlContentChanged, and the access, use and
 * native-form boxes are also checked for empty text when they validate.
 */
using System;
using Metadata.Standards.FGDC.Properties;
using System.Windows.Forms;
using MetadataEditor.AL;
using MetadataEditor.AL.Data;
using MetadataEditor.Common;
using MetadataEditor.Common.AL.Data;
using MetadataEditor.Common.Utils;

namespace MetadataEditor.UI.Panels
{
    [MetadataPanel("Distribution area")]
    public partial class DistributionInfoPanel : MetadataPanel
    {
        public DistributionInfoPanel()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the text boxes it subscribes to are only
            // created there.
            RegisterEventHandler();
        }

        public override Type DataType
        {
            get { return typeof(DistributionInfoData); }
        }

        protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
        {
            return manager.GetDistributionInfoData();
        }

        protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
        {
            manager.SetDistributionInfoData(data as DistributionInfoData);
        }

        public override void SetMetadata(AbstractData data)
        {
            DistributionInfoData metadata = data as DistributionInfoData;
            // A null argument or data of another type leaves the boxes as they are.
            if (metadata == null) return;

            try
            {
                BeginInitMetadata();
                txtAccconst.Text = metadata.Accconst;
                txtUseconst.Text = metadata.Useconst;
                txtNatvform.Text = metadata.Natvform;
                txtDatacred.Text = metadata.Datacred;
                txtNative.Text = metadata.Native;
            }
            finally
            {
                // Done in finally, so the freshly loaded panel counts as unchanged even if one of
                // the assignments throws.
                IsDataDirty = false;
                EndInitMetadata();
            }
        }

        public override AbstractData GetMetadata()
        {
            // Each call returns a fresh object holding the raw text, so an empty box gives an
            // empty string rather than null.
            return new DistributionInfoData
                       {
                           Accconst = txtAccconst.Text,
                           Datacred = txtDatacred.Text,
                           Useconst = txtUseconst.Text,
                           Natvform = txtNatvform.Text,
                           Native = txtNative.Text
                       };
        }

        public override void InitHelpProvider(HelpProvider helper)
        {
            
            if (helper == null) { throw new ArgumentNullException("helper"); }

            // Each call pairs a label with its text box: label3 goes with Datacred, label4 with
            // Natvform and label5 with Native.
            Gui.InitHelpText(helper, lblAccconst, txtAccconst, Resources.LocalizedString25);
            Gui.InitHelpText(helper, lblUseconst, txtUseconst, Resources.LocalizedString26);
            Gui.InitHelpText(helper, label3, txtDatacred, Resources.LocalizedString27);
            Gui.InitHelpText(helper, label4, txtNatvform, Resources.LocalizedString28);
            Gui.InitHelpText(helper, label5, txtNative, Resources.LocalizedString29);
        }

        #region Logical methods

        private void RegisterEventHandler()
        {
            txtAccconst.TextChanged += ControlContentChanged;
            txtUseconst.TextChanged += ControlContentChanged;
            txtDatacred.TextChanged += ControlContentChanged;
            txtNatvform.TextChanged += ControlContentChanged;
            txtNative.TextChanged += ControlContentChanged;
        }

        private void Control_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The error icon is shown through errorProvider, whose icon placement for each box is
            // read from resources.
            Validators.ValidateEmptyString(sender as Control, errorProvider);
        }

        #endregion
    }
}
