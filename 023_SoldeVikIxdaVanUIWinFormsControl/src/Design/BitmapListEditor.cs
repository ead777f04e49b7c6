using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using ObriNo.UI.Controls.Properties;

namespace SoldeVik.IxdaVan.UI.WinFormsControls.Design
{
	/// <summary>
	/// Provides editor for bitmap collection, for use as UI for <see cref="ContextMenuStrip.ImageList"/>.
	/// </summary>
	public class BitmapListEditor : System.ComponentModel.Design.CollectionEditor
	{
		#region -----[ Fields ]-----
		Bitmap[] _bitmaps;
		List<Bitmap> _editValue;
		readonly OpenFileDialog _openImageDialog;
		#endregion

		public BitmapListEditor()
			: base(typeof(List<Bitmap>))
		{
			_openImageDialog = new OpenFileDialog();
			_openImageDialog.Filter = Resources.BitmapListEditor_OpenFilter;
		}

		#region -----[ Properties and members, that related to one instance of editor ]-----
		protected override string GetDisplayText(object value)
		{
			Image image = value as Image;
			if (image == null) return base.GetDisplayText(value);
			// Items are listed by pixel size, e.g. "{Width=16, Height=16}".
			return image.Size.ToString();
		}

		/// <summary>
		/// Gets and stores the collection that will be edited.
		/// </summary>
		protected override object SetItems(object editValue, object[] value)
		{
			// A snapshot is taken only when a different list arrives. Repeated calls for the same
			// list keep the first one, so cancelling restores the state from before editing began.
			if (_editValue != editValue && editValue is List<Bitmap>)
			{
				_editValue = (List<Bitmap>)editValue;

				// Store the original values so that the user can change before making changes public.
				_bitmaps = new Bitmap[_editValue.Count];
				_editValue.CopyTo(_bitmaps);
			}
			return base.SetItems(editValue, value);
		}

		protected override object CreateInstance(Type itemType)
		{
			try
			{
				if (_openImageDialog.ShowDialog() == DialogResult.OK)
				{
					using (Stream fileStream = _openImageDialog.OpenFile())
					{
						Image image = Image.FromStream(fileStream);
						image.RotateFlip(RotateFlipType.Rotate180FlipNone);
						image.RotateFlip(RotateFlipType.Rotate180FlipNone);
						return image;
					}
				}
			}
			catch (Exception ex)
			{
				// Both file-dialog and decoding failures end up here. They are logged and shown to
				// the user rather than thrown.
				Trace.TraceError(ex.ToString());
				MessageBox.Show(
					Resources.BitmapListEditor_ErrorMessage,
					Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Null when the user dismisses the file dialog or the image cannot be loaded.
			return null;
		}

		protected override bool CanSelectMultipleInstances()
		{
			// Specifies that only one instance of the item can be selected
			// at a time in the editor.
			return false;
		}

		protected override Type CreateCollectionItemType()
		{
			return typeof(Bitmap);
		}

		/// <summary>
		/// Discards user-made changes.
		/// </summary>
		protected override void CancelChanges()
		{
			if (_editValue != null)
			{
				// Restores the snapshot into the same list instance, then drops it so the next
				// edit takes a fresh one.
				_editValue.Clear();
				if (_bitmaps.Length > 0) _editValue.AddRange(_bitmaps);
				_editValue = null;
				_bitmaps = null;
			}
			base.CancelChanges();
		} 
		#endregion
	}
}
