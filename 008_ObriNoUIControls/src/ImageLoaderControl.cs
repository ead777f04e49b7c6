/*
 * A user control that loads an image from a file the user picks, previews it, and can save it back
 * out or clear it. It holds two separate images. The first is _image, the untouched copy that
 * Image returns and Save writes. The second is the picture box's own copy, on which the chosen
 * transparent colour is applied. Each load, assignment and clear disposes both images before new
 * ones are set, and disposing the control disposes _image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace ObriNo.UI.Controls
{
	public class ImageLoaderControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		private OpenFileDialog _openFileDialog;
		private Button _loadImageButton;
		private Button _cleanImageButton;
		private ChessPictureBox _pictureBox;
		private ToolTip toolTip1;
		private Button _saveButton;
		private SaveFileDialog _saveFileDialog;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				DisposeImageField();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageLoaderControl));
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._loadImageButton = new System.Windows.Forms.Button();
			this._cleanImageButton = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._saveButton = new System.Windows.Forms.Button();
			this._saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			this._pictureBox = new Controls.ChessPictureBox();
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// _openFileDialog
			// 
			this._openFileDialog.Filter = "Images|*.bmp;*.gif;*.jpg;*.jpeg;*.tiff;*.png|All files|*.*";
			// 
			// _loadImageButton
			// 
			this._loadImageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._loadImageButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_loadImageButton.BackgroundImage")));
			this._loadImageButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this._loadImageButton.Location = new System.Drawing.Point(3, 185);
			this._loadImageButton.Name = "_loadImageButton";
			this._loadImageButton.Size = new System.Drawing.Size(32, 32);
			this._loadImageButton.TabIndex = 1;
			this.toolTip1.SetToolTip(this._loadImageButton, "Load image from a file");
			this._loadImageButton.UseVisualStyleBackColor = true;
			this._loadImageButton.Click += new System.EventHandler(this.LoadImageButton_Click);
			// 
			// _cleanImageButton
			// 
			this._cleanImageButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._cleanImageButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_cleanImageButton.BackgroundImage")));
			this._cleanImageButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this._cleanImageButton.Location = new System.Drawing.Point(79, 185);
			this._cleanImageButton.Name = "_cleanImageButton";
			this._cleanImageButton.Size = new System.Drawing.Size(32, 32);
			this._cleanImageButton.TabIndex = 2;
			this.toolTip1.SetToolTip(this._cleanImageButton, "Remove loaded image");
			this._cleanImageButton.UseVisualStyleBackColor = true;
			this._cleanImageButton.Click += new System.EventHandler(this.CleanImageButton_Click);
			// 
			// _saveButton
			// 
			this._saveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this._saveButton.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("_saveButton.BackgroundImage")));
			this._saveButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
			this._saveButton.Location = new System.Drawing.Point(41, 185);
			this._saveButton.Name = "_saveButton";
			this._saveButton.Size = new System.Drawing.Size(32, 32);
			this._saveButton.TabIndex = 3;
			this.toolTip1.SetToolTip(this._saveButton, "Remove loaded image");
			this._saveButton.UseVisualStyleBackColor = true;
			this._saveButton.Click += new System.EventHandler(this.SaveButton_Click);
			// 
			// _saveFileDialog
			// 
			this._saveFileDialog.Filter = "Bitmap|*.bmp|JPEG|*.jpg|GIF|*.gif|TIFF|*.tiff|PNG|*.png";
			// 
			// _pictureBox
			// 
			this._pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this._pictureBox.BackColor = System.Drawing.Color.Transparent;
			this._pictureBox.BlackRectColor = System.Drawing.Color.DimGray;
			this._pictureBox.Location = new System.Drawing.Point(3, 3);
			this._pictureBox.Name = "_pictureBox";
			this._pictureBox.Size = new System.Drawing.Size(184, 176);
			this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this._pictureBox.TabIndex = 0;
			this._pictureBox.TabStop = false;
			this.toolTip1.SetToolTip(this._pictureBox, "Loaded image\'s preview");
			this._pictureBox.WhiteRectColor = System.Drawing.Color.WhiteSmoke;
			// 
			// ImageLoaderControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._saveButton);
			this.Controls.Add(this._cleanImageButton);
			this.Controls.Add(this._loadImageButton);
			this.Controls.Add(this._pictureBox);
			this.Name = "ImageLoaderControl";
			this.Size = new System.Drawing.Size(190, 220);
			((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		public Image Image
		{
			get
			{
				//never return internal field
				if (_image == null)
				{
					return null;
				}
				// The caller receives a clone, so it owns and must dispose that clone and cannot
				// alter the stored image.
				return (Image)_image.Clone();
			}
			set
			{
				DisposeImageField();
				DisposePictureBoxImage();

				if (value == null)
				{
					return;
				}

				// Both copies are cloned from value, so the caller keeps ownership of the object
				// passed in. The preview copy is cast to Bitmap, so value must be a bitmap image.
				// Assigning null clears the control without raising ImageRemoved.
				_image = (Image)value.Clone();
				_pictureBox.Image = (Image)value.Clone();
				((Bitmap)_pictureBox.Image).MakeTransparent(_transperentColor);
			}
		}

		private Color _transperentColor;
        private System.Drawing.Image _image;

		public event EventHandler ImageLoaded;
		public event EventHandler ImageRemoved;

		public ImageLoaderControl()
		{
			InitializeComponent();
            _image = null;
			_transperentColor = Color.Transparent;
			_pictureBox.BackgroundImage = null;
		}

		public void SetTransparentColor(Color color)
		{
			_transperentColor = color;

			if (_image == null)
			{
				return;
			}

			_transperentColor = color;

			DisposePictureBoxImage();

			// The preview is rebuilt from a fresh clone of the original, so a previously chosen
			// transparent colour does not stay transparent.
			Bitmap image = (Bitmap)_image.Clone();
			image.MakeTransparent(_transperentColor);
            _pictureBox.Image = image;
			_pictureBox.Invalidate();
		}

		public void SetBackColor(Color color)
		{
			_pictureBox.BackColor = color;
		}

		protected void OnImageLoaded(EventArgs e)
		{
			EventHandler temp = ImageLoaded;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		protected void OnImageRemoved(EventArgs e)
		{
			EventHandler temp = ImageRemoved;
			if (temp != null)
			{
				temp(this, e);
			}
		}

		private void LoadImageButton_Click(object sender, EventArgs e)
		{
			if (_openFileDialog.ShowDialog() == DialogResult.OK)
			{
                DisposeImageField();
				DisposePictureBoxImage();

				try
				{
					using (Stream stream = _openFileDialog.OpenFile())
					{
						_image = Image.FromStream(stream);
						_image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
						_image.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
					}
					
					_pictureBox.Image = (Image)_image.Clone();
					((Bitmap)_pictureBox.Image).MakeTransparent(_transperentColor);

					OnImageLoaded(EventArgs.Empty);
				}
				catch (Exception ex)
				{
					// A file that cannot be read is only traced; ImageLoaded is not raised.
					Trace.TraceError(ex.Message + Environment.NewLine + ex.StackTrace);
				}
			}
		}

		private void SaveButton_Click(object sender, EventArgs e)
		{
			if (_image == null)
			{
				return;
			}

			if (_saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				using (Stream stream = _saveFileDialog.OpenFile())
				{
					// FilterIndex is 1-based and follows the order of the save dialog's filter:
					// Bitmap, JPEG, GIF, TIFF, PNG.
					switch (_saveFileDialog.FilterIndex)
					{
						case 1:
							_image.Save(stream, ImageFormat.Bmp);
							break;
						case 2:
							_image.Save(stream, ImageFormat.Jpeg);
							break;
						case 3:
							_image.Save(stream, ImageFormat.Gif);
							break;
						case 4:
							_image.Save(stream, ImageFormat.Tiff);
							break;
						case 5:
							_image.Save(stream, ImageFormat.Png);
							break;
					}
				}
			}
		}

		private void CleanImageButton_Click(object sender, EventArgs e)
		{
			DisposeImageField();
			DisposePictureBoxImage();

			OnImageRemoved(EventArgs.Empty);
		}

		private void DisposeImageField()
		{		
			if (_image != null)
			{
				_image.Dispose();
				_image = null;
			}
		}

		private void DisposePictureBoxImage()
		{
			if (_pictureBox.Image != null)
			{
				Image temp = _pictureBox.Image;

				// The box is cleared before the image is disposed, so it is never left holding a
				// disposed image.
				_pictureBox.Image = null;
				temp.Dispose();
			}
		}
	}
}
