/*
 * A Windows Forms panel that edits one application schema information record: a citation
 * sub-panel, four text fields, an image preview, and a byte buffer holding a software development
 * file. SetMetadata fills the controls from a record, and GetMetadata builds a new record from
 * them. The graphic travels through the preview's Image, while the file bytes are copied into and
 * out of _schemaData. The Browse and Save buttons load files into these buffers or write them back
 * out, asking before they overwrite. SubscribeToChangeData attaches one handler to every editable
 * input, and Cleanup empties the panel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

using Metadata.Standards.NAP.AL;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels {
	public class MD_ApplicationSchemaInformationPanel : UserControl {
		/// <summary>
		/// Maps a file extension to an encoder, ignoring case, for SaveGraphicsFile. For example,
		/// "chart.JPG" is saved as Jpeg, and an extension missing from this table means nothing is
		/// written.
		/// </summary>
		static readonly Dictionary<string, ImageFormat> _ImageFormats = new Dictionary<string, ImageFormat>(StringComparer.InvariantCultureIgnoreCase) {
			{ ".bmp", ImageFormat.Bmp },
			{ ".jpg", ImageFormat.Jpeg },
			{ ".jpeg", ImageFormat.Jpeg },
			{ ".jpe", ImageFormat.Jpeg },
			{ ".jfif", ImageFormat.Jpeg },
			{ ".gif", ImageFormat.Gif },
			{ ".png", ImageFormat.Png },
			{ ".tif", ImageFormat.Tiff },
			{ ".tiff", ImageFormat.Tiff },
		};

		/// <summary>
		/// This is an empty array after SetMetadata receives a record with no file, and null after
		/// Cleanup or a failed read. GetMetadata and SaveSchemaFile treat both as "no file".
		/// </summary>
		private byte[] _schemaData;
		/// <summary>
		/// Only BrowseGraphicsFile fills this; SetMetadata leaves it alone. SaveGraphicsFile needs
		/// it to be non-empty as well as an image being shown.
		/// </summary>
		private byte[] _GraphicsData;

		private IContainer components = null;
		private CI_CitationPanel cI_CitationControl1;
		private GroupBox nameGroupBox;
		private Label schemaLanguageLabel;
		private Label constraintLanguageLabel;
		private Label schemaAsciiLabel;
		private TextBox schemaLanguage;
		private TextBox constraintLanguage;
		private TextBox schemacontent;
		private Label schemaDataFormatLabel;
		private TextBox schemaDataFormat;
		private PictureBox graphicsViewer;
		private Label graphicsFileLabel;
		private Label schemaFileLabel;
		private TextBox schemaFile;
		private Button browseSchemaFileButton;
		private Button saveSchemaFileButton;
		private Button browseGraphicsFileButton;
		private Button saveGraphicsFileButton;

		public MD_ApplicationSchemaInformationPanel() {
			InitializeComponent();
		}

		public event EventHandler GraphicsFileChanged;
		protected void RaiseGraphicsFileChangedEvent() {
			// The delegate is copied to a local, so a handler removed between the check and the
			// call cannot leave a null to invoke.
			EventHandler e = this.GraphicsFileChanged;
			if (e != null)
				e(this, EventArgs.Empty);
		}

		public event EventHandler SoftwareDevelopmentFileChanged;
		protected void RaiseSoftwareDevelopmentFileChangedEvent() {
			EventHandler e = this.SoftwareDevelopmentFileChanged;
			if (e != null)
				e(this, EventArgs.Empty);
		}

		public void SetMetadata(MD_ApplicationSchemaInformation data) {
			// A null record leaves every control as it was.
			if (data == null)
				return;
			cI_CitationControl1.SetMetadata(data.Name);
			schemaLanguage.Text = data.SchemaLanguage;
			constraintLanguage.Text = data.ConstraintLanguage;
			schemacontent.Text = data.SchemaAscii;
			Image img = null;
			// A missing or zero-length graphic sets the preview to null, which clears any earlier
			// image.
			if ((data.GraphicsFile != null) && (data.GraphicsFile.Value.Length > 0))
				using (MemoryStream stream = new MemoryStream(data.GraphicsFile.Value))
					img = Image.FromStream(stream);
			graphicsViewer.Image = img;
			if ((data.SoftwareDevelopmentFile != null) && (data.SoftwareDevelopmentFile.Value.Length > 0)) {
				// The bytes are copied so that later changes to the record's array do not reach
				// the panel's buffer.
				_schemaData = new byte[data.SoftwareDevelopmentFile.Value.Length];
				Array.Copy(data.SoftwareDevelopmentFile.Value, _schemaData, data.SoftwareDevelopmentFile.Value.Length);
			} else {
				_schemaData = new byte[0];
				schemaFile.Text = string.Empty;
			}
			schemaDataFormat.Text = data.SoftwareDevelopmentFileFormat;
		}

		public MD_ApplicationSchemaInformation GetMetadata() {
			MD_ApplicationSchemaInformation result = new MD_ApplicationSchemaInformation();
			result.Name = cI_CitationControl1.GetMetadata();
			result.SchemaLanguage = schemaLanguage.Text;
			result.ConstraintLanguage = constraintLanguage.Text;
			result.SchemaAscii = schemacontent.Text;
			// The graphic is re-encoded from the displayed image through a temporary file. Its
			// bytes, not the originally loaded file, become the record's GraphicsFile.
			if (graphicsViewer.Image != null) {
				string tempGraphicsFile = Path.GetTempFileName();
				graphicsViewer.Image.Save(tempGraphicsFile);
				result.GraphicsFile = File.ReadAllBytes(tempGraphicsFile);
				File.Delete(tempGraphicsFile);
			}
			// When the buffer is null or empty, the result's SoftwareDevelopmentFile stays unset.
			if ((_schemaData != null) && (_schemaData.Length > 0)) {
				byte[] values = new byte[_schemaData.Length];
				Array.Copy(_schemaData, values, _schemaData.Length);
				result.SoftwareDevelopmentFile = values;
			}
			result.SoftwareDevelopmentFileFormat = schemaDataFormat.Text;
			return result;
		}

		public void InitHelpProvider(HelpProvider helper) {
			if (helper == null)
				throw new ArgumentNullException("helper");
		}

		/// <summary>
		/// The buffers are set to null rather than empty; every reader checks for both.
		/// </summary>
		public void Cleanup() {
			cI_CitationControl1.Cleanup();
			schemaLanguage.Text =
				constraintLanguage.Text =
				schemacontent.Text =
				schemaDataFormat.Text =
				schemaFile.Text = string.Empty;
			graphicsViewer.Image = null;
			_GraphicsData = null;
			_schemaData = null;
		}

		/// <summary>
		/// The same handler is added to all sources without removing any earlier one. Calling this
		/// twice makes each change fire the handler twice.
		/// </summary>
		public void SubscribeToChangeData(EventHandler handler) {
			cI_CitationControl1.SubscribeToChangeData(handler);
			this.GraphicsFileChanged += handler;
			this.SoftwareDevelopmentFileChanged += handler;
			schemaLanguage.TextChanged += handler;
			constraintLanguage.TextChanged += handler;
			schemacontent.TextChanged += handler;
			schemaDataFormat.TextChanged += handler;
		}

		#region GraphicsFile
		void BrowseGraphicsFile(object sender, EventArgs e) {
			string filename = null;
			using (OpenFileDialog dlg = new OpenFileDialog()) {
				dlg.Filter = "Images|*.bmp;*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.png;*.tif;*.tiff|All files|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}
			// Any failure while reading or decoding clears both the buffer and the preview, and
			// the change event is not raised.
			try {
				_GraphicsData = File.ReadAllBytes(filename);
				using (MemoryStream stream = new MemoryStream(_GraphicsData)) {
					Image img = Image.FromStream(stream);
					graphicsViewer.Image = img;
				}
				this.RaiseGraphicsFileChangedEvent();
			} catch {
				_GraphicsData =
					null;
				graphicsViewer.Image = null;
			}
		}
		void SaveGraphicsFile(object sender, EventArgs e) {
			// Nothing is saved unless an image was loaded through Browse in this panel.
			if ((_GraphicsData == null) || (_GraphicsData.Length == 0))
				return;
			Image img = graphicsViewer.Image;
			if (img == null)
				return;
			string filename = null;
			using (SaveFileDialog dlg = new SaveFileDialog()) {
				dlg.Filter = "Images|*.bmp;*.jpg;*.jpeg;*.jpe;*.jfif;*.gif;*.png;*.tif;*.tiff|All files|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}
			// An existing file is deleted only after the user answers Yes. If the delete fails, an
			// error box is shown and nothing is written.
			if (File.Exists(filename)) {
				if (MessageBox.Show(
						this,
						string.Format(Resources.LocalizedText089, filename),
						Resources.cdt,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question
					) != DialogResult.Yes)
					return;
				try {
					File.Delete(filename);
				} catch {
					MessageBox.Show(
							this,
							string.Format(Resources.LocalizedText088, filename),
							Resources.cdt,
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand
						);
					return;
				}
			}
			// GetExtension includes the dot, such as ".png", which matches the table keys. A name
			// with no extension yields an empty string, so nothing is saved.
			string extension = Path.GetExtension(filename);
			if (!_ImageFormats.ContainsKey(extension))
				return;
			// The displayed image is written in the format chosen by the extension, not as the
			// bytes that were originally read.
			img.Save(filename, _ImageFormats[extension]);
		}
		#endregion

		#region schemaFile
		void BrowseSchemaFile(object sender, EventArgs e) {
			string filename = null;
			using (OpenFileDialog dlg = new OpenFileDialog()) {
				dlg.Filter = "Schema Files|*.xsd|All files|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}
			// The file is kept as raw bytes and is not parsed. If the read fails, the buffer
			// becomes null and the path box keeps its previous text.
			try {
				_schemaData = File.ReadAllBytes(filename);
				schemaFile.Text = filename;
				this.RaiseSoftwareDevelopmentFileChangedEvent();
			} catch {
				_schemaData = null;
			}
		}
		void SaveSchemaFile(object sender, EventArgs e) {
			// Saving only happens when there are bytes to write.
			if ((_schemaData == null) || (_schemaData.Length <= 0))
				return;
			string filename = null;
			using (SaveFileDialog dlg = new SaveFileDialog()) {
				dlg.Filter = "Schema Files|*.xsd|All files|*.*";
				if (dlg.ShowDialog(this) != DialogResult.OK)
					return;
				filename = dlg.FileName;
			}
			if (File.Exists(filename)) {
				if (MessageBox.Show(
						this,
						string.Format(Resources.LocalizedText089, filename),
						Resources.cdt,
						MessageBoxButtons.YesNo,
						MessageBoxIcon.Question
					) != DialogResult.Yes)
					return;
				try {
					File.Delete(filename);
				} catch {
					MessageBox.Show(
							this,
							string.Format(Resources.LocalizedText088, filename),
							Resources.cdt,
							MessageBoxButtons.OK,
							MessageBoxIcon.Hand
						);
					return;
				}
			}
			// The buffer is written unchanged, so the saved file matches the loaded one byte for
			// byte.
			File.WriteAllBytes(filename, _schemaData);
		}
		#endregion

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null))
				components.Dispose();
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// The controls are stacked in one column with fixed y positions. Only the four buttons are
		/// connected here, to the Browse and Save handlers above.
		/// </summary>
		private void InitializeComponent() {
			this.nameGroupBox = new GroupBox();
			this.cI_CitationControl1 = new CI_CitationPanel();
			this.schemaLanguageLabel = new Label();
			this.constraintLanguageLabel = new Label();
			this.schemaAsciiLabel = new Label();
			this.schemaLanguage = new TextBox();
			this.constraintLanguage = new TextBox();
			this.schemacontent = new TextBox();
			this.schemaDataFormatLabel = new Label();
			this.schemaDataFormat = new TextBox();
			this.graphicsViewer = new PictureBox();
			this.graphicsFileLabel = new Label();
			this.schemaFileLabel = new Label();
			this.schemaFile = new TextBox();
			this.browseSchemaFileButton = new Button();
			this.saveSchemaFileButton = new Button();
			this.browseGraphicsFileButton = new Button();
			this.saveGraphicsFileButton = new Button();
			this.nameGroupBox.SuspendLayout();
			((ISupportInitialize)this.graphicsViewer).BeginInit();
			this.SuspendLayout();
			// 
			// nameGroupBox
			// 
			this.nameGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.nameGroupBox.Controls.Add(this.cI_CitationControl1);
			this.nameGroupBox.Location = new Point(3, 3);
			this.nameGroupBox.Name = "nameGroupBox";
			this.nameGroupBox.Size = new Size(404, 303);
			this.nameGroupBox.TabIndex = 0;
			this.nameGroupBox.TabStop = false;
			this.nameGroupBox.Text = "Name";
			// 
			// cI_CitationControl1
			// 
			this.cI_CitationControl1.Dock = DockStyle.Fill;
			this.cI_CitationControl1.Location = new Point(3, 16);
			this.cI_CitationControl1.Name = "cI_CitationControl1";
			this.cI_CitationControl1.Padding = new Padding(2);
			this.cI_CitationControl1.Size = new Size(398, 284);
			this.cI_CitationControl1.TabIndex = 0;
			// 
			// schemaLanguageLabel
			// 
			this.schemaLanguageLabel.AutoSize = true;
			this.schemaLanguageLabel.Location = new Point(3, 309);
			this.schemaLanguageLabel.Name = "schemaLanguageLabel";
			this.schemaLanguageLabel.Size = new Size(100, 13);
			this.schemaLanguageLabel.TabIndex = 1;
			this.schemaLanguageLabel.Text = "Schema language:";
			// 
			// constraintLanguageLabel
			// 
			this.constraintLanguageLabel.AutoSize = true;
			this.constraintLanguageLabel.Location = new Point(3, 348);
			this.constraintLanguageLabel.Name = "constraintLanguageLabel";
			this.constraintLanguageLabel.Size = new Size(108, 13);
			this.constraintLanguageLabel.TabIndex = 3;
			this.constraintLanguageLabel.Text = "Constraint language:";
			// 
			// schemaAsciiLabel
			// 
			this.schemaAsciiLabel.AutoSize = true;
			this.schemaAsciiLabel.Location = new Point(3, 387);
			this.schemaAsciiLabel.Name = "schemaAsciiLabel";
			this.schemaAsciiLabel.Size = new Size(79, 13);
			this.schemaAsciiLabel.TabIndex = 5;
			this.schemaAsciiLabel.Text = "Schema ASCII:";
			// 
			// schemaLanguage
			// 
			this.schemaLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.schemaLanguage.Location = new Point(3, 325);
			this.schemaLanguage.Name = "schemaLanguage";
			this.schemaLanguage.Size = new Size(404, 20);
			this.schemaLanguage.TabIndex = 2;
			// 
			// constraintLanguage
			// 
			this.constraintLanguage.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.constraintLanguage.Location = new Point(3, 364);
			this.constraintLanguage.Name = "constraintLanguage";
			this.constraintLanguage.Size = new Size(404, 20);
			this.constraintLanguage.TabIndex = 4;
			// 
			// schemacontent
			// 
			this.schemacontent.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.schemacontent.Location = new Point(3, 403);
			this.schemacontent.Name = "schemacontent";
			this.schemacontent.Size = new Size(404, 20);
			this.schemacontent.TabIndex = 6;
			// 
			// schemaDataFormatLabel
			// 
			this.schemaDataFormatLabel.AutoSize = true;
			this.schemaDataFormatLabel.Location = new Point(3, 619);
			this.schemaDataFormatLabel.Name = "schemaDataFormatLabel";
			this.schemaDataFormatLabel.Size = new Size(172, 13);
			this.schemaDataFormatLabel.TabIndex = 14;
			this.schemaDataFormatLabel.Text = "Software development file format:";
			// 
			// schemaDataFormat
			// 
			this.schemaDataFormat.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.schemaDataFormat.Location = new Point(3, 635);
			this.schemaDataFormat.Name = "schemaDataFormat";
			this.schemaDataFormat.Size = new Size(404, 20);
			this.schemaDataFormat.TabIndex = 15;
			// 
			// graphicsViewer
			// 
			this.graphicsViewer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.graphicsViewer.BackgroundImageLayout = ImageLayout.None;
			this.graphicsViewer.Location = new Point(3, 442);
			this.graphicsViewer.Name = "graphicsViewer";
			this.graphicsViewer.Size = new Size(404, 121);
			this.graphicsViewer.SizeMode = PictureBoxSizeMode.StretchImage;
			this.graphicsViewer.TabIndex = 10;
			this.graphicsViewer.TabStop = false;
			// 
			// graphicsFileLabel
			// 
			this.graphicsFileLabel.AutoSize = true;
			this.graphicsFileLabel.Location = new Point(3, 426);
			this.graphicsFileLabel.Name = "graphicsFileLabel";
			this.graphicsFileLabel.Size = new Size(71, 13);
			this.graphicsFileLabel.TabIndex = 7;
			this.graphicsFileLabel.Text = "Graphics file:";
			// 
			// schemaFileLabel
			// 
			this.schemaFileLabel.AutoSize = true;
			this.schemaFileLabel.Location = new Point(3, 580);
			this.schemaFileLabel.Name = "schemaFileLabel";
			this.schemaFileLabel.Size = new Size(137, 13);
			this.schemaFileLabel.TabIndex = 10;
			this.schemaFileLabel.Text = "Software development file:";
			// 
			// schemaFile
			// 
			this.schemaFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.schemaFile.Location = new Point(6, 596);
			this.schemaFile.Name = "schemaFile";
			this.schemaFile.ReadOnly = true;
			this.schemaFile.Size = new Size(289, 20);
			this.schemaFile.TabIndex = 11;
			// 
			// browseSchemaFileButton
			// 
			this.browseSchemaFileButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.browseSchemaFileButton.Location = new Point(301, 595);
			this.browseSchemaFileButton.Name = "browseSchemaFileButton";
			this.browseSchemaFileButton.Size = new Size(50, 20);
			this.browseSchemaFileButton.TabIndex = 12;
			this.browseSchemaFileButton.Text = "Browse";
			this.browseSchemaFileButton.UseVisualStyleBackColor = true;
			this.browseSchemaFileButton.Click += new EventHandler(this.BrowseSchemaFile);
			// 
			// saveSchemaFileButton
			// 
			this.saveSchemaFileButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.saveSchemaFileButton.Location = new Point(357, 595);
			this.saveSchemaFileButton.Name = "saveSchemaFileButton";
			this.saveSchemaFileButton.Size = new Size(50, 20);
			this.saveSchemaFileButton.TabIndex = 13;
			this.saveSchemaFileButton.Text = "Save";
			this.saveSchemaFileButton.UseVisualStyleBackColor = true;
			this.saveSchemaFileButton.Click += new EventHandler(this.SaveSchemaFile);
			// 
			// browseGraphicsFileButton
			// 
			this.browseGraphicsFileButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.browseGraphicsFileButton.Location = new Point(301, 569);
			this.browseGraphicsFileButton.Name = "browseGraphicsFileButton";
			this.browseGraphicsFileButton.Size = new Size(50, 20);
			this.browseGraphicsFileButton.TabIndex = 8;
			this.browseGraphicsFileButton.Text = "Browse";
			this.browseGraphicsFileButton.UseVisualStyleBackColor = true;
			this.browseGraphicsFileButton.Click += new EventHandler(this.BrowseGraphicsFile);
			// 
			// saveGraphicsFileButton
			// 
			this.saveGraphicsFileButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.saveGraphicsFileButton.Location = new Point(357, 569);
			this.saveGraphicsFileButton.Name = "saveGraphicsFileButton";
			this.saveGraphicsFileButton.Size = new Size(50, 20);
			this.saveGraphicsFileButton.TabIndex = 9;
			this.saveGraphicsFileButton.Text = "Save";
			this.saveGraphicsFileButton.UseVisualStyleBackColor = true;
			this.saveGraphicsFileButton.Click += new EventHandler(this.SaveGraphicsFile);
			// 
			// MD_ApplicationSchemaInformationPanel
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.graphicsViewer);
			this.Controls.Add(this.saveGraphicsFileButton);
			this.Controls.Add(this.browseGraphicsFileButton);
			this.Controls.Add(this.saveSchemaFileButton);
			this.Controls.Add(this.browseSchemaFileButton);
			this.Controls.Add(this.schemaFile);
			this.Controls.Add(this.schemaFileLabel);
			this.Controls.Add(this.graphicsFileLabel);
			this.Controls.Add(this.schemaDataFormat);
			this.Controls.Add(this.schemaDataFormatLabel);
			this.Controls.Add(this.schemacontent);
			this.Controls.Add(this.constraintLanguage);
			this.Controls.Add(this.schemaLanguage);
			this.Controls.Add(this.schemaAsciiLabel);
			this.Controls.Add(this.constraintLanguageLabel);
			this.Controls.Add(this.schemaLanguageLabel);
			this.Controls.Add(this.nameGroupBox);
			this.Name = "MD_ApplicationSchemaInformationPanel";
			this.Size = new Size(410, 659);
			this.nameGroupBox.ResumeLayout(false);
			((ISupportInitialize)this.graphicsViewer).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
