/*
 * Shows a dialog where the user picks a raster dataset and chooses a compression type and quality
 * for it. The Load button opens a dataset picker, stores the chosen dataset in Raster, shows its
 * full name and enables OK. A combo box bound to a fixed list of compression options backs
 * CompressionType. Changing its selection enables the quality spinner only for options that
 * support quality. CompressionQuality reads and writes that spinner within 5 to 95.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SoldeVik.Common.UI;
using ESRI.ArcGIS.Catalog;
using SoldeVik.AttributeInfo.Properties;
using System.ComponentModel;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;

namespace SoldeVik.AttributeInfo.UI
{
    internal partial class ManagedRasterLoadForm : CommandDialogBase
    {
        #region Class Members

        /// <summary>
        /// This constant hides the inherited Name property inside the class, which is why
        /// InitializeComponent assigns base.Name rather than Name.
        /// </summary>
        public const string Name = "ManagedRasterLoadForm";

        /// <summary>
        /// Each instance is one combo box entry. It pairs a display name with a compression type
        /// and says whether that type uses a quality setting.
        /// </summary>
        private class CompressionOption2
        {
            private esriRasterCompressionType type;
            private bool support;
            private string name;

            public CompressionOption2()
            {
                // The object initializers in the constructor assign Type after this runs, so this
                // value only survives for an option built without setting Type.
                this.Type = unchecked((esriRasterCompressionType)(-1));
            }


            public esriRasterCompressionType Type { get { return this.type; } set { this.type = value; } }
            public bool IsQualitySupported { get { return this.support; } set { this.support = value; } }
            public string Name { get { return this.name; } set { this.name = value; } }

            /// <summary>
            /// The combo box falls back to this when it formats an item without using
            /// DisplayMember.
            /// </summary>
            public override string ToString()
            {
                return this.Name;
            }
        }

        /// <summary>
        /// This is the combo box's data source, so its order is the order shown in the drop-down.
        /// </summary>
        private List<CompressionOption2> rasterCompressions;

        #endregion

        #region Constructors

        public ManagedRasterLoadForm()
        {
            // The list is built before InitializeComponent, but it is only bound after that call,
            // once _cbxCompression exists.
            this.rasterCompressions = new List<CompressionOption2>() {
                new CompressionOption2() { Name = TEXT_LZ77_NAME, IsQualitySupported = false, Type = esriRasterCompressionType.esriRasterCompressionLZ77 },
                new CompressionOption2() { Name = TEXT_RLE_NAME, IsQualitySupported = false, Type = esriRasterCompressionType.esriRasterCompressionRLE },
                new CompressionOption2() { Name = TEXT_JPEG_NAME, IsQualitySupported = true, Type = esriRasterCompressionType.esriRasterCompressionJPEG },
                new CompressionOption2() { Name = TEXT_JPEG2000_NAME, IsQualitySupported = true, Type = esriRasterCompressionType.esriRasterCompressionJPEG2000 }
            };

            InitializeComponent();

            // DisplayMember shows Name, and ValueMember makes SelectedValue return the enum Type.
            _cbxCompression.DisplayMember = nameof(CompressionOption2.Name);
            _cbxCompression.ValueMember = nameof(CompressionOption2.Type);
            // A non-empty data source makes the first option, LZ77, the current selection. It does
            // not support quality, so the spinner starts disabled.
            _cbxCompression.DataSource = this.rasterCompressions;
        }

        #endregion

        #region Private Properties

        private CompressionOption2 SelectedItem
        {
            get
            {
                // The cast holds because every bound item is a CompressionOption2.
                return (CompressionOption2)_cbxCompression.SelectedItem;
            }
            set
            {
                CompressionOption2 item = value;

                if (item == null)
                {
                    item = this.rasterCompressions.Find(item_ => item_.Type == esriRasterCompressionType.esriRasterCompressionNone);
                }

                _cbxCompression.SelectedItem = item;
            }
        }

        #endregion

        #region CommandDialogBase Overrides

        public override int HelpId
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Raster Dataset to load into the Managed Raster Catalog.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRasterDataset Raster { get; private set; }

        /// <summary>
        /// Raster Compression Type. Managed Raster Datasets may be compressed on disk to reduce their size.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(esriRasterCompressionType.esriRasterCompressionNone)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public esriRasterCompressionType CompressionType
        {
            get
            {
                CompressionOption2 obj = this.SelectedItem;

                // When nothing is selected, the getter reports no compression instead of returning
                // null.
                if (obj == null)
                {
                    return esriRasterCompressionType.esriRasterCompressionNone;
                }

                return obj.Type;
            }
            set
            {
                // This first rejects values outside the enum with InvalidEnumArgumentException.
                // The next check then limits defined values to the None-to-JPEG2000 span.
                if (!Enum.IsDefined(typeof(esriRasterCompressionType), value))
                {
                    throw new InvalidEnumArgumentException(nameof(this.CompressionType), (int)value, typeof(esriRasterCompressionType));
                }

                if (value < esriRasterCompressionType.esriRasterCompressionNone || value > esriRasterCompressionType.esriRasterCompressionJPEG2000)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.CompressionType), value, $"An error occurred while setting required {nameof(ManagedRasterLoadForm.CompressionType)}");
                }

                this.SelectedItem = this.rasterCompressions.Find(item => item.Type == value);
            }
        }

        /// <summary>
        /// Quality of the compressed Managed Raster Dataset on disk. Lower qualities are more highly compressed but
        /// have a higher loss of data. The default value is 75.
        /// </summary>
        [DefaultValue(typeof(decimal), "75")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int CompressionQuality
        {
            get
            {
                // The spinner holds a decimal, and the cast to int drops any fraction.
                return (int)_nudQuality.Value;
            }
            set
            {
                // These bounds match the spinner's Minimum and Maximum, so a value such as 100 is
                // refused here before it reaches the control.
                if (value < 5 || value > 95)
                {
                    throw new ArgumentOutOfRangeException(nameof(this.CompressionQuality), value, $"An error occurred while setting required {nameof(ManagedRasterLoadForm.CompressionQuality)}");
                }

                _nudQuality.Value = value;
            }
        }

        #endregion

        #region CommandDialogBase Methods

        protected override void OnClick(EventArgs e)
        {
        }

        public override void CancelClick(CancelEventArgs args)
        {
        }

        #endregion

        #region Control Event Handlers

        private void _btnLoad_Click(object sender, EventArgs e)
        {
            // The form's window handle is passed to the picker as its owner, narrowed to 32 bits.
            IntPtr handle = this.Handle;
            IGxDataset dataset;

            // If the user cancels the picker, the earlier Raster, path text and OK state all stay
            // as they were.
            if (DatasetDialogHelper.PickRasterDataset(handle.ToInt32(), out dataset) == false)
            {
                return;
            }

            _tbxInputTable.Text = ((IGxObject)dataset).FullName;

            this.Raster = (IRasterDataset)dataset.Dataset;

            // OK only becomes available after a dataset has been picked.
            _okButton.Enabled = true;
        }

        private void _cbxCompression_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no selection the null-conditional yields null, which is not true, so the
            // spinner is disabled.
            _nudQuality.Enabled = (this.SelectedItem?.IsQualitySupported == true);
        }


        #endregion

        #region Dispose Overrides

        protected override void Dispose(bool disposing)
        {
            // components is only non-null if designer components were added to it. The null check
            // avoids disposing a container that was never created.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _lblInputTable;
        private System.Windows.Forms.Label _lblCompression;
        private System.Windows.Forms.Label _lblQuality;
        private System.Windows.Forms.TextBox _tbxInputTable;
        private System.Windows.Forms.Button _btnLoad;
        /// <summary>
        /// The DropDownList style limits input to the bound options, so no free text is typed.
        /// </summary>
        private System.Windows.Forms.ComboBox _cbxCompression;
        private System.Windows.Forms.NumericUpDown _nudQuality;

        /// <summary>
        /// The layout and text come from resources. Setting CancelButton lets Escape trigger
        /// _cancelButton, whose CausesValidation is false so it works without validating other
        /// controls.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ManagedRasterLoadForm));
            this._lblInputTable = new System.Windows.Forms.Label();
            this._lblCompression = new System.Windows.Forms.Label();
            this._lblQuality = new System.Windows.Forms.Label();
            this._tbxInputTable = new System.Windows.Forms.TextBox();
            this._btnLoad = new System.Windows.Forms.Button();
            this._cbxCompression = new System.Windows.Forms.ComboBox();
            this._nudQuality = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this._nudQuality)).BeginInit();
            this.SuspendLayout();
            // 
            // _helpButton
            // 
            resources.ApplyResources(this._helpButton, "_helpButton");
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            // 
            // _cancelButton
            // 
            this._cancelButton.CausesValidation = false;
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            // 
            // _lblInputTable
            // 
            resources.ApplyResources(this._lblInputTable, "_lblInputTable");
            this._lblInputTable.Name = "_lblInputTable";
            // 
            // _lblCompression
            // 
            resources.ApplyResources(this._lblCompression, "_lblCompression");
            this._lblCompression.Name = "_lblCompression";
            // 
            // _lblQuality
            // 
            resources.ApplyResources(this._lblQuality, "_lblQuality");
            this._lblQuality.Name = "_lblQuality";
            // 
            // _tbxInputTable
            // 
            resources.ApplyResources(this._tbxInputTable, "_tbxInputTable");
            this._tbxInputTable.Name = "_tbxInputTable";
            this._tbxInputTable.ReadOnly = true;
            // 
            // _btnLoad
            // 
            resources.ApplyResources(this._btnLoad, "_btnLoad");
            this._btnLoad.Name = "_btnLoad";
            this._btnLoad.UseVisualStyleBackColor = true;
            this._btnLoad.Click += new System.EventHandler(this._btnLoad_Click);
            // 
            // _cbxCompression
            // 
            this._cbxCompression.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._cbxCompression.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._cbxCompression.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbxCompression.FormattingEnabled = true;
            resources.ApplyResources(this._cbxCompression, "_cbxCompression");
            this._cbxCompression.Name = "_cbxCompression";
            this._cbxCompression.SelectedIndexChanged += new System.EventHandler(this._cbxCompression_SelectedIndexChanged);
            // 
            // _nudQuality
            // 
            resources.ApplyResources(this._nudQuality, "_nudQuality");
            this._nudQuality.Maximum = new decimal(new int[] { 95, 0, 0, 0 });
            this._nudQuality.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this._nudQuality.Name = "_nudQuality";
            this._nudQuality.Value = new decimal(new int[] { 75, 0, 0, 0 });
            // 
            // ManagedRasterLoadForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.CancelButton = this._cancelButton;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._nudQuality);
            this.Controls.Add(this._cbxCompression);
            this.Controls.Add(this._btnLoad);
            this.Controls.Add(this._tbxInputTable);
            this.Controls.Add(this._lblQuality);
            this.Controls.Add(this._lblCompression);
            this.Controls.Add(this._lblInputTable);
            base.Name = "ManagedRasterLoadForm";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Controls.SetChildIndex(this._cancelButton, 0);
            this.Controls.SetChildIndex(this._okButton, 0);
            this.Controls.SetChildIndex(this._helpButton, 0);
            this.Controls.SetChildIndex(this._lblInputTable, 0);
            this.Controls.SetChildIndex(this._lblCompression, 0);
            this.Controls.SetChildIndex(this._lblQuality, 0);
            this.Controls.SetChildIndex(this._tbxInputTable, 0);
            this.Controls.SetChildIndex(this._btnLoad, 0);
            this.Controls.SetChildIndex(this._cbxCompression, 0);
            this.Controls.SetChildIndex(this._nudQuality, 0);
            ((System.ComponentModel.ISupportInitialize)(this._nudQuality)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
