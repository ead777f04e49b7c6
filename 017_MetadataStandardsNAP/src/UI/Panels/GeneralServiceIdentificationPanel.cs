/*
 * Binds a general service identification record to this panel's controls: text boxes for abstract,
 * purpose and service type, a one-column grid of service type versions, and a nested panel for
 * access properties. SetMetadata clears the controls and then fills them from the record, while
 * GetMetadata builds a new record from whatever the controls hold. Edits in any control, including
 * the nested panel, go to ControlContentChanged, which the summary below ties to IsDataDirty.
 * After a load, IsDataDirty is forced back to false so the load itself does not count as an edit.
 */
using System;
using System.Windows.Forms;
using MetadataEditor.Common;
using Metadata.Standards.NAP.AL;
using MetadataEditor.Common.AL.Data;

namespace Metadata.Standards.NAP.UI.Panels
{
	[MetadataPanel("General service identification")]
	public partial class GeneralServiceIdentificationPanel : MetadataPanel
	{
		public GeneralServiceIdentificationPanel()
		{
			InitializeComponent();
			SubscribeToChangeData();

			// The abstract and service type boxes get an empty-string validator; purpose and the
			// version grid do not.
			SubscribeEmptyStringValidator(_ServiceAbstract);
			SubscribeEmptyStringValidator(_servicetypeTextBox);
		}

		public override void Cleanup()
		{
			_ServiceAbstract.Text = String.Empty;
			_Purpose.Text = String.Empty;
			_servicetypeTextBox.Text = String.Empty;
			// Clearing the rows matters because SetMetadata only adds rows; without it each load
			// would append to the rows already shown.
			_ServiceTypeVersionList.Rows.Clear();
			// The nested access-properties panel clears its own controls.
			_ServiceAccessPropertiesInfo.Cleanup();
		}

		/// <summary>
		/// Returns data related to this panel.
		/// </summary>
		protected override AbstractData GetRelatedDataFrom(MetadataManager manager)
		{
			return manager.GetGeneralServiceIdentificationData();
		}

		/// <summary>
		/// Puts the panel data in the record set.
		/// </summary>
		protected override void SetRelatedDataTo(MetadataManager manager, AbstractData data)
		{
			// A data object of another type reaches the manager as null through the as cast.
			manager.SetGeneralServiceIdentificationData(data as GeneralServiceIdentificationData);
		}



		/// <summary>
		/// Sets the control data from a metadata record object.
		/// </summary>
		public override void SetMetadata(AbstractData data)
		{
			GeneralServiceIdentificationData generalServiceIdentificationData =
				data as GeneralServiceIdentificationData;
			// Null or wrongly typed data returns early and leaves the current control contents in
			// place.
			if (generalServiceIdentificationData == null)
				return;

			try
			{
				BeginInitMetadata();

				// Clearing first means a record with two versions, loaded twice, shows two rows,
				// not four.
				Cleanup();

				//Abstract
				_ServiceAbstract.Text = (string)generalServiceIdentificationData.Abstract;
				//Purpose
				_Purpose.Text = (string)generalServiceIdentificationData.Purpose;
				//Servicetype
				_servicetypeTextBox.Text = generalServiceIdentificationData.ServiceType.Value;

				foreach (NapString servicetypeversion in generalServiceIdentificationData.ServiceTypeVersion)
					_ServiceTypeVersionList.Rows.Add(new object[] { servicetypeversion.Value });

				//AccessProperties
				_ServiceAccessPropertiesInfo.SetMetadata(generalServiceIdentificationData.AccessProperties);
			}
			finally
			{
				EndInitMetadata();
				// Runs in finally, so even a failed load leaves the panel marked clean.
				IsDataDirty = false;
			}
		}

		/// <summary>
		/// Creates an object with the metadata displayed in the control.
		/// </summary>
		public override AbstractData GetMetadata()
		{
			// Each call builds a new record, so edits made later do not change records already
			// returned.
			GeneralServiceIdentificationData generalServiceIdentificationData =
				new GeneralServiceIdentificationData();

			//Abstract
			generalServiceIdentificationData.Abstract = (NapString)_ServiceAbstract.Text;
			//Purpose
			generalServiceIdentificationData.Purpose = (NapString)_Purpose.Text;
			//Servicetype
			generalServiceIdentificationData.ServiceType.Value = _servicetypeTextBox.Text;

			foreach (DataGridViewRow row in _ServiceTypeVersionList.Rows)
			{
				// The grid's trailing blank row for new entries is skipped; every other row is
				// added in grid order, empty cells included.
				if(!row.IsNewRow)
					generalServiceIdentificationData.ServiceTypeVersion.Add((NapString)(row.Cells[0].Value as string));
			}
			//AccessProperties
			generalServiceIdentificationData.AccessProperties =
				_ServiceAccessPropertiesInfo.GetMetadata();

			return generalServiceIdentificationData;
		}

		/// <summary>
		/// Sets the helptext for the panel.
		/// </summary>
		public override void InitHelpProvider(HelpProvider helper)
		{
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _ServiceAbstractLabel, _ServiceAbstract, Resources.Gsip_ServiceAbstractHelp);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _PurposeLabel, _Purpose, Resources.Gsip_PurposeHelpText);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _servicetypeLabel, _servicetypeTextBox, Resources.Gsip_ServiceTypeHelp);
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _servicetypeVersionLabel, _ServiceTypeVersionList, Resources.Gsip_ServiceTypeVersionHelp);
			// The group box overload takes no separate label.
			MetadataEditor.Common.Utils.Gui.InitHelpText(helper, _ServiceAccessProperiesGroupBox, Resources.Gsip_ServiceAccessPropertiesHelp);

			// The nested panel sets help for its own controls.
			_ServiceAccessPropertiesInfo.InitHelpProvider(helper);
		}
		/// <summary>
		/// Monitors the editing of the form fields
		/// The IsDataDirty property is set to <c>true</c> if a control on the form 
		/// is edited.
		/// </summary>
		private void SubscribeToChangeData()
		{
			_ServiceAbstract.TextChanged += new EventHandler(ControlContentChanged);
			_Purpose.TextChanged += new EventHandler(ControlContentChanged);
			_servicetypeTextBox.TextChanged += new EventHandler(ControlContentChanged);
			// Adding, removing or editing a version row all count as changes.
			_ServiceTypeVersionList.RowsAdded += new DataGridViewRowsAddedEventHandler(ControlContentChanged);
			_ServiceTypeVersionList.RowsRemoved += new DataGridViewRowsRemovedEventHandler(ControlContentChanged);
			_ServiceTypeVersionList.CellValueChanged += new DataGridViewCellEventHandler(ControlContentChanged);
			// The nested panel hooks its own controls to the same handler, so its edits also reach
			// this panel.
			_ServiceAccessPropertiesInfo.SubscribeToChangeData(new EventHandler(ControlContentChanged));
		}

	}
}
