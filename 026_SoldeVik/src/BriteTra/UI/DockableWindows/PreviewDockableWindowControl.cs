/*
 * Hosts three ArcGIS catalog views (geographic, table and contents) in a WinForms control, with a
 * combo box at the bottom that chooses which view gets focus. The constructor builds the combo box
 * and a CatalogViewHost bound to the control's window handle. OnCreate must then be called with
 * the application to register the views and select the first one, which runs the selection
 * handler. Each selection and each focus gain also increments usage counters in
 * StatisticsRegistry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Framework;
using BriteTra.LayerProperties;
using IxdaVan;

namespace BriteTra.UI.DockableWindows
{
	internal class PreviewDockableWindowControl : UserControl
	{
		private IApplication
			_application;

		private CatalogViewHost _viewEntryArray;
		private IContainer components;
		private ComboBox _viewComboBox;
		
		/// <summary>
		/// The keys match the combo box item positions and the cases in
		/// WriteContentShownStatisticsProperty.
		/// </summary>
		private Dictionary<int, IGxView>
			_views = new Dictionary<int, IGxView>
			{
				{ 0, new GxGeographicViewClass() },
				{ 1, new GxTableViewClass() },
				{ 2, new GxContentsViewClass() }
			};

		public PreviewDockableWindowControl()
		{
			InitializeComponent();
			// Reading Handle creates the window handle if it does not exist yet, so the host
			// receives a real one.
			_viewEntryArray = new CatalogViewHost(Handle);
		}

		public void OnCreate(IApplication application)
		{
			_application = application;
			_viewEntryArray.SetShowCommand(_viewComboBox.Size.Height + 5);
			_viewEntryArray.AddView(_views[0], Handle, _application);
			_viewEntryArray.AddView(_views[1], Handle, _application);
			_viewEntryArray.AddView(_views[2], Handle, _application);
			// Setting the index raises SelectedIndexChanged, so view 0 is focused and counted here
			// without waiting for a user choice.
			_viewComboBox.SelectedIndex = 0;
		}

		public void OnDestroy() {}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The null check covers resizes raised while InitializeComponent sets Size, which
			// happens before the host exists.
			if (_viewEntryArray != null)
				_viewEntryArray.AttachViews();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			StatisticsRegistry.IncrementValue(StringLookup.Decrypt("QJ2x1bd9d", 62406), SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.Active, 1);
			StatisticsRegistry.ReleaseProperties(StringLookup.Decrypt("QJ2x1bd9d", 62406), false, new SoldeVik.IxdaVan.Statistics.StatisticsPropertyType[0]);
		}

		private void ViewComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			int selectedIndex = _viewComboBox.SelectedIndex;
			WriteContentShownStatisticsProperty(selectedIndex);
			_viewEntryArray.FocusView(_views[selectedIndex]);
		}

		private void WriteContentShownStatisticsProperty(int selectedViewIndex)
		{
			SoldeVik.IxdaVan.Statistics.StatisticsPropertyType? nullable;
			switch (selectedViewIndex)
			{
				case 0:
					nullable = SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.ShowGeographicView;
					break;

				case 1:
					nullable = SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.ShowTableView;
					break;

				case 2:
					nullable = SoldeVik.IxdaVan.Statistics.StatisticsPropertyType.ShowContentsView;
					break;

				// Any other index, such as -1 when nothing is selected, records no statistic.
				default:
					nullable = new SoldeVik.IxdaVan.Statistics.StatisticsPropertyType?();
					break;
			}

			if (nullable.HasValue)
			{
				StatisticsRegistry.IncrementValue(StringLookup.Decrypt("QJ2x1bd8d", 62406), nullable.Value, 1);
				StatisticsRegistry.ReleaseProperties(StringLookup.Decrypt("QJ2x1bd8d", 62406), false, new SoldeVik.IxdaVan.Statistics.StatisticsPropertyType[0]);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			_viewComboBox = new ComboBox();
			SuspendLayout();
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_viewComboBox);
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			AutoScroll = true;
			Size = new Size(319, 551);
			_viewComboBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			_viewComboBox.BackColor = SystemColors.Window;
			_viewComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			_viewComboBox.FlatStyle = FlatStyle.System;
			_viewComboBox.FormattingEnabled = true;
			_viewComboBox.Items.AddRange(new object[3]
			{
				LayerPropertiesResources.ResourceText132,
				LayerPropertiesResources.ResourceText133,
				LayerPropertiesResources.ResourceText131
			});
			_viewComboBox.Location = new Point(2, 527);
			_viewComboBox.Name = StringLookup.Decrypt("", 62684);
			_viewComboBox.Size = new Size(314, 21);
			_viewComboBox.TabIndex = 0;
			_viewComboBox.SelectedIndexChanged += ViewComboBox_SelectedIndexChanged;
			Name = "PreviewDockableWindowControl";
			ResumeLayout(false);
		}
	}
}
