using System;
using System.Windows.Forms;
using System.Xml.XPath;

using Metadata.Standards.NAP.AL;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
    /// <summary>
    /// MD_PortrayalCatalogueReference Panel
    /// </summary>
    public partial class MD_PortrayalCatalogueReferencePanel : UserControl
    {
        #region Variables

        private int citationCount;
        #endregion

        #region Events
        /// <summary>
        /// Handler for when data is changed
        /// For special controls added by this control
        /// </summary>
        public event EventHandler contentChangedHandler;
        #endregion

        #region Constructor & Destructor
        /// <summary>
        /// Constructor
        /// </summary>
        public MD_PortrayalCatalogueReferencePanel()
        {
            InitializeComponent();
        }
        #endregion

        #region Methods
        internal void CleanupCitation()
        {

            citationCitationPanel.Cleanup();
        }

        internal void SetHelpProvider(HelpProvider f)
        {
        }



        /// <summary>
        /// Load XML into form
        /// </summary>
        /// <param name="data"></param>
        public void SetMetadata(MD_PortrayalCatalogueReference data)
        {
            #region Check inputs

            // Check inputs
            if (data == null)
                return;

            #endregion

            try
            {
                citationCount = 0;

                // Suspend form
                groupBox1.Enabled = false;
                cbCitation.Items.Clear();

                // Add citations
                foreach (var x in data.PortrayalCatalogueCitation)
                    cbCitation.Items.Add(new ComboBoxItem<CI_Citation>(x,
                        string.Format(Resources.chs, citationCount++)));

                // Select first item in list
                if (cbCitation.Items.Count > 0)
                    cbCitation.SelectedIndex = 0;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get XML metadata from form
        /// </summary>
        public MD_PortrayalCatalogueReference GetMetadata()
        {
            // Update preview
            UpdatePreview();

            // Create object
            var data = new MD_PortrayalCatalogueReference();

            foreach (ComboBoxItem<CI_Citation> x in cbCitation.Items)
                data.PortrayalCatalogueCitation.Add((x as ComboBoxItem<CI_Citation>).Value);

            return data;
        }

        /// <summary>
        /// Add a handler to be called whenever data is changed
        /// </summary>
        /// <param name="handler"></param>
        public void SubscribeToChangeData(EventHandler handler)
        {
            // Add to our own handler
            citationCitationPanel.SubscribeToChangeData(handler);

            // Add to internal handler
            contentChangedHandler += handler;

            // Catch changes on combobox
            cbCitation.ItemRemoved += handler;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Update citation from form
        /// </summary>
        private void UpdatePreview()
        {
            // Do we have an object?
            ComboBoxItem<CI_Citation> current = citationCitationPanel.Tag as ComboBoxItem<CI_Citation>;
            if (current != null)
            {
                // Then update it
                CI_Citation v = current.Value;
                CI_Citation x = citationCitationPanel.GetMetadata();

                v.Title = x.Title;
                v.AlternateTitle = x.AlternateTitle;
                v.Date = x.Date;
                v.Edition = x.Edition;
                v.EditionDate = x.EditionDate;
                v.Identifier = x.Identifier;
                v.CitedResponsibleParty = x.CitedResponsibleParty;
                v.PresentationForm = x.PresentationForm;
                v.Series = x.Series;
                v.OtherCitationDetails = x.OtherCitationDetails;
                v.CollectiveTitle = x.CollectiveTitle;
                v.ISBN = x.ISBN;
                v.ISSN = x.ISSN;
            }
        }

        /// <summary>
        /// Refresh fields on control from selected item that was added
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void citationCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Update preview
            UpdatePreview();

            // Safety
            if (cbCitation.SelectedItem == null)
            {
                citationCitationPanel.Cleanup();
                groupBox1.Enabled = false;
                return;
            }

            groupBox1.Enabled = true;

            // Set data
            CI_Citation data = ((ComboBoxItem<CI_Citation>)cbCitation.SelectedItem).Value;
            citationCitationPanel.SetMetadata(data);

            // Set tag
            citationCitationPanel.Tag = (ComboBoxItem<CI_Citation>)cbCitation.SelectedItem;
        }

        /// <summary>
        /// Add a citation item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void citationCb_NewItemNeeded(object sender, EventArgs e)
        {
            // Add a new citation
            var x = new CI_Citation();
            int i = cbCitation.Items.Add(new ComboBoxItem<CI_Citation>(x,
                    string.Format(Resources.chs, citationCount++)));

            // Select item
            cbCitation.SelectedIndex = i;

            // Say we've changed content
            if (contentChangedHandler != null)
                contentChangedHandler(this, e);
        }

        /// <summary>
        /// Watch the combobox to figure out if we need to hide the group boxes or not
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cb_ItemRemoved(object sender, EventArgs e)
        {
            // Items are still in place, skip
            if (cbCitation.Items.Count > 0)
            {
                return;
            }
            else
            {
                CleanupCitation();
            }

            groupBox1.Enabled = false;
        }
        #endregion
    }
}
