/*
 * Part of the fishnet creation dialog. It checks the dialog's values when OK is pressed, resolves
 * the output location picked in a catalog save dialog, and fills the extent-mode combo box. It
 * also keeps the three hexagon size boxes consistent with each other, and defines the extent item
 * and extent mode types. The browse handler stores the output container in bua and the object name
 * in btz. UpdateOutputFeatureType and OkClick then read those two fields. Changing the extent
 * combo deactivates the current ExtentMode held in bue and activates the new one, and the
 * input-type and selection-type handlers forward their changes to that active mode.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObriNo.UI.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.AL;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.UI;
using BriteTra.Executors;
using BriteTra.Resources;
using BriteTra.UI.Controls;

namespace BriteTra.UI.Dialogs
{
	internal partial class CreateFishnetForm : CommandDialogBase
	{
		/// <summary>
		/// Runs the checks in a fixed order and stops at the first failure. Each failure shows an
		/// error box, sets args.Cancel so the dialog stays open, and moves focus to the offending
		/// control. Output storage and edit state are checked first, then the fields for the chosen
		/// cell type, and last the origin orientation, which applies to every cell type.
		/// </summary>
		public override void OkClick(CancelEventArgs args)
		{
			// The output counts as unset if either the resolved container (bua) or the object name
			// (btz) is missing. The browse handler clears both together when resolution fails.
			if (bua == null || String.IsNullOrEmpty(btz))
			{
				MessageBox.Show(this, Resource.CreateFishnetForm_OutputStorageNotSpecified, Resource.IxdaVanName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				args.Cancel = true;
				bst.Select();
				return;
			}
			// Writing into a workspace that is in an edit session is refused here rather than left
			// to fail later during creation.
			if (m_OutputWorkspace.IsBeingEdited())
			{
				MessageBox.Show(this, Resource.CreateFishnetForm_OutputWorkspaceIsBeingEdited, Resource.IxdaVanName,
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				args.Cancel = true;
				bst.Select();
				return;
			}

			if (m_CellType == FishnetCellType.Hexagonal)
			{
				// Each hexagon size is checked only when its matching Entered flag is set. A value
				// the user did not enter is not validated even if it is zero.
				if (m_EnteredEdgeLength && m_EdgeLength <= 0)
				{
					MessageBox.Show(this, Resource.CreateFishnetForm_InvalidHexEdgeLength, Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
					btq.Focus();
					btq.SelectAll();
					return;
				}
				if (m_EnteredHexInnerRadius && m_HexInnerRadius <= 0)
				{
					MessageBox.Show(this, Resource.CreateFishnetForm_InvalidHexInnerRadius, Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
					btt.Focus();
					btt.SelectAll();
					return;
				}
				if (m_EnteredHexArea && m_HexArea <= 0)
				{
					MessageBox.Show(this, Resource.CreateFishnetForm_InvalidHexArea, Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
					btu.Focus();
					btu.SelectAll();
					return;
				}
				double rotation = m_HexRotation;
				// The absolute value is tested, so the accepted range is -360 to 360. For example,
				// -45 passes as 45, while 400 fails.
				if (!IsBetween(Math.Abs(rotation), 0, 360))
				{
					MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidAngle, 0, 360),
						Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
					bts.Focus();
					bts.SelectAll();
					return;
				}
			}
			else if (m_CellType == FishnetCellType.Rectangular)
			{
				// Either an explicit column count is validated or the map cell width is, never
				// both. The Entered flag decides which one.
				if (m_EnteredColumnCount)
				{
					int value = m_ColumnCount;
					if (!IsBetween(value, 1, 10000))
					{
						MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidColumnCount, 1, 10000),
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						bsm.Focus();
						bsm.SelectAll();
						return;
					}
				}
				else
				{
					double value = m_MapCellWidth;
					double minimum = 0.0;
					double maximum = 0.0;
					bool isValidValue = true;
					// Cell width bounds come from the map area: the maximum is the envelope width
					// and the minimum is a ten-thousandth of it. For a width of 5000, the range is
					// 0.5 to 5000, so 0.2 fails. With no envelope, any width is accepted and the
					// message would show 0 to 0.
					IEnvelope envelope = m_MapAreaEnvelope;
					if (envelope != null)
					{
						maximum = envelope.XMax - envelope.XMin;
						minimum = maximum / 10000.0;
						isValidValue = IsBetween(value, minimum, maximum);
					}
					if (!isValidValue)
					{
						MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidCellWidth, minimum, maximum),
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						bsl.Focus();
						bsl.SelectAll();
						return;
					}
				}
				if (m_EnteredRowCount)
				{
					int value = m_RowCount;
					if (!IsBetween(value, 1, 10000))
					{
						MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidRowCount, 1, 10000),
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						bse.Focus();
						bse.SelectAll();
						return;
					}
				}
				else
				{
					double value = m_MapCellHeight;
					double minimum = 0.0;
					double maximum = 0.0;
					bool isValidValue = true;
					// Same bounds as the width check, but taken from the envelope height.
					IEnvelope envelope = m_MapAreaEnvelope;
					if (envelope != null)
					{
						maximum = envelope.YMax - envelope.YMin;
						minimum = maximum / 10000.0;
						isValidValue = IsBetween(value, minimum, maximum);
					}
					if (!isValidValue)
					{
						MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidCellHeight, minimum, maximum),
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						bsd.Focus();
						bsd.SelectAll();
						return;
					}
				}
				if (m_CreateRowIndexField)
				{
					string fieldName = m_RowIndexFieldName;
					if (String.IsNullOrEmpty(fieldName))
					{
						MessageBox.Show(this, Resource.CreateFishnetForm_RowIndexFieldNameEmpty,
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						brx.Focus();
						brx.SelectAll();
						return;
					}
				}
				if (m_CreateColumnIndexField)
				{
					string fieldName = m_ColumnIndexFieldName;
					if (String.IsNullOrEmpty(fieldName))
					{
						MessageBox.Show(this, Resource.CreateFishnetForm_ColumnIndexFieldNameEmpty,
							Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
						args.Cancel = true;
						bsf.Focus();
						bsf.SelectAll();
						return;
					}
				}
				// Names that differ only in case, such as "Row" and "ROW", count as a collision.
				if (m_CreateRowIndexField && m_CreateColumnIndexField && String.Equals(m_RowIndexFieldName, m_ColumnIndexFieldName, StringComparison.OrdinalIgnoreCase))
				{
					MessageBox.Show(this, Resource.CreateFishnetForm_RowAndColumnNamesCoincide, Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					args.Cancel = true;
					brx.Focus();
					brx.SelectAll();
					return;
				}
			}

			// Applies to both cell types and uses the same absolute-value range as the hex
			// rotation.
			double originOrientation = m_OriginOrientation;
			if (!IsBetween(Math.Abs(originOrientation), 0, 360))
			{
				MessageBox.Show(this, String.Format(Resource.CreateFishnetForm_InvalidAngle, 0, 360),
					Resource.IxdaVanName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				args.Cancel = true;
				bte.Focus();
				bte.SelectAll();
				return;
			}
		}

		/// <summary>
		/// Both ends are inclusive.
		/// </summary>
		private static bool IsBetween(double value, double start, double end)
		{
			return (value >= start) && (value <= end);
		}

		/// <summary>
		/// Builds a new save dialog, stores it in bub for the browse handler, and replaces its
		/// filters. The boolean passed to each AddFilter makes that filter the default when the
		/// current table type (bud) matches. The geodatabase filter covers both geodatabase
		/// variants.
		/// </summary>
		private void UpdateOutputBrowseText()
		{
			ESRI.ArcGIS.Catalog.IGxObjectFilterCollection objectFilters;

			var dialog = new StylelessGxDialog
			{
				RememberLocation = true,
				AllowMultiSelect = false,
				ButtonCaption = Resource.CreateFishnet_SaveDialogButtonText,
				Title = Resource.CreateFishnet_SaveDialogTitle,
			};
			bub = dialog;
			objectFilters = (IGxObjectFilterCollection)bub;
			objectFilters.RemoveAllFilters();
			objectFilters.AddFilter(new GxFilterShapefilesClass(), bud == GxTableType.Shapefile);
			objectFilters.AddFilter(new GxFilterPGDBFeatureClassesClass(), bud == GxTableType.GeoDatabase || bud == GxTableType.GeoDatabaseAnyType);
			objectFilters.AddFilter(new GxFilterSDEFeatureClassesClass(), bud == GxTableType.EnterpriseGeoDatabase);
		}

		/// <summary>
		/// BeginUpdate and EndUpdate wrap the refill so the list redraws once, and the finally
		/// block makes sure EndUpdate runs even if adding items throws. With no items, no selection
		/// is made, so SelectedIndex is left as the Clear left it.
		/// </summary>
		private static void SetContent(ComboBox comboBox, params object[] contents)
		{
			try
			{
				comboBox.BeginUpdate();
				comboBox.Items.Clear();
				comboBox.Items.AddRange(contents);
				ComboBoxUtils.AdjustDropDownWidthByItems(comboBox);
				if (comboBox.Items.Count > 0)
					comboBox.SelectedIndex = 0;
			}
			finally
			{
				comboBox.EndUpdate();
			}
		}

		private void UpdateExtentModes()
		{
			List<ExtentMode> modes = new List<ExtentMode>();
			modes.Add(new fe(this));
			modes.Add(new ff(this));
			modes.Add(new fi(this));
			modes.Add(new fk(this));
			modes.Add(new fm(this));
			// Only modes whose IsValid is true reach the combo box. By default that means a mode
			// that produces at least one manual extent item.
			SetContent(bth, modes.Where(IsValidExtent).ToArray());
		}

		private void UpdateInputText(ILayer layer, Label lblCount, CheckBox cb = null)
		{
			int totalFeatureCount = 0;
			int selectedFeatureCount = 0;
			// Any error while counting is swallowed, so the label then shows 0 of 0.
			try
			{
				LayerUtils.CountLayerFeatures(layer, out selectedFeatureCount, out totalFeatureCount);
			}
			catch (Exception)
			{
			}
			lblCount.Text = String.Format(Resource.CreateFishnet_SelectedFeatureCount_Template, selectedFeatureCount, totalFeatureCount);
			if (cb != null)
				cb.Checked = cb.Enabled = (selectedFeatureCount > 0);
		}

		/// <summary>
		/// Opens the catalog object's name. A workspace or a feature dataset is returned as is.
		/// Anything else is rebuilt as a workspace name from the data element's catalog path, with
		/// the factory ProgID chosen by workspace type and, for local databases, by the "sde" or
		/// "sdc" extension. Null is returned when the object has no data element or the element is
		/// not a workspace element.
		/// </summary>
		private static object GetWorkspaceFromGxObject(IGxObject gxItem)
		{
			IName name = gxItem.InternalObjectName;
			object instance = name.Open();
			IWorkspace workspace = instance as IWorkspace;
			if (workspace != null)
				return instance;
			if (instance is IFeatureDataset)
				return instance;
			IGxDataElement gxDataElement = gxItem as IGxDataElement;
			if (gxDataElement == null)
				return null;
			IDataElement dataElement = gxDataElement.GetDataElement(null);
			if (dataElement == null)
				return null;
			WorkspaceNameClass workspaceName = new WorkspaceNameClass
			{
				PathName = dataElement.CatalogPath,
			};
			IWorkspaceName workspaceNameBase = workspaceName;
			IDEWorkspace dataElementWorkspace = dataElement as IDEWorkspace;
			if (dataElementWorkspace == null)
				return null;
			if (dataElementWorkspace.WorkspaceType == esriWorkspaceType.esriFileSystemWorkspace)
				workspaceNameBase.WorkspaceFactoryProgID = "esriDataSourcesGDB.AccessWorkspaceFactory";
			else if (dataElementWorkspace.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace
			 && String.Equals(dataElement.GetExtension(), "sde", StringComparison.InvariantCultureIgnoreCase))
				workspaceNameBase.WorkspaceFactoryProgID = "esriDataSourcesGDB.SdeWorkspaceFactory";
			else if (dataElementWorkspace.WorkspaceType == esriWorkspaceType.esriLocalDatabaseWorkspace
			 && String.Equals(dataElement.GetExtension(), "sdc", StringComparison.InvariantCultureIgnoreCase))
				workspaceNameBase.WorkspaceFactoryProgID = "esriDataSourcesGDB.FileGDBWorkspaceFactory";
			else if (dataElementWorkspace.WorkspaceType == esriWorkspaceType.esriRemoteDatabaseWorkspace)
			{
				workspaceNameBase.WorkspaceFactoryProgID = "esriDataSourcesGDB.ShapefileWorkspaceFactory";
				workspaceNameBase.ConnectionProperties = dataElementWorkspace.ConnectionProperties;
			}
			// If no branch above matched, no ProgID is set before Open is called.
			return ((IName)workspaceNameBase).Open() as IWorkspace;
		}

		private void UpdateOutputFeatureType()
		{
			// Both branches leave bsw checked. Only when the output is a shapefile, or not yet
			// chosen, can the user uncheck it.
			bool isShapefileOrUndefined = (bua == null)
				|| String.IsNullOrEmpty(btz)
				|| TableUtils.DetectGxTableType(m_OutputWorkspace as IDataset) == GxTableType.Shapefile;

			if (isShapefileOrUndefined)
			{
				bsw.Checked
					= bsw.Enabled
					= true;
			}
			else
			{
				bsw.Checked = true;
				bsw.Enabled = false;
			}
		}

		private void UpdateInput()
		{
			UpdateInputText((ILayer)m_InputLayer, btk, btd);
		}

		/// <summary>
		/// Starts empty and gets the default spatial reference, so each ExtentModeItem has a
		/// non-null envelope with a spatial reference.
		/// </summary>
		private static IEnvelope CreateDefaultMapAreaEnvelope()
		{
			IEnvelope envelope = new EnvelopeClass();
			envelope.SetEmpty();
			envelope.SpatialReference = CreateDefaultSpatialReference();
			return envelope;
		}

		private static ISpatialReference CreateDefaultSpatialReference()
		{
			ISpatialReference spatialReference = new UnknownCoordinateSystemClass();
			spatialReference.SetFalseOriginAndUnits(-10000.0, -10000.0, 100000.0);
			return spatialReference;
		}

		#region Event Handlers

		private void UpdateInputLayerSelector(object sender, EventArgs e)
		{
			IFeatureLayer newSelectedInput = btc.SelectedObject;
			IFeatureLayer oldSelectedInput = null;
			// The layer selector is enabled only for polygon output. Otherwise it is disabled and
			// its selection is set to null.
			if (m_OutputGeometryType == esriGeometryType.esriGeometryPolygon)
			{
				if (buf != null)
					oldSelectedInput = buf;
				btc.Enabled = true;
			}
			else
			{
				btc.Enabled = false;
			}
			btc.SelectedObject = oldSelectedInput;
			buf = newSelectedInput;
		}

		private void btnOutputBrowse_Click(object sender, EventArgs e)
		{
			// Keeps reopening the save dialog while the user confirms a location that cannot be
			// resolved to a workspace or feature dataset. Cancelling ends the loop and leaves the
			// previous output unchanged.
			while (bub.DoModalSave(Handle.ToInt32()))
			{
				IGxObject gxFinalLocation = bub.FinalLocation;
				bua = GetWorkspaceFromGxObject(gxFinalLocation);
				if (bua == null)
				{
					btz = string.Empty;
					bsv.Text = string.Empty;
					UpdateOutputFeatureType();
					MessageBox.Show(this, Resource.CreateFishnet_OutputFeatureClassFailed, Resource.IxdaVanName,
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					continue;
				}
				// bua is either a workspace or a feature dataset, and for a dataset its parent
				// workspace is used.
				IWorkspace outputWorkspace = (bua as IWorkspace) ?? ((IDataset)bua).Workspace;
				string objectName = bub.Name;
				// For shapefile workspaces a ".shp" suffix is dropped, so "grid.shp" is stored as
				// "grid". The label below still uses the raw name with its extension.
				if (outputWorkspace.IsShapefileWorkspace() && String.Equals(System.IO.Path.GetExtension(objectName), ".shp", StringComparison.OrdinalIgnoreCase))
					objectName = System.IO.Path.GetFileNameWithoutExtension(objectName);
				btz = objectName;
				string outputWorkspacePath = string.Empty;
				if (gxFinalLocation != null)
				{
					outputWorkspacePath = gxFinalLocation.FullName;
					// A trailing backslash is trimmed so the formatted path does not get a doubled
					// separator.
					if (outputWorkspacePath.EndsWith(@"\"))
						outputWorkspacePath = outputWorkspacePath.Substring(0, outputWorkspacePath.Length - 1);
				}
				bsv.Text = String.Format(@"{0}\{1}", outputWorkspacePath, bub.Name);
				UpdateOutputFeatureType();
				return;
			}
		}

		private void InputLayerSelector_SelectionChanged(object sender, EventArgs e)
		{
			buf = btc.SelectedObject;
			UpdateInput();
		}

		private void cbExtentMode_SelectedValueChanged(object sender, EventArgs e)
		{
			// The old mode is deactivated before the new one is activated, so only one mode
			// handles the extent controls at a time.
			if (bue != null)
				bue.OnDeactivated();
			ExtentMode newSelectedMode = (ExtentMode)bth.SelectedItem;
			bue = newSelectedMode;
			if (bue != null)
			{
				bue.OnActivated();
				return;
			}
			// With no mode selected, the extent controls are reset: the item list is emptied and
			// disabled, btj is hidden, the four coordinate boxes become read-only, and bsr is
			// disabled.
			SetContent(bri, new SmartComboBox.ComboBoxItem<ExtentModeItem>[0]);
			bri.Enabled = bri.Items.Count > 0;
			btj.Visible = false;
			brl.ReadOnly = brm.ReadOnly = brk.ReadOnly = brn.ReadOnly = true;
			bsr.Enabled = false;
		}

		private void cbInputSelectionTypes_SelectedValueChanged(object sender, EventArgs e)
		{
			if (bue != null)
				bue.OnInputSelectionTypeChanged();
		}

		private void cbInputInputType_SelectedValueChanged(object sender, EventArgs e)
		{
			if (bue != null)
				bue.OnInputTypeChanged();
		}

		private void cbCellType_SelectedValueChanged(object sender, EventArgs e)
		{
			// Hexagonal cells force polygon output and disable bsz. Each cell type shows its own
			// parameter panel, btp for hexagons and brt for rectangles.
			if (m_CellType == FishnetCellType.Hexagonal)
			{
				m_OutputGeometryType = esriGeometryType.esriGeometryPolygon;
				bsz.Enabled = false;
				btp.Visible = true;
				brt.Visible = false;
				return;
			}
			bsz.Enabled = true;
			btp.Visible = false;
			brt.Visible = true;
		}

		private void nudHexParameter_ValueChanged(object sender, EventArgs e)
		{
			// Setting the other boxes' values fires this handler again. The bug flag makes those
			// nested calls return at once, and the finally block clears it even if a setter
			// throws.
			if (bug)
				return;
			try
			{
				bug = true;
				object sourceSender = sender;
				if (sourceSender == btq)
				{
					double edgeLength = btq.Value;
					// For edge length a, the inner radius is a·√3/2 and the area is (3√3/2)·a².
					// With a = 2, the radius is about 1.732 and the area about 10.392.
					btt.Value = edgeLength * Math.Sqrt(3) / 2;
					btu.Value = 1.5 * Math.Sqrt(3) * (edgeLength * edgeLength);
				}
				else if (sourceSender == btt)
				{
					double innerRadius = btt.Value;
					// This inverts the radius formula, a = 2r/√3, and the area is 2√3·r². With r =
					// 1.732, this gives a ≈ 2 and an area of about 10.392.
					btq.Value = 2 * innerRadius / Math.Sqrt(3);
					btu.Value = 2 * Math.Sqrt(3) * (innerRadius * innerRadius);
				}
				else if (sourceSender == btu)
				{
					double area = btu.Value;
					// This inverts the area formula. With an area of 10.392, the edge length comes
					// back as about 2.
					btq.Value = Math.Sqrt(2 * area / (3 * Math.Sqrt(3)));
					// Now compute the radius from the area.
					btt.Value = Math.Sqrt(area / (2 * Math.Sqrt(3)));
				}
			}
			finally
			{
				bug = false;
			}
		}

		#endregion Event Handlers

		private static bool IsValidInputFeatureLayer(IFeatureLayer layer)
		{
			// A layer counts as a valid input only when it is non-null, reports Valid, and has a
			// feature class.
			if (layer != null && layer.Valid)
				return layer.FeatureClass != null;
			return false;
		}

		private static bool IsValidExtent(ExtentMode a)
		{
			return a.IsValid;
		}

		/// <summary>
		/// Pairs an optional layer with an extent envelope for the manual-extent combo. Its text is
		/// the layer name, or empty when it has no layer.
		/// </summary>
		private class ExtentModeItem
		{
			private ILayer m_Layer;
			private IEnvelope m_Envelope;

			public ExtentModeItem()
				: base()
			{
				// Starts with an empty envelope in the default spatial reference instead of null.
				Envelope = CreateDefaultMapAreaEnvelope();
			}

			public ILayer Layer
			{
				get { return m_Layer; }
				set { m_Layer = value; }
			}

			public IEnvelope Envelope
			{
				get { return m_Envelope; }
				set { m_Envelope = value; }
			}

			public ISpatialReference SpatialReference
			{
				get
				{
					// Returns null when the envelope has been set to null.
					if (Envelope == null)
						return null;
					return Envelope.SpatialReference;
				}
			}

			public string Name
			{
				get
				{
					if (Layer == null)
						return string.Empty;
					else
						return Layer.Name;
				}
			}

			public override string ToString()
			{
				return Name;
			}
		}

		private abstract partial class ExtentMode
		{
			/// <summary>
			/// Cached read-only list built on first use of ManualExtentItems.
			/// </summary>
			private ReadOnlyCollection<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem>> m_ManualExtentItems;
			private CreateFishnetForm m_OwnerForm;
			private ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem> m_ManualExtentPreviousValue;

			protected ExtentMode(CreateFishnetForm a)
			{
				this.OwnerForm = a;
			}

			protected CreateFishnetForm OwnerForm
			{
				get
				{
					return this.m_OwnerForm;
				}
				private set
				{
					this.m_OwnerForm = value;
				}
			}

			protected ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem> ManualExtentPreviousValue
			{
				get
				{
					return this.m_ManualExtentPreviousValue;
				}
				private set
				{
					this.m_ManualExtentPreviousValue = value;
				}
			}

			/// <summary>
			/// Defaults to false. The name suggests subclasses override it, but nothing shown here
			/// reads it.
			/// </summary>
			protected virtual bool UseOutputMinimumColumns
			{
				get
				{
					return false;
				}
			}

			protected virtual bool UseOutputMinimumRows
			{
				get
				{
					return false;
				}
			}

			public IList<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem>> ManualExtentItems
			{
				get
				{
					// CreateManualExtentItems runs only once per mode, on the first read. Later
					// reads return the same wrapped list, even if the data it was built from has
					// changed.
					if ((this.m_ManualExtentItems == null))
					{
						this.m_ManualExtentItems = new ReadOnlyCollection<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem>>((IList<ObriNo.UI.Controls.SmartComboBox.ComboBoxItem<CreateFishnetForm.ExtentModeItem>>)(this.CreateManualExtentItems()));
					}
					return this.m_ManualExtentItems;
				}
			}

			/// <summary>
			/// Virtual, so a subclass can change the rule. UpdateExtentModes uses this to drop
			/// modes from the combo box.
			/// </summary>
			public virtual bool IsValid
			{
				get
				{
					return this.ManualExtentItems.Count > 0;
				}
			}

			public abstract FishnetExtentSource ExtentSource
			{
				get;
			}

			public abstract IEnvelope Extent
			{
				get;
			}

			public abstract ISpatialReference SpatialReference
			{
				get;
			}
		}
	}
}
