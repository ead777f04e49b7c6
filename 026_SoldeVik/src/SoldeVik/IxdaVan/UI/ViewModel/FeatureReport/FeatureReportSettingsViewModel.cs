/*
 * A WPF view model for feature report settings, backed by the shared FeatureReportTool singleton.
 * The constructor copies stored values into local fields, and most setters then write the change
 * back to the tool. Many setters also save the tool through XtToolCustomizer and log usage to
 * StatisticsRegistry. They then call Refresh or RequestPublication on the owning
 * FeatureReportViewModel. The two unit lists are filtered through default collection views, which
 * re-run their filters only when refreshed, and choosing a spatial reference is handed to whoever
 * handles RequestSpatialReference.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using IxdaVan;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools.Customization;
using SoldeVik.IxdaVan.Tools.FeatureReport;
using SoldeVik.IxdaVan.UI.Common;
using Template = SoldeVik.IxdaVan.Tools.FeatureReport.Template;
using Units = SoldeVik.Utils.AL.Units;

namespace SoldeVik.IxdaVan.UI.ViewModel.FeatureReport
{
	public class FeatureReportSettingsViewModel : XtBaseVM
	{
		private readonly FeatureReportViewModel _reportVM;
		private readonly FeatureReportTool _tool;
		private bool _inOptions;
		private string _author;
		private bool _showJoinedFields;
		private bool _showGeometryInfo;
		/// <summary>
		/// Fixed decimal-degree item that OutputUnits returns in place of the stored choice when
		/// output units cannot be chosen.
		/// </summary>
		private readonly EnumUIItem<Units> _outputDDUnits = new EnumUIItem<Units>(Units.Decimal_Degree);
		private static readonly Units[] _units;
		private bool _hasUnknownCS;
		private bool _hasGeographicCS;
		private EnumUIItem<Units> _outputUnits;
		private string _spatialReferenceName;
		private IXtSpatialReference _spatialReference;
		public event SelectSpatialReference RequestSpatialReference;
		private ICommand _selectSpatialReferenceCommand;
		private ICommand _clearSpatialReferenceCommand;
		private DrawingOption _drawingOption;
		private ICommand _setDrawingOptionCommand;
		private bool _markSelected;
		private bool _canClipByFeature;
		private Template.ClipType _clipType;
		private ICommand _setClipTypeCommand;
		private ICollection<FontViewModel> _fontsCollection;
		private FontViewModel _selectedFont;

		public FeatureReportSettingsViewModel(FeatureReportViewModel reportVM)
		{
			_reportVM = reportVM;
			_tool = XtSingleton<FeatureReportTool>.Instance;
			// Runs after LoadSettings so that the Author getter's fallback to Environment.UserName
			// is written into the tool when the stored author is null.
			LoadSettings();
			_tool.Author = Author;
			
			SourceUnits = _units.Select(u => new EnumUIItem<Units>(u)).ToList();
			// While the tool's unit for unknown coordinate systems is still Unknown, every item is
			// shown, Unknown included. Once a real unit such as Meter is set, Unknown is hidden,
			// so the user cannot pick it again.
			CollectionViewSource.GetDefaultView(SourceUnits).Filter = (x) =>
			{
				var tool = _tool.SourceUnitsForUnknownCS;
				var enumItem = (EnumUIItem<Units>)x;
				if (tool == Units.Unknown)
				{
					return true;
				}
				return enumItem.RealValue != Units.Unknown;
			};

			var OutputUnits = _tool.OutputUnits;

			LinearUnits = _units.Select(u => new EnumUIItem<Units>(u));
			// Picks the item matching the tool's stored output unit, or null if no item matches.
			_outputUnits = LinearUnits.FirstOrDefault(a => a.RealValue == OutputUnits);
			// Unknown is never listed. If CanSelectOutputUnits is true, every unit except decimal
			// degrees is shown; otherwise only decimal degrees is. For example, a geographic
			// system with no spatial reference chosen leaves only Decimal_Degree.
			CollectionViewSource.GetDefaultView(LinearUnits).Filter = (x) =>
			{
				var enumItem = (EnumUIItem<Units>)x;
				if (enumItem.RealValue == Units.Unknown)
					return false;
				if (CanSelectOutputUnits)
					return enumItem.RealValue != Units.Decimal_Degree;
				else
					return enumItem.RealValue == Units.Decimal_Degree;
			};
		}

		/// <summary>
		/// Writes the fields directly instead of using the setters, so construction raises no
		/// change events and does no saving, statistics or report refresh.
		/// </summary>
		private void LoadSettings()
		{
			_author = _tool.Author;
			_drawingOption = _tool.DrawingOption;
			_markSelected = _tool.MarkSelected;
			_clipType = _tool.ClipType;
			_showGeometryInfo = _tool.ShowGeometryInfo;
			_showJoinedFields = _tool.ShowJoinedFields;
		}

		public string StatisticsName { get; set; }

		public bool InOptions
		{
			get => _inOptions;
			set
			{
				// On leaving options mode, the statistics properties recorded under StatisticsName
				// are released.
				if (SetProperty(ref _inOptions, value, nameof(InOptions)))
				{
					OnPropertyChanged(nameof(SourceUnitsForUnknownCS));
					OnPropertyChanged(nameof(ViewType));
					if (!value)
						StatisticsRegistry.ReleaseProperties(StatisticsName, false);
				}
			}
		}

		public ViewType ViewType => _tool.ViewType;

		public string Title
		{
			get => _tool.ReportTitle;
			set
			{
				// The tool holds the title with no local copy, and it is not saved through
				// XtToolCustomizer. With no report open, only the change notification is raised.
				if (_tool.ReportTitle == value)
					return;
				_tool.ReportTitle = value;
				OnPropertyChanged();
				var r = _reportVM.Report;
				if (r == null)
					return;
				foreach (var item in r.Pages.SelectMany(x => x))
					item.UpdateValue();
				_reportVM.RequestPublication();
			}
		}

		public string Author
		{
			// A null author falls back to the current Windows user name.
			get => _author ?? Environment.UserName;
			set
			{
				if (SetProperty(ref _author, value, nameof(Author)))
				{
					// Passes the getter rather than the raw value, so setting null stores the user
					// name in the tool.
					_tool.Author = Author;
					XtToolCustomizer.Save(_tool);
					var r = _reportVM.Report;
					if (r == null)
						return;
					foreach (var item in r.Pages.SelectMany(x => x))
						item.UpdateValue();
					_reportVM.RequestPublication();
				}
			}
		}

		public bool ShowJoinedFields
		{
			get => _showJoinedFields;
			set
			{
				if (SetProperty(ref _showJoinedFields, value, nameof(ShowJoinedFields)))
				{
					_tool.ShowJoinedFields = value;
					XtToolCustomizer.Save(_tool);
					StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.ShowJoinedFields, value);
					// Setting this calls Refresh on the report view model, where Title, Author and
					// the drawing options only request publication.
					_reportVM.Refresh();
				}
			}
		}

		public bool ShowGeometryInfo
		{
			get => _showGeometryInfo;
			set
			{
				if (SetProperty(ref _showGeometryInfo, value, nameof(ShowGeometryInfo)))
				{
					_tool.ShowGeometryInfo = value;
					XtToolCustomizer.Save(_tool);
					StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.ShowGeometryInfo, value);
					_reportVM.Refresh();
				}
			}
		}

		public bool HasUnknownCS
		{
			get => _hasUnknownCS;
			set
			{
				if (!SetProperty(ref _hasUnknownCS, value, nameof(HasUnknownCS)))
					return;
				// The SpatialReferenceName getter depends on this flag, so its binding is notified
				// as well.
				OnPropertyChanged(nameof(SpatialReferenceName));
			}
		}

		public bool HasGeographicCS
		{
			get => _hasGeographicCS;
			// CanSelectOutputUnits reads this field, but this setter notifies neither OutputUnits
			// nor the LinearUnits view; RefreshOutputUnits does both.
			set => SetProperty(ref _hasGeographicCS, value, nameof(HasGeographicCS));
		}

		public IEnumerable<EnumUIItem<Units>> SourceUnits { get; }

		public EnumUIItem<Units> SourceUnitsForUnknownCS
		{
			// A new item is built from the tool's value on each read.
			get => EnumUIItem<Units>.Create(_tool.SourceUnitsForUnknownCS);
			set
			{
				// A null from the binding is ignored, and the tool keeps its unit.
				if (value == null)
					return;
				var u = value.RealValue;
				if (_tool.SourceUnitsForUnknownCS == u)
					return;
				_tool.SourceUnitsForUnknownCS = u;
				OnPropertyChanged();
				// Re-runs the filter so that Unknown drops out of the list after the first real
				// unit is chosen.
				CollectionViewSource.GetDefaultView(SourceUnits).Refresh();
				_reportVM.Refresh();
			}
		}

		internal void RefreshSourceUnits()
		{
			CollectionViewSource.GetDefaultView(SourceUnits).Refresh();
			OnPropertyChanged(nameof(SourceUnitsForUnknownCS));
		}

		/// <summary>
		/// True for projected or unknown systems, and for geographic ones only after an explicit
		/// spatial reference is set.
		/// </summary>
		public bool CanSelectOutputUnits => !_hasGeographicCS || _spatialReference != null;

		public IEnumerable<EnumUIItem<Units>> LinearUnits { get; }

		public EnumUIItem<Units> OutputUnits
		{
			// The stored choice is kept while the getter shows decimal degrees, and it reappears
			// once selection is allowed again.
			get => CanSelectOutputUnits ? _outputUnits : _outputDDUnits;
			set
			{
				if (value == null)
					return;
				if (SetProperty(ref _outputUnits, value, nameof(OutputUnits)))
				{
					_tool.OutputUnits = value.RealValue;
					XtToolCustomizer.Save(_tool);
					_reportVM.Refresh();
				}
			}
		}

		internal void RefreshOutputUnits()
		{
			CollectionViewSource.GetDefaultView(LinearUnits).Refresh();
			OnPropertyChanged(nameof(OutputUnits));
		}

		public string SpatialReferenceName
		{
			// Hidden while the coordinate system is unknown; the stored name is kept.
			get => HasUnknownCS ? null : _spatialReferenceName;
			set => SetProperty(ref _spatialReferenceName, value, nameof(SpatialReferenceName));
		}

		public IXtSpatialReference SpatialReference
		{
			get => _spatialReference;
			set
			{
				if (SetProperty(ref _spatialReference, value, nameof(SpatialReference)))
				{
					// RefreshOutputUnits runs last because CanSelectOutputUnits depends on the new
					// _spatialReference, which changes both the filter and the displayed unit.
					SpatialReferenceName = _spatialReference?.Name;
					_tool.SpatialReference = value;
					_reportVM.Refresh();
					RefreshOutputUnits();
				}
			}
		}

		public ICommand SelectSpatialReferenceCommand
		{
			get
			{
				// The command is created on first access and reused afterwards.
				return _selectSpatialReferenceCommand ??
					(_selectSpatialReferenceCommand = new RelayCommand((object param) =>
					{
						try
						{
							var ssr = new SpatialReferenceEventArgs(SpatialReference);
							var rp = RequestSpatialReference;
							IXtSpatialReference sr = null;
							if (rp != null)
								sr = rp(ssr);
							// A null result, a None type or having no handler counts as a cancel,
							// and the current reference is kept. For a multicast handler, only the
							// last subscriber's return value is used.
							if (sr == null || sr.SpatialReferenceType == XtSpatialReferenceType.None)
							{
								sr = null;
							}
							if (sr != null)
								SpatialReference = sr;

						}
						catch (Exception Exc)
						{
							Logger.Error(Exc);
						}
					}));
			}
		}

		public ICommand ClearSpatialReferenceCommand
		{
			get
			{
				return _clearSpatialReferenceCommand ??
					(_clearSpatialReferenceCommand = new RelayCommand((object param) =>
					{
						try
						{
							// Clearing goes through the setter. For a geographic system this turns
							// CanSelectOutputUnits off, so the output falls back to decimal
							// degrees.
							SpatialReference = null;
						}
						catch (Exception Exc)
						{
							Logger.Error(Exc);
						}
					}));
			}
		}

		public DrawingOption DrawingOption
		{
			get => _drawingOption;
			set
			{
				if (SetProperty(ref _drawingOption, value, nameof(DrawingOption)))
				{
					_tool.DrawingOption = value;
					XtToolCustomizer.Save(_tool);
					_reportVM.RequestPublication();
				}
			}
		}

		public ICommand SetDrawingOptionCommand
		{
			get
			{
				return _setDrawingOptionCommand ??
					(_setDrawingOptionCommand = new RelayCommand((object param) =>
				{
					try
					{
						// A parameter that is not a DrawingOption throws in the cast, and the
						// catch logs it. The statistics value is recorded even when the option did
						// not change.
						DrawingOption = (DrawingOption)param;
						StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.DrawingOption, DrawingOption);
					}
					catch (Exception Exc)
					{
						Logger.Error(Exc);
					}
				}));
			}
		}

		public bool MarkSelected
		{
			get => _markSelected;
			set
			{
				if (SetProperty(ref _markSelected, value, nameof(MarkSelected)))
				{
					_tool.MarkSelected = value;
					XtToolCustomizer.Save(_tool);
					StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.MarkFeature, value);
					_reportVM.RequestPublication();
				}
			}
		}

		public bool CanClipByFeature
		{
			get => _canClipByFeature;
			set
			{
				if (!SetProperty(ref _canClipByFeature, value, nameof(CanClipByFeature)))
					return;
				OnPropertyChanged(nameof(ClipType));
			}
		}

		public Template.ClipType ClipType
		{
			// When clipping by feature is not possible, View is reported, while _clipType keeps
			// the stored choice.
			get => CanClipByFeature ? _clipType : Template.ClipType.View;
			set
			{
				if (SetProperty(ref _clipType, value, nameof(ClipType)))
				{
					_tool.ClipType = value;
					XtToolCustomizer.Save(_tool);
					_reportVM.RequestPublication();
				}
			}
		}

		public ICommand SetClipTypeCommand
		{
			get
			{
				return _setClipTypeCommand ??
					(_setClipTypeCommand = new RelayCommand((object param) =>
					{
						try
						{
							ClipType = (Template.ClipType)param;
							StatisticsRegistry.SetValue(StatisticsName, StatisticsPropertyType.ClipType, ClipType);
						}
						catch (Exception Exc)
						{
							Logger.Error(Exc);
						}
					}));
			}
		}

		public ICollection<FontViewModel> FontsCollection
		{
			get => _fontsCollection;
			set => SetProperty(ref _fontsCollection, value, nameof(FontsCollection));
		}

		public FontViewModel SelectedFont
		{
			get => _selectedFont;
			set => SetProperty(ref _selectedFont, value, nameof(SelectedFont));
		}

		internal void UpdateStyles(Template.StyleSet styles)
		{
			// Runs only once: as long as FontsCollection is non-null, later style sets are
			// ignored.
			if (FontsCollection != null)
				return;
			FontsCollection = styles.StyleProperties
				.OfType<Template.Font>()
				.Select(f => {
					var fontVM = new FontViewModel(f);
					// Each font view model is subscribed, so any edit to any font republishes the
					// report.
					fontVM.PropertyChanged += OnFontPropertyChanged;
					return fontVM;
				}).ToArray();
			SelectedFont = FontsCollection.FirstOrDefault();
		}

		private void OnFontPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			_reportVM.RequestPublication();
		}
	}
}
