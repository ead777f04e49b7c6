using System.Windows.Forms;

namespace Metadata.Standards.NAP.UI.Panels
{
    partial class MD_ContentInformationListPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MD_ContentInformationListPanel));
            editor = new MD_ContentInformationListEditorPanel();
            SuspendLayout();
            // 
            // editor
            // 
            editor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            editor.Location = new System.Drawing.Point(3, 3);
            editor.Metadata = ((System.Collections.IEnumerable)(resources.GetObject("editor.Metadata")));
            editor.Name = "editor";
            editor.Size = new System.Drawing.Size(444, 1160);
            editor.TabIndex = 0;
            editor.EndInitMetadata += new System.EventHandler(Editor_EndInitMetadata);
            editor.BeginInitMetadata += new System.EventHandler(Editor_BeginInitMetadata);
            // 
            // MD_ContentInformationListPanel
            // 
            Controls.Add(editor);
            Name = "MD_ContentInformationListPanel";
            Size = new System.Drawing.Size(450, 1166);
            ResumeLayout(false);
        }

        private MD_ContentInformationListEditorPanel editor;

        #endregion

    }
}
