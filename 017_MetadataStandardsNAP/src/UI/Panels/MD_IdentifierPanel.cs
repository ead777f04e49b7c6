using Metadata.Standards.NAP.UI;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;

namespace Metadata.Standards.NAP.UI.Panels
{
	/// <summary>
	/// Class to show the approrpiate UI relating to the MD_Identifier element of the NAP Metadata Standard.
	/// </summary>
	/// <notes>
	/// Class is in the Standards folder for ease of future updates
	/// </notes>
	public class MD_IdentifierPanel : UserControl
	{
		private CI_CitationPanel mCitationPanel;
		private YesNoForm mCitationForm;
		private EventHandler mDataChangedWatcher;

		public MD_IdentifierPanel()
		{
			InitializeComponent();
		}
        
		/// <summary>
		/// Set whether to hide or show the authority control
		/// </summary>
		public bool AllowAuthority
		{
			get { return mBtnAuthority.Enabled; }
			set
			{
				mBtnAuthority.Enabled = value;
				mBtnAuthority.Visible = value;
				mTxtAuthority.Enabled = value;
				mLblAuthority.Visible = value;
				
				// refresh the panel after the controls were hidden or shown
				this.Invalidate();
			}
		}

		/// <summary>
		/// Create the Citation panel and form
		/// </summary>
		void CreateCitationForms()
		{
            mCitationPanel = new CI_CitationPanel();
            mCitationForm = IxdaVan.DialogFactory.CreateYesNoForm(mCitationPanel);
            mCitationForm.Text = Resources.MD_IdentifierPanel_AuthorityTitle;
		}

		/// <summary>
		/// set blank
		/// </summary>
		public void Cleanup()
		{
			mTxtCode.Text = string.Empty;
			mTxtAuthority.Text = string.Empty;
			mTxtAuthority.Tag = null;
		}

		/// <summary>
		/// Set to the gui the metadata values
		/// </summary>
		/// <param name="data"></param>
        public void SetMetadata(Metadata.Standards.NAP.AL.MD_Identifier data)
		{
			if (data == null)
			{
				throw new ArgumentNullException("data");
			}

			mTxtCode.Text = data.Code;

			if (AllowAuthority)
			{
				if (data.Authority != null)
				{
					mTxtAuthority.Text = data.Authority.Title;
				}

				mTxtAuthority.Tag = data.Authority;
			}
		}

		/// <summary>
		///  Get the metadata details from the gui
		/// </summary>
		/// <returns></returns>
        public Metadata.Standards.NAP.AL.MD_Identifier GetMetadata()
        {
            Metadata.Standards.NAP.AL.MD_Identifier temp = new Metadata.Standards.NAP.AL.MD_Identifier();

            temp.Code = mTxtCode.Text;

            if (AllowAuthority)
            {
                temp.Authority = mTxtAuthority.Tag as Metadata.Standards.NAP.AL.CI_Citation;
            }

            return temp;
        }

		/// <summary>
		/// Add the description and help to the help control
		/// </summary>
		/// <param name="helper"></param>
		public void InitHelpProvider(HelpProvider helper)
		{
			Gui.InitHelpText(helper, mLblCode, mTxtCode, Resources.MD_IdentifierPanel_lblCode);
			Gui.InitHelpText(helper, mLblAuthority, mTxtAuthority, Resources.MD_IdentifierPanel_mLblAuthority);
			Gui.InitHelpText(helper, mBtnAuthority, Resources.MD_IdentifierPanel_mBtnAuthority);
		}

		/// <summary>
		/// add an event handler to this panel that will fire if the data has changed
		/// </summary>
		/// <param name="handler"></param>
		public void SubscribeToChangeData(EventHandler handler)
		{
			mDataChangedWatcher = handler;

			mTxtCode.TextChanged += handler;
			mTxtAuthority.TextChanged += handler;
		}

		/// <summary>
		/// used to to create the citation forms and get the more details metadata
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		void mBtnAuthority_Click(object sender, EventArgs e)
		{
			if (!AllowAuthority)
			{
				return;
			}

			// create it if missing
			if (mTxtAuthority.Tag == null)
			{
                mTxtAuthority.Tag = new Metadata.Standards.NAP.AL.CI_Citation();
			}

			if (mCitationForm == null)
			{
				CreateCitationForms();
			}
			
			mCitationPanel.SetMetadata(mTxtAuthority.Tag as Metadata.Standards.NAP.AL.CI_Citation);

			var result = mCitationForm.ShowDialog();

			if (result == DialogResult.OK)
			{
				// ok pressed
				var temp = mCitationPanel.GetMetadata();

				// currently saved in the textbox tag
				mTxtAuthority.Tag = temp;

				// get the display from the block of data
				mTxtAuthority.Text = temp.Title;			

				if (mDataChangedWatcher != null)
				{
					mDataChangedWatcher(this, EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// validate the textbox for valid data
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void mTxtCode_Validating(object sender, CancelEventArgs e)
		{
			Validators.ValidateEmptyString(mTxtCode, ep);
		}
		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}

				if (mCitationForm != null)
				{
					mCitationForm.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_IdentifierPanel));
			this.mTxtCode = new System.Windows.Forms.TextBox();
			this.mLblCode = new System.Windows.Forms.Label();
			this.mTxtAuthority = new System.Windows.Forms.TextBox();
			this.mLblAuthority = new System.Windows.Forms.Label();
			this.mBtnAuthority = new System.Windows.Forms.Button();
			this.ep = new System.Windows.Forms.ErrorProvider(this.components);
			((System.ComponentModel.ISupportInitialize)(this.ep)).BeginInit();
			this.SuspendLayout();
			// 
			// txtCode
			// 
			resources.ApplyResources(this.mTxtCode, "mTxtCode");
			this.ep.SetIconAlignment(this.mTxtCode, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("ep.IconAlignment"))));
			this.mTxtCode.Name = "mTxtCode";
			this.mTxtCode.Validating += new System.ComponentModel.CancelEventHandler(this.mTxtCode_Validating);
			// 
			// lblCode
			// 
			resources.ApplyResources(this.mLblCode, "mLblCode");
			this.mLblCode.Name = "mLblCode";
			// 
			// txtAuthority
			// 
			resources.ApplyResources(this.mTxtAuthority, "mTxtAuthority");
			this.mTxtAuthority.Name = "mTxtAuthority";
			this.mTxtAuthority.ReadOnly = true;
			// 
			// lblAuthority
			// 
			resources.ApplyResources(this.mLblAuthority, "mLblAuthority");
			this.mLblAuthority.Name = "mLblAuthority";
			// 
			// btnAuthority
			// 
			resources.ApplyResources(this.mBtnAuthority, "mBtnAuthority");
			this.mBtnAuthority.Name = "mBtnAuthority";
			this.mBtnAuthority.UseVisualStyleBackColor = true;
			this.mBtnAuthority.Click += new System.EventHandler(this.mBtnAuthority_Click);
			// 
			// ep
			// 
			this.ep.ContainerControl = this;
			// 
			// MD_IdentifierPanel
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mBtnAuthority);
			this.Controls.Add(this.mTxtAuthority);
			this.Controls.Add(this.mLblAuthority);
			this.Controls.Add(this.mTxtCode);
			this.Controls.Add(this.mLblCode);
			this.Name = "MD_IdentifierPanel";
			((System.ComponentModel.ISupportInitialize)(this.ep)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private IContainer components;
		private TextBox mTxtCode;
		private Label mLblCode;
		private Label mLblAuthority;
		private TextBox mTxtAuthority;
		private Button mBtnAuthority;
		private ErrorProvider ep;		
	}
}
