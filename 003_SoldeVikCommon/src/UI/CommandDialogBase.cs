/*
 * Base dialog form with Help, OK and Cancel buttons whose layout and text come from resources. An
 * OK or Cancel click first calls the virtual OkClick or CancelClick with a CancelEventArgs. If the
 * derived form sets Cancel, the form stays open; otherwise the form sets its DialogResult and
 * closes. The Help button opens the topic numbered by the overridable HelpId, which is 0 unless a
 * derived form overrides it.
 */
using System.ComponentModel;
using System.Windows.Forms;
using ObriNo.UI.Controls;

namespace SoldeVik.Common.UI
{
    public class CommandDialogBase : Form
    {
        private IContainer components = null;
        /// <summary>
        /// helpProvider
        /// </summary>
        protected SmartHelpProvider _helpProvider;
        /// <summary>
        /// helpButton
        /// </summary>
        protected Button _helpButton;
        /// <summary>
        /// okButton
        /// </summary>
        protected Button _okButton;
        /// <summary>
        /// cancelButton
        /// </summary>
        protected Button _cancelButton;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the buttons in code; their position, size and text come from the form's resource
        /// file through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(CommandDialogBase));
            _helpButton = new Button();
            _okButton = new Button();
            _cancelButton = new Button();
            _helpProvider = new SmartHelpProvider();
            SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(_helpButton, "_helpButton");
            _helpButton.Name = "_helpButton";
            _helpButton.UseVisualStyleBackColor = true;
            _helpButton.Click += OnHelpButtonClick;
            // 
            // _okButton
            // 
            resources.ApplyResources(_okButton, "_okButton");
            _okButton.Name = "_okButton";
            _okButton.UseVisualStyleBackColor = true;
            _okButton.Click += OnOkButtonClick;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(_cancelButton, "_cancelButton");
            _cancelButton.DialogResult = DialogResult.Cancel;
            _cancelButton.Name = "_cancelButton";
            _cancelButton.UseVisualStyleBackColor = true;
            _cancelButton.Click += OnCancelButtonClick;
            // 
            // CommandDialogBase
            //
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(_helpButton);
            Controls.Add(_okButton);
            Controls.Add(_cancelButton);
            HelpButton = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CommandDialogBase";
            ShowIcon = false;
            ResumeLayout(false);
        }

        public CommandDialogBase()
        {
            InitializeComponent();
        }

        public SmartHelpProvider HelpProvider
        {
            get { return _helpProvider; }
        }

        /// <summary>
        /// Help Id value
        /// </summary>
        public virtual int HelpId
        {
            get { return 0;}
        }
        /// <summary>
        /// OkClick
        /// </summary>
        /// <param name="args"></param>
        public virtual void OkClick(CancelEventArgs args)
        {
        }
        /// <summary>
        /// CancelClick
        /// </summary>
        /// <param name="args"></param>
        public virtual void CancelClick(CancelEventArgs args)
        {
        }
        
        private void OnHelpButtonClick(object sender,System.EventArgs e)
        {
            // Opens the help topic for HelpId with this form as the owner window.
            global::IxdaVan.HelpService.Instance.ShowHelpTopicById(this, HelpId);
        }

        private void OnOkButtonClick(object sender, System.EventArgs e)
        {
            // A fresh argument object per click, with Cancel initially false, lets OkClick veto
            // closing.
            var args = new CancelEventArgs();
            OkClick(args);
            if (args.Cancel)
            {
                return;
            }
            // DialogResult is set before Close so a caller of ShowDialog reads OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnCancelButtonClick(object sender, System.EventArgs e)
        {
            var args = new CancelEventArgs();
            CancelClick(args);
            if (args.Cancel)
            {
                return;
            }
            // Reached only when CancelClick leaves Cancel false.
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
