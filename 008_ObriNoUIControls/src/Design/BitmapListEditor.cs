using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using ObriNo.UI.Controls.Properties;

namespace ObriNo.UI.Controls.Design
{
	/// <summary>
	/// Design-time editor for List&lt;Bitmap&gt;. Every added item is loaded from a file the user
	/// picks.
	/// </summary>
	public class BitmapListEditor : CollectionEditor
	{
		/// <summary>
		/// Copy of the list's original contents, so CancelChanges can restore the list in place.
		/// </summary>
		private Bitmap[] _bitmaps;
		private List<Bitmap> _editValue;
		private readonly OpenFileDialog _openImageDialog;

		#region Constructors

		public BitmapListEditor()
			: base(typeof(List<Bitmap>))
		{
			_openImageDialog = new OpenFileDialog();
			_openImageDialog.Filter = Resources.BitmapListEditor_OpenFilter;

			_bitmaps = null;
			_editValue = null;
		}

		#endregion

		/// <summary>
		/// Gets the display text for the specified list item.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.String"/> that indicates the text to display for the specified list item.
		/// </returns>
		/// <param name="value">The represented list item for which to retrieve the text description. </param>
		protected override string GetDisplayText(object value)
		{
			if (value is Image)
			{
				var image = (Image) value;
				// Lists each item by its size, e.g. "{Width=32, Height=16}".
				return image.Size.ToString();
			}
			return base.GetDisplayText(value);
		}

		/// <summary>
		/// Creates a new instance of the specified collection item type in the specified collection.
		/// </summary>
		/// <returns>
		/// A new <see cref="T:System.Drawing.Image"/>.
		/// </returns>
		/// <param name="itemType">The type of item to create. </param>
		protected override object CreateInstance(Type itemType)
		{
			try
			{
				// Returns null when the dialog is cancelled or the file cannot be read. Load
				// errors are traced and shown in a message box.
				if (_openImageDialog.ShowDialog() == DialogResult.OK)
				{
					using (Stream st = _openImageDialog.OpenFile())
					{
						Image image = Image.FromStream(st);
						// The two half turns cancel out, so the image keeps its loaded
						// orientation. Both run before the stream is disposed.
						image.RotateFlip(RotateFlipType.Rotate180FlipNone);
						image.RotateFlip(RotateFlipType.Rotate180FlipNone);
						return image;
					}
				}
			}
			catch (Exception exc)
			{
				Trace.TraceError(exc.ToString());
				MessageBox.Show(Resources.BitmapListEditor_ErrorMessage, Resources.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return null;
		}

		/// <summary>
		/// Gets a value indicating whether multiple instances of a collection item can be selected.
		/// </summary>
		/// <returns>
		/// true if multiple collection items can be selected; otherwise, 
		/// false if only a single collection item can be selected.
		/// </returns>
		protected override bool CanSelectMultipleInstances()
		{
			// One file is chosen per add.
			return false;
		}

		/// <summary>
		/// Gets the data type that this collection contains.
		/// </summary>
		/// <returns>
		/// The data type of the items in the collection.
		/// </returns>
		protected override Type CreateCollectionItemType()
		{
			return typeof(Bitmap);
		}

		/// <summary>
		/// Raises the CancelChanges event.
		/// </summary>
		protected override void CancelChanges()
		{
			if (_editValue != null)
			{
				// Puts the original items back into the same list object, since SetItems edits
				// that object. Both fields are then cleared so the next edit takes a fresh copy.
				_editValue.Clear();
				if (_bitmaps.Length > 0)
				{
					_editValue.AddRange(_bitmaps);
				}

				_editValue = null;
				_bitmaps = null;
			}

			base.CancelChanges();
		}

		/// <summary>
		/// Sets the items of the collection to the specified array of objects.
		/// </summary>
		/// <returns>
		/// The newly created collection object.
		/// </returns>
		/// <param name="editValue">The original collection object being edited. </param><param name="value">An array of objects to set as the collection items.</param>
		protected override object SetItems(object editValue, object[] value)
		{
			// Only the first call for a given list takes the copy. Later calls keep it, so the
			// original contents are not overwritten.
			if (!ReferenceEquals(_editValue, editValue) && editValue is List<Bitmap>)
			{
				_editValue = (List<Bitmap>) editValue;
				_bitmaps = new Bitmap[_editValue.Count];
				_editValue.CopyTo(_bitmaps);
			}

			return base.SetItems(editValue, value);
		}
	}
}
