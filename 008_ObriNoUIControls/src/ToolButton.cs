/*
 * A Button that shows, above its text, a bitmap chosen from a BitmapList according to its own
 * size. The choice is recomputed when the handle is created, when the button is resized and when
 * the list is replaced. An empty or null list clears the image.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ObriNo.UI.Controls
{
    public class ToolButton : Button
    {
		private const int _BORDER_SIZE = 5;

		private BitmapList _imageList;

        public BitmapList Images
        {
            get { return _imageList; }
            set
            {
                _imageList = value;

                UpdateImage();
                this.Invalidate();
            }
        }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			this.ImageAlign = ContentAlignment.TopCenter;
			this.TextAlign = ContentAlignment.BottomCenter;

			UpdateImage();
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			UpdateImage();
		}

		#region .. Implementation ..
		private void UpdateImage()
		{
			if (_imageList == null || _imageList.Images.Count <= 0)
			{
				this.Image = null;
				return;
			}

			Bitmap bitmap = _imageList.Images[0];

			// The scan follows list order and stops at the first bitmap larger than the button
			// minus a 5-pixel margin, so it picks the last bitmap before that one; if the first
			// bitmap already fails the check, the first is still used.
			foreach (Bitmap chekingBitmp in _imageList.Images)
			{
				if (chekingBitmp.Width > (this.Width - _BORDER_SIZE) || chekingBitmp.Height > (this.Height - _BORDER_SIZE))
					break;

				bitmap = chekingBitmp;
			}

			if (!ReferenceEquals(this.Image, bitmap))
				this.Image = bitmap;
		}
		#endregion
	}
}
