namespace MetadataEditor.UI.Forms
{
    using MetadataEditor.AL.Data;
    using System;
    using System.Security.Principal;
    using System.Windows.Forms;
    using SoldeVik.Utils.Configurator.Configs;

    public partial class HistoryCommentForm : Form
    {
        public const string _NAME = "HistoryCommentForm";
        private HistoryData.Entry m_Entry;

        /// <summary>
        /// Instanciate a new object of the "HistoryCommentForm"
        /// </summary>
        public HistoryCommentForm()
        {
            this.InitializeComponent();
            // Here we disable the button if there is no comment text entered
            this.m_btnOK.Enabled = false;
        }

        /// <summary>
        /// Gets or sets the Form Title (Property)
        /// </summary>
        /// <value>The form caption.</value>
        public string Caption
        {
            get { return this.Text; }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    this.Text = string.Format(Configs.Instance.Language.UICulture, Properties.Resources.ResourceString52, new object[] { value });
                }
            }
        }

        /// <summary>
        /// Get the entry object
        /// </summary>
        public HistoryData.Entry Entry
        {
            get { return this.m_Entry; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitializeFormData();
            this.m_tbComment.Select();
        }

        /// <summary>
        /// Initialize form controls and variables
        /// </summary>
        private void InitializeFormData()
        {
            this.m_tbDate.Text = DateTime.Now.ToString();
            this.m_tbComment.Text = string.Empty;
            WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
            if (currentUser == null)
            {
                currentUser = WindowsIdentity.GetAnonymous();
            }
            try
            {
                this.m_tbUser.Text = currentUser.Name;
            }
            finally
            {
                if (currentUser != null)
                {
                    ((IDisposable)currentUser).Dispose();
                }
            }
            m_Entry = new HistoryData.Entry()
            {
                User = m_tbUser.Text,
                Date = DateTime.Now.ToString(),
                Comment = string.Empty
            };
        }

        /// <summary>
        /// Here we set the history's new comment
        /// </summary>
        private void m_btnOK_Click(object sender, EventArgs e)
        {
            // Set Date
            m_Entry.Date = DateTime.Now.ToString();
            // Set Comment
            m_Entry.Comment = m_tbComment.Text.Trim();
            DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Here we disable the button if there is no comment text entered
        /// </summary>
        private void m_tbComment_TextChanged(object sender, EventArgs e)
        {
            this.m_btnOK.Enabled = (m_tbComment.Text.Trim().Length > 0);
        }

        /// <summary>
        /// Here we cancel changes
        /// </summary>
        private void m_btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
