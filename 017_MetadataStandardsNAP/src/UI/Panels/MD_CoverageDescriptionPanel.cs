/*
 * Provides a WinForms editor panel for an MD_CoverageDescription, with a text box for the
 * attribute description, a drop-down of content type codes and a nested list panel of range
 * dimensions. EditMetadata copies an object's values into these controls, and GetMetadata builds a
 * new object from them. The base class drives the panel through EditMetadataObject,
 * GetMetadataObject, ClearEditor and SubscribeToChangeData. Begin and end initialization events
 * from the nested list are passed on through this panel's own raise methods.
 */
namespace Metadata.Standards.NAP.UI.Panels
{
    using IxdaVan;
    using SoldeVik.IxdaVan;
    using Metadata.Standards.NAP.AL;
    using Metadata.Standards.NAP.General;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using SoldeVik.IxdaVan.UI.WinFormsControls;
    
    public class MD_CoverageDescriptionPanel : MD_ContentInformationPanel
    {
        public MD_CoverageDescriptionPanel()
        {
            this.InitializeComponent();
            // The combo box is filled with the content type codes here, and GetName supplies the
            // display text for each one.
            ComboBoxItem<MD_CoverageContentTypeCode.Codes>.FillComboBox(cbContentType, MD_CoverageContentTypeCode.GetName);
        }

        public override void EditMetadataObject(object md)
        {
            // When md is not an MD_CoverageDescription, the "as" cast yields null, and
            // EditMetadata then throws ArgumentNullException.
            EditMetadata(md as MD_CoverageDescription);
        }

        public override object GetMetadataObject()
        {
            return GetMetadata();
        }

        public override void ClearEditor()
        {
            tbAttrDescr.Text = string.Empty;
            // This resets the selection to the first code that was added in the constructor.
            cbContentType.SelectedIndex = 0;
            mD_RangeDimensionListPanel1.ClearListEditor();
        }

        public override void SubscribeToChangeData(EventHandler handler)
        {
            tbAttrDescr.TextChanged += handler;
            cbContentType.SelectedIndexChanged += handler;
            // The handler is also passed to the nested list panel, so changes to the dimensions
            // are reported as well.
            mD_RangeDimensionListPanel1.SubscribeToChangeData(handler);
        }

        public void EditMetadata(MD_CoverageDescription data)
        {
            if (data as MD_CoverageDescription == null) { throw new ArgumentNullException(StringDecryptor.DecodeString("", 59574)); }
            tbAttrDescr.Text = data.AttributeDescription;
            // A new item is assigned here, so the selection depends on how ComboBoxItem compares
            // with the entries already in the list.
            cbContentType.SelectedItem = new ComboBoxItem<MD_CoverageContentTypeCode.Codes>(data.ContentType.Code);
            mD_RangeDimensionListPanel1.Metadata = data.Dimension;
        }

        public MD_CoverageDescription GetMetadata()
        {
            MD_CoverageDescription data = new MD_CoverageDescription();
            data.AttributeDescription = tbAttrDescr.Text;
            // This line needs a selected item, because a null SelectedItem would fail on .Value.
            data.ContentType = new MD_CoverageContentTypeCode(((ComboBoxItem<MD_CoverageContentTypeCode.Codes>)cbContentType.SelectedItem).Value);

            // Dimension
            foreach (MD_RangeDimension dimension in this.mD_RangeDimensionListPanel1.Metadata)
                data.Dimension.Add(dimension);
            return data;
        }
        
        #region Component Designer generated code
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

        /// <summary>
        /// Required method for Designer support - do not modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MD_CoverageDescriptionPanel));
            this.label1 = new System.Windows.Forms.Label();
            this.tbAttrDescr = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbContentType = new System.Windows.Forms.ComboBox();
            this.mD_RangeDimensionListPanel1 = new MD_RangeDimensionListPanel();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 0);
            this.label1.Name = StringDecryptor.DecodeString("", 60617);
            this.label1.Size = new System.Drawing.Size(105, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = StringDecryptor.DecodeString("", 59825);
            // 
            // tbAttrDescr
            // 
            this.tbAttrDescr.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbAttrDescr.Location = new System.Drawing.Point(3, 16);
            this.tbAttrDescr.Name = StringDecryptor.DecodeString("", 58416);
            this.tbAttrDescr.Size = new System.Drawing.Size(344, 20);
            this.tbAttrDescr.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 39);
            this.label2.Name = StringDecryptor.DecodeString("", 58480);
            this.label2.Size = new System.Drawing.Size(74, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = StringDecryptor.DecodeString("", 57904);
            // 
            // cbContentType
            // 
            this.cbContentType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cbContentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbContentType.FormattingEnabled = true;
            this.cbContentType.Location = new System.Drawing.Point(3, 55);
            this.cbContentType.Name = StringDecryptor.DecodeString("", 59828);
            this.cbContentType.Size = new System.Drawing.Size(344, 21);
            this.cbContentType.TabIndex = 3;
            // 
            // mD_RangeDimensionListPanel1
            // 
            this.mD_RangeDimensionListPanel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.mD_RangeDimensionListPanel1.Location = new System.Drawing.Point(0, 82);
            this.mD_RangeDimensionListPanel1.Metadata = ((System.Collections.IEnumerable)(resources.GetObject(StringDecryptor.DecodeString("", 57641))));
            this.mD_RangeDimensionListPanel1.MinimumSize = new System.Drawing.Size(0, 463);
            this.mD_RangeDimensionListPanel1.Name = StringDecryptor.DecodeString("", 62061);
            this.mD_RangeDimensionListPanel1.Size = new System.Drawing.Size(350, 463);
            this.mD_RangeDimensionListPanel1.TabIndex = 4;
            this.mD_RangeDimensionListPanel1.BeginInitMetadata += new System.EventHandler(this.MD_RangeDimensionListPanel_BeginInitMetadata);
            this.mD_RangeDimensionListPanel1.EndInitMetadata += new System.EventHandler(this.MD_RangeDimensionListPanel_EndInitMetadata);
            // 
            // MD_CoverageDescriptionPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.mD_RangeDimensionListPanel1);
            this.Controls.Add(this.cbContentType);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbAttrDescr);
            this.Controls.Add(this.label1);
            this.Name = StringDecryptor.DecodeString("", 62977);
            this.Size = new System.Drawing.Size(350, 545);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        private IContainer components = null;
        protected Label label1;
        protected TextBox tbAttrDescr;
        protected Label label2;
        protected ComboBox cbContentType;
        protected MD_RangeDimensionListPanel mD_RangeDimensionListPanel1;

        /// <summary>
        /// Both handlers pass the nested list's initialization events on to listeners of this
        /// panel.
        /// </summary>
        private void MD_RangeDimensionListPanel_BeginInitMetadata(object sender, EventArgs e)
        {
            RaiseBeginInitMetadata();
        }

        private void MD_RangeDimensionListPanel_EndInitMetadata(object sender, EventArgs e)
        {
            RaiseEndInitMetadata();
        }
    }
}
