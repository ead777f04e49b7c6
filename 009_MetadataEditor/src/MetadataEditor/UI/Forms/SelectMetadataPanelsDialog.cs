using System.Collections.Generic;
using System.Windows.Forms;
using MetadataEditor.Common;

namespace MetadataEditor.UI.Forms
{
	/// <summary>
	/// Dialog of the metadata editor customizer that lists the panels given to it (those not yet in
	/// the tree) by name, and hands back the ones the user checked.
	/// </summary>
	public class SelectMetadataPanelsDialog : Form
	{
		private readonly CheckedListBox lstPanels;
		private readonly List<PanelSettings> _panels = new List<PanelSettings>();

		public SelectMetadataPanelsDialog()
		{
			lstPanels = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
			var btnOk = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
			Controls.Add(lstPanels);
			Controls.Add(btnOk);
			Controls.Add(btnCancel);
			AcceptButton = btnOk;
			CancelButton = btnCancel;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
		}

		public void InitPanels(IEnumerable<PanelSettings> panels)
		{
			_panels.Clear();
			lstPanels.Items.Clear();
			foreach (var settings in panels)
			{
				_panels.Add(settings);
				lstPanels.Items.Add(settings.Name);
			}
		}

		/// <summary>The checked panels, in list order.</summary>
		public IList<PanelSettings> CheckedPanels
		{
			get
			{
				var result = new List<PanelSettings>();
				foreach (int index in lstPanels.CheckedIndices)
					result.Add(_panels[index]);
				return result;
			}
		}
	}
}
