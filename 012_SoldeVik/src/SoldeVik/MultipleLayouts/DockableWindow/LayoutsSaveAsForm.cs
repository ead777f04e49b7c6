/*
 * Dialog that lists layouts in a grid, each with an include checkbox and an editable file name,
 * plus a destination folder that starts at the user's documents folder. Cell validation rejects
 * empty, invalid or duplicate file names. OK turns every included row into a (layout, full path)
 * pair in _selectedLayouts. Load and cancel clear that list, and callers read it through Results
 * once the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using App.Documents;

namespace SoldeVik.MultipleLayouts.DockableWindow
{
	internal partial class LayoutsSaveAsForm : SoldeVik.Common.UI.CommandDialogBase
	{
		#region private members

		/// <summary>
		/// Row object bound to the grid. Its property names must match the DataPropertyName strings
		/// set in the constructor, or the columns show nothing.
		/// </summary>
		private class LayoutItem
		{
			private LayoutSyncManager _layout;
			private string _fileName;
			private bool _include;

			public LayoutItem(LayoutSyncManager layout)
			{
				Layout = layout;
				Included = true;
			}

			public string LayoutName { get { return Layout.Name; } }
			public LayoutSyncManager Layout { get { return _layout; } private set { _layout = value; } }
			public string FileName
			{
				get { return _fileName; }
				set { _fileName = value; }
			}
			public bool Included
			{
				get { return _include; }
				set { _include = value; }
			}
		}

		/// <summary>
		/// Filled only by OkClick, so it stays empty unless OK succeeded.
		/// </summary>
		private List<KeyValuePair<LayoutSyncManager, string>> _selectedLayouts = new List<KeyValuePair<LayoutSyncManager, string>>();

		#endregion

		public LayoutsSaveAsForm(IList<LayoutSyncManager> layouts)
		{
			this.InitializeComponent();

			_selectedLayouts.Capacity = layouts.Count;
			dgLayouts.AutoGenerateColumns = false;
			colIncluded.DataPropertyName = "Included";
			colLayout.DataPropertyName = "LayoutName";
			colFileName.DataPropertyName = "FileName";
			// Null layouts are dropped. Each remaining layout starts included, with a file name
			// built from its layout name by SanitizeFileName.
			layoutsBindingSource.DataSource = layouts.Where(layout => layout != null).Select(layout => new LayoutItem(layout) { FileName = SanitizeFileName(layout) }).ToList();

			dgLayouts.AutoResizeColumns( DataGridViewAutoSizeColumnsMode.AllCells );
		}

		public override int HelpId
		{
			get { return 16649; }
		}

		#region Overriden Class Methods

		/// <summary>
		/// Resets the destination and drops any earlier results each time the form loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			txtDestination.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			_selectedLayouts.Clear();
			
			base.OnLoad(e);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// KeyPreview lets the form see keys first. Escape counts only if nothing handled it,
			// and it then acts like the cancel button.
			if (e.Handled == false && e.KeyCode == Keys.Escape)
			{
				e.Handled = true;
				_cancelButton.PerformClick();
			}
		}

		public override void OkClick(CancelEventArgs args)
		{
			// At least one row must be included. Otherwise a message is shown and args.Cancel
			// keeps the dialog open.
			if (layoutsBindingSource.OfType<LayoutItem>().Any(item => item.Included == true) == false)
			{
				MessageBox.Show(this, SoldeVik.MultipleLayouts.Properties.Resources.StringResource12, SoldeVik.MultipleLayouts.Properties.Resources.StringResource18, MessageBoxButtons.OK, MessageBoxIcon.Information);
				args.Cancel = true;
			}
			else
			{
				_selectedLayouts.Clear();

				string folder = txtDestination.Text;
				foreach (LayoutItem item in layoutsBindingSource)
				{
					if (item.Included == true)
					{
						// Path.GetFileName drops any directory part, so each file lands in the
						// chosen folder.
						string fileName = Path.Combine(folder, Path.GetFileName(item.FileName));
						// A missing or different extension is replaced with shared string 8330,
						// compared case-insensitively. For example, "Plan" or "Plan.txt" both end
						// with that extension.
						if (!Path.HasExtension(fileName) || !String.Equals(Path.GetExtension(fileName), StartupLoader.GetSharedString(8330), StringComparison.OrdinalIgnoreCase))
							fileName = Path.ChangeExtension(fileName, StartupLoader.GetSharedString(8330));
						_selectedLayouts.Add(new KeyValuePair<LayoutSyncManager, string>(item.Layout, fileName));
					}
				}
			}
		}

		public override void CancelClick(CancelEventArgs args)
		{
			_selectedLayouts.Clear();
		}

		#endregion

		#region private methods

		public const string LayoutFileExtension = ".mxd";
		
		/// <summary>
		/// Swaps each invalid file-name character for '_' and keeps the length. For example,
		/// "A/B:C" becomes "A_B_C".
		/// </summary>
		public static string SanitizeFileName(LayoutSyncManager layout)
		{
			string name = layout.Name;

			char[] invalidChars = Path.GetInvalidFileNameChars();
			if (name.IndexOfAny(invalidChars) >= 0)
			{
				StringBuilder sb = new StringBuilder(name);
				int index = 0;
				char[] chars;
				int location;

				while ((location = name.IndexOfAny(chars = invalidChars, index)) > -1)
				{
					sb[location] = '_';
					// Restarting just past each replaced position makes the loop end after the
					// last invalid character.
					index = location + 1;
				}

				name = sb.ToString();
			}

			return name;
		}

		private void OnSelectFolder(object sender, EventArgs e)
		{
			// The browser opens at the current folder. Cancelling it leaves the text unchanged.
			folderBrowserDialog1.SelectedPath = txtDestination.Text;
			if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
				txtDestination.Text = folderBrowserDialog1.SelectedPath;
		}

		private void dgLayouts_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
		{
			// abort if not named cell
			if (e.RowIndex < 0)
				return;
			if (e.ColumnIndex != colFileName.DisplayIndex)
				return;

			string filePath = e.FormattedValue as string;
			string fileName;

			// invalid name or length check
			if (filePath == null || (fileName = filePath.Trim()).Length == 0 || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) > -1)
			{
				dgLayouts.Rows[e.RowIndex].ErrorText = SoldeVik.MultipleLayouts.Properties.Resources.StringResource05;
				e.Cancel = true;
				return;
			}

			// check for duplicates (also cannot have the same name with different extensions)
			string validName = Path.GetFileNameWithoutExtension(fileName);

			// loop through other rows
			foreach (DataGridViewRow row in dgLayouts.Rows)
			{
				if (row.Index != e.RowIndex)
				{
					// Other rows are compared by their committed cell values.
					string legalName = row.Cells[e.ColumnIndex].Value as string;
					if (legalName != null)
					{
						legalName = Path.GetFileNameWithoutExtension(legalName);
						if (String.Equals(legalName, validName, StringComparison.CurrentCultureIgnoreCase))
						{
							dgLayouts.Rows[e.RowIndex].ErrorText = SoldeVik.MultipleLayouts.Properties.Resources.StringResource06;
							e.Cancel = true;
							return;
						}
					}
				}
			}

			// clear error
			dgLayouts.Rows[e.RowIndex].ErrorText = null;
		}
		
		#endregion

		#region public members

		public IList<KeyValuePair<LayoutSyncManager, string>> Results
		{
			// Each call wraps the live list in a read-only view rather than copying it.
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<KeyValuePair<LayoutSyncManager, string>>(_selectedLayouts); }
		}

		#endregion
	}
}
