using System;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;

namespace Metadata.Standards.NAP.UI.Panels
{
    using General;
    using SoldeVik.IxdaVan.UI.WinFormsControls;

    /// <summary>
    /// Allows the user to view/edit security constraints for the metadata
    /// </summary>
    /// <remarks></remarks>
    public partial class MD_SecurityConstraintsPanel : UserControl
    {
        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <remarks></remarks>
        public MD_SecurityConstraintsPanel()
        {
            InitializeComponent();

            // Fill the combo box
            ComboBoxItem<MD_ClassificationCode.Codes>.FillComboBox(
                m_cbClassification, MD_ClassificationCode.GetName);

            // Select the first item
            m_cbClassification.SelectedIndex = 0;
        }

        /// <summary>
        /// Clears out the controls
        /// </summary>
        /// <remarks></remarks>
        public void Cleanup()
        {
            m_constraints.Cleanup();
            m_cbClassification.SelectedIndex = 0;
            m_txtClassificationSystem.Text = string.Empty;
            m_txtUserNote.Text = string.Empty;
            m_txtHandlingDescription.Text = string.Empty;
        }

        /// <summary>
        /// Sets current metadata
        /// </summary>
        /// <param name="data">Metadata to use</param>
        /// <remarks></remarks>
        public void SetMetadata(AL.MD_SecurityConstraints data)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            m_constraints.SetMetadata(data);
            m_cbClassification.SelectedItem =
                new ComboBoxItem<MD_ClassificationCode.Codes>(data.Classification.Code);
            m_txtClassificationSystem.Text = (string)data.ClassificationSystem;
            m_txtUserNote.Text = (string)data.UserNote;
            m_txtHandlingDescription.Text = (string)data.HandlingDescription;
        }

        /// <summary>
        /// Gets the current metadata in this panel
        /// </summary>
        /// <returns>Metadata in this panel</returns>
        /// <remarks></remarks>
        public AL.MD_SecurityConstraints GetMetadata()
        {
            return new AL.MD_SecurityConstraints
                {
                    UseLimitation = m_constraints.GetMetadata().UseLimitation,
                    Classification =
                        {
                            Code =
                                ((ComboBoxItem<MD_ClassificationCode.Codes>)
                                 m_cbClassification.SelectedItem).Value
                        },
                    ClassificationSystem = m_txtClassificationSystem.Text,
                    UserNote = m_txtUserNote.Text,
                    HandlingDescription = m_txtHandlingDescription.Text
                };
        }

        /// <summary>
        /// Initializes the HelpProvider control
        /// </summary>
        /// <param name="helper">HelpProvider control</param>
        /// <remarks></remarks>
        public void InitHelpProvider(HelpProvider helper)
        {
            if (helper == null)
                throw new ArgumentNullException("helper");
            m_constraints.InitHelpProvider(helper);

            //MISC INIT

            Gui.InitHelpText(helper, m_lblClassification, m_cbClassification,
                             Resources.LocalizedText207);
            Gui.InitHelpText(helper, m_lblClassificationSystem, m_txtClassificationSystem,
                Resources.LocalizedText208);
            Gui.InitHelpText(helper, m_lblUserNote, m_txtUserNote,
                             Resources.LocalizedText209);
            Gui.InitHelpText(helper, m_lblHandlingDescription, m_txtHandlingDescription,
                             Resources.LocalizedText210);
        }

        /// <summary>
        /// Subscribes an event handler to listen for changes to data and call
        /// the handler when the data has changed
        /// </summary>
        /// <param name="handler">Event handler to call on changes</param>
        /// <remarks></remarks>
        public void SubscribeToChangeData(EventHandler handler)
        {
            if (handler == null)
                throw new ArgumentNullException("handler");
            m_constraints.SubscribeToChangeData(handler);
            //MISC SUBSCRIBE
            m_cbClassification.SelectedIndexChanged += handler;
            m_txtClassificationSystem.TextChanged += handler;
            m_txtUserNote.TextChanged += handler;
            m_txtHandlingDescription.TextChanged += handler;
        }
    }
}
