/*
 * Edits one vector spatial representation. A sorted drop-down holds the topology level, and a grid
 * holds rows of geometric object type and count. SetMetadata resets the controls through Cleanup
 * and then loads them, and GetMetadata builds a new object from the current control values.
 * SubscribeToChangeData sends edits on either control to one handler, and each new grid row starts
 * with the first type.
 */
using System;
using System.Windows.Forms;
using Metadata.Standards.NAP.AL;
using Metadata.Standards.NAP.General;
using MetadataEditor.Common.Utils;
using SoldeVik.IxdaVan.UI.WinFormsControls;
using IxdaVan;

namespace Metadata.Standards.NAP.UI.Panels
{
	public partial class MD_VectorSpatialRepresentationPanel : UserControl
	{
		public MD_VectorSpatialRepresentationPanel()
		{
			InitializeComponent();
			ComboBoxItem<MD_TopologyLevelCode.Codes>.FillComboBox(topologyList, MD_TopologyLevelCode.GetName);

			DialogFactory.nq(DataGridViewComboBoxColumn_type, typeof(MD_GeometricObjectTypeCode.Codes));
			
			// This needs the grid to already hold a row at index 0, which after construction is
			// its row for new entries.
			geometricObjectDataGrid.Rows[0].Cells[0].Value = DataGridViewComboBoxColumn_type.Items[0];
			topologyList.SelectedIndex = 0;
		}

		public void Cleanup()
		{
			topologyList.SelectedIndex = 0;
			geometricObjectDataGrid.Rows.Clear();
			geometricObjectDataGrid.Rows[0].Cells[0].Value = DataGridViewComboBoxColumn_type.Items[0];
		}

		public void SetMetadata(MD_VectorSpatialRepresentation data)
		{
			// Clearing first means rows from earlier data never remain, and null input leaves the
			// panel at its defaults.
			Cleanup();
			if (data == null)
				return;

			foreach (var geometricObject in data.GeometricObjects)
			{
				geometricObjectDataGrid.Rows.Add(geometricObject.GeometricObjectType.Code,
					geometricObject.GeometricObjectCount.Value);
			}
			topologyList.SelectedItem = new ComboBoxItem<MD_TopologyLevelCode.Codes>(data.TopologyLevel.Code);
		}

		public MD_VectorSpatialRepresentation GetMetadata()
		{
			MD_VectorSpatialRepresentation md = new MD_VectorSpatialRepresentation();
			MD_GeometricObjects tmp;
			foreach (DataGridViewRow row in geometricObjectDataGrid.Rows)
			{
				// The trailing row for new entries is skipped, so it is never saved even though it
				// shows a type.
				if(row.IsNewRow)
					continue;
				tmp = new MD_GeometricObjects();
				tmp.GeometricObjectType = new MD_GeometricObjectTypeCode((MD_GeometricObjectTypeCode.Codes)row.Cells[0].Value);
				// Convert.ToInt32 turns an empty cell into 0.
				tmp.GeometricObjectCount = new NapInteger(Convert.ToInt32(row.Cells[1].Value));
				md.GeometricObjects.Add(tmp);
			}
			md.TopologyLevel = new MD_TopologyLevelCode(((ComboBoxItem<MD_TopologyLevelCode.Codes>)topologyList.SelectedItem).Value);
			return md;
		}

		public void InitHelpProvider(HelpProvider helper)
		{
			if (helper == null)
				throw new ArgumentNullException($@"");


			Gui.InitHelpText(helper, label_topology, topologyList, Resources.MD_VSR_topologyList);
			Gui.InitHelpText(helper, label_geometricObject, geometricObjectDataGrid, Resources.MD_VSR_geometricObjectDataGridHelp);
			Gui.InitHelpText(helper, geometricObjectDataGrid, Resources.MD_VSR_geometricObjectDataGridHelp, Resources.MD_VSR_geometricObjectDataGridHelp_1, Resources.MD_VSR_geometricObjectDataGridHelp_2);
		}

		public void SubscribeToChangeData(EventHandler handler)
		{
			topologyList.SelectedIndexChanged += handler;
			// handler.Invoke is passed as a method group so one EventHandler can serve events
			// whose argument types derive from EventArgs.
			geometricObjectDataGrid.RowsAdded += handler.Invoke;
			geometricObjectDataGrid.RowsRemoved += handler.Invoke;
			geometricObjectDataGrid.CellValueChanged += handler.Invoke;
		}
		
		private void geometricObjectDataGrid_UserAddedRow(object sender, DataGridViewRowEventArgs e)
		{
			e.Row.Cells[0].Value = DataGridViewComboBoxColumn_type.Items[0];
		}
	}
}
