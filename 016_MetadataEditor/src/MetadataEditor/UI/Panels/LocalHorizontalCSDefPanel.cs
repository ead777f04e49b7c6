/*
 * Edits the two text fields of a LocalHorizontalCSDefData. SetMetadata copies the data into two
 * multiline boxes, and GetMetadata reads them back into a new instance. InitHelpProvider and
 * SubscribeToChangeData attach help text and change notification to both boxes, and both boxes
 * share one Validating handler.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.AL.Data;

namespace MetadataEditor.UI.Panels
{
    public partial class LocalHorizontalCSDefPanel : UserControl
    {
        #region Constructors
        public LocalHorizontalCSDefPanel()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Null data is rejected before either box changes, so the panel is never left half-filled.
        /// </summary>
        public void SetMetadata(LocalHorizontalCSDefData data)
        {
            if (data == null)
                throw new ArgumentNullException();

            localdesTxt.Text = data.Localdes;
            localgeoTxt.Text = data.Localgeo;
        }

        /// <summary>
        /// Each call builds a new object from the current box text, so later edits do not change an
        /// instance already returned.
        /// </summary>
        public LocalHorizontalCSDefData GetMetadata()
        {
            return new LocalHorizontalCSDefData
            {
                Localdes = localdesTxt.Text,
                Localgeo = localgeoTxt.Text
            };
        }

        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException();

            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, localdesLbl, localdesTxt, Metadata.Standards.FGDC.Properties.Resources.LocalizedString55);
            MetadataEditor.Common.Utils.Gui.InitHelpText(helper, localgeoLbl, localgeoTxt, Metadata.Standards.FGDC.Properties.Resources.LocalizedString56);
        }

        /// <summary>
        /// The same handler goes on both boxes and fires on every text change in either one; text
        /// assigned by SetMetadata can raise it too.
        /// </summary>
        public void SubscribeToChangeData(EventHandler handler)
        {
            localdesTxt.TextChanged += handler;
            localgeoTxt.TextChanged += handler;
        }
        #endregion

        #region Validators
        /// <summary>
        /// Both boxes route Validating here, with sender being the box that is losing focus.
        /// </summary>
        private void GeneralInfoVal_Validating(object sender, System.ComponentModel.CancelEventArgs e)
        {
            MetadataEditor.Common.Utils.Validators.ValidateEmptyString(sender as Control, errorProvider);
        }
        #endregion
    }
}
