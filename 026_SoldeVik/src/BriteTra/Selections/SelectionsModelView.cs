/*
 * A WPF view model for a window that manages named feature selections across the map's layers. The
 * constructor stores the window and application, gets the selections manager extension, starts a
 * one-second Windows Forms timer and wires document and active-view events. Bindable collections
 * raise PropertyChanged only when a different instance is assigned. CreateFromSelectionCommand and
 * AddLayersToSelectionCommand are built once and cached, while FinishCommand and HelpCommand build
 * a new RelayCommand on every read. Both cached commands first check the time-limited license and
 * the extension helper's Enabled flag, then register a uniquely named selection in the manager and
 * add its wrapper to Selections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.UI;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.Common;
using BriteTra.Resources;
using License = SoldeVik.Common.Licensing.License;

namespace BriteTra.Selections
{
	internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
	{
		private ObservableCollection<ActiveLayer> _layers;
		private IxdaVanExtensionHelper _ixdaVanExtensionHelper;
		private ILayer _selectedLayer;
		private IApplication _application;
		private IMxDocument _mxDocument;
		private readonly Window _window;

		private ICommand _createFromSelectionCommand;
		private ICommand _panCommand;
		private ICommand _zoomCommand;
		private ICommand _saveCommand;
		private ICommand _loadCommand;
		private ICommand _activateCommand;
		private ICommand _deactivateCommand;
		private ICommand _activateSelectionCommand;
		private ICommand _deactivateSelectionCommand;
		private ICommand _addToCurrentSelectionCommand;
		private ICommand _selectFromCurrentSelectionCommand;
		private ICommand _addQueryToCurrentSelectionCommand;
		private ICommand _selectQueryFromCurrentSelectionCommand;
		private ICommand _createSelectionCommand;
		private ICommand _createLayerCommand;
		private ICommand _selectionInfoCommand;
		private ICommand _removeSelectedCommand;
		private ICommand _removeQueriesCommand;
		private ICommand _removeSelectionCommand;
		private ICommand _renameSelectionCommand;
		private ICommand _clearSelectionCommand;
		private ICommand _exportToDatasetCommand;
		private ICommand _removeAllQueriesCommand;
		private ICommand _addLayersToSelectionCommand;
		private ICommand _panSelectionCommand;
		private ICommand _zoomSelectionCommand;
		private ICommand _refreshSelectionCommand;
		private ICommand _uniteSelectionCommand;
		private ICommand _intersectSelectionCommand;
		private ICommand _subtractSelectionCommand;

		public event PropertyChangedEventHandler PropertyChanged;

		public SelectionsModelView (Window window, IApplication app)
		{
			_window = window;
			// Hooking Closed ties teardown in OnClose to the window's lifetime rather than to
			// Dispose.
			_window.Closed += OnClose;
			_application = app;
			_mxDocument = _application.Document as IMxDocument;
			_selectionManagerExtension = SelectionHelpers.GetSelectionsManagerExtension();

			// The timer is enabled as soon as it is created, so TimerElapsed fires every 1000 ms
			// from construction on.
			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 1000;
			_timer.Enabled = true;
			_timer.Tick += TimerElapsed;
			_ixdaVanExtensionHelper = new IxdaVanExtensionHelper(_application);

			// Both collections are created before the update and event-wiring calls below, so they
			// are already non-null when those calls run.
			SelectedActiveLayers = new ActiveLayers();
			SelectedItems = new ObservableCollection<object>();

			UpdateVisibleForm();
			WireDocumentEvents();
			WireActiveViewEvents();
		}

		/// <summary>
		/// Only the timer is released here.
		/// </summary>
		public void Dispose ()
		{
			if (_timer != null)
			{
				_timer.Dispose();
			}
		}

		public ObservableCollection<ActiveLayer> Layers
		{
			get
			{
				return _layers;
			}
			set
			{
				if (_layers != value)
				{
					_layers = value;
					OnPropertyChanged(ReflectionUtils.GetName(() => Layers));
				}
			}
		}

		public ILayer SelectedLayer {
			get
			{
				return _selectedLayer;
			}
			// A different layer refetches its selection extension and replaces
			// LayerExtensionSelectionQueries with a new collection copied from
			// GetSelectionQueries, so bindings see a new instance instead of an edited one.
			set
			{
				if (_selectedLayer != value)
				{
					_selectedLayer = value;
					_layerSelectionExtension = SelectionHelpers.GetLayerSelectionsExtension(_selectedLayer);
					LayerExtensionSelectionQueries = new ObservableCollection<SelectionQueryItem>(_layerSelectionExtension.GetSelectionQueries());
					OnPropertyChanged(ReflectionUtils.GetName(() => SelectedLayer));
				}
			}
		}

		private ObservableCollection<SelectionQueryItem> _layerExtensionSelectionQueries;
		public ObservableCollection<SelectionQueryItem> LayerExtensionSelectionQueries
		{
			get
			{
				return _layerExtensionSelectionQueries;
			}
			set
			{
				if (_layerExtensionSelectionQueries != value)
				{
					_layerExtensionSelectionQueries = value;
					OnPropertyChanged(ReflectionUtils.GetName(() => LayerExtensionSelectionQueries));
				}
			}
		}

		/// <summary>
		/// Wraps the WPF window's native handle so Windows Forms dialogs can use it as their
		/// parent; a new wrapper is built on every read.
		/// </summary>
		private System.Windows.Forms.IWin32Window Owner
		{
			get
			{
				return Win32Window.From(new System.Windows.Interop.WindowInteropHelper(_window).Handle);
			}
		}

		private ObservableCollection<SelectionExtensionItemWrapper> _selections;
		public ObservableCollection<SelectionExtensionItemWrapper> Selections
		{
			get
			{
				return _selections;
			}
			set
			{
				if (_selections != value)
				{
					_selections = value;
					OnPropertyChanged(ReflectionUtils.GetName(() => Selections));
				}
			}
		}

		private ObservableCollection<ILayer> _activeSeletedLayers;
		public object SelectedQuery { get; set; }

		public ObservableCollection<object> SelectedItems { get; private set; }

		public ActiveLayers SelectedActiveLayers { get; private set; }

		private LayerSelectionsExtension _layerSelectionExtension;
		private SelectionsManagerExtension _selectionManagerExtension;
		private IGeoDatabaseBridge2 _geodatabaseBridge;
		/// <summary>
		/// Created once through its COM CLSID on first access and reused afterwards.
		/// </summary>
		private IGeoDatabaseBridge2 GeodatabaseBridge
		{
			get
			{
				if (_geodatabaseBridge == null)
				{
					_geodatabaseBridge = (IGeoDatabaseBridge2) Activator.CreateInstance(Type.GetTypeFromCLSID(typeof(GeoDatabaseHelperClass).GUID));
				}
				return _geodatabaseBridge;
			}
		}
		private System.Windows.Forms.Timer _timer;

		private DocumentEventBridge _documentEvents;
		private IActiveViewEvents_Event _activeViewEvents;
		private readonly List<IActiveViewEvents_Event> _mapEventList = new List<IActiveViewEvents_Event>();

		public ICommand FinishCommand
		{
			get
			{
				// The window is closed only while it is visible, and closing raises Closed, which
				// runs OnClose.
				return new RelayCommand(parameter =>
				{
					if (_window != null)
					{
						if (_window.IsVisible)
						{
							_window.Close();
						}
					}
				});
			}
		}
		public ICommand HelpCommand
		{
			get
			{
				// The parameter is converted to an integer topic id; a non-numeric string makes
				// Convert.ToInt32 throw, while null gives 0.
				return new RelayCommand((param) => HelpService.Instance.ShowHelpTopicById(null, Convert.ToInt32(param)));
			}
		}
		public ICommand CreateFromSelectionCommand
		{
			get
			{
				if (_createFromSelectionCommand == null)
				{
					_createFromSelectionCommand = new RelayCommand((param) =>
					{
						Logger.Info(StringLookup.Decrypt("", 57660), new object[] { });
						try
						{
							// If either check fails the command does nothing and logs no error.
							if (License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled)
							{
								IFeatureSelection selection = null;
								SelectionQueryItem queryItem = null;
								List<string> uids = new List<string>();
								// Only feature layers whose selection set holds at least one
								// feature contribute a query item; other layers are skipped.
								foreach (IFeatureLayer layer in Layers.Select(x => x.Layer).OfType<IFeatureLayer>())
								{
									if ((selection = layer as IFeatureSelection) == null || selection.SelectionSet.Count <= 0)
										continue;

									LayerSelectionsExtension layerSelectionsExtension = SelectionHelpers.GetLayerSelectionsExtension(layer);
									layerSelectionsExtension.GetSelectionQueries();
									queryItem = layerSelectionsExtension.CreateSelectionQueryItem();
									// The new query item records the selected object IDs and their
									// count, and its UID is what links it to the selection created
									// below.
									queryItem.AddListIDs(selection.SelectionSet.IDs.AsEnumerable());
									queryItem.FeaturesCount = selection.SelectionSet.Count;

									uids.Add(queryItem.UID);
								}
								// The name is made unique against the names already in Selections,
								// using the resource template.
								string name = SelectionHelpers.GenerateUniqueName(Selections.Select(s => s.Name), BriteTra.Resources.Resource.SelectionManagerSelectionNameTemplate);
								// With two layers holding 3 and 0 selected features, uids has one
								// entry; if no layer has a selection, uids is empty and an empty
								// selection is still added.
								SelectionExtensionItem addedExtensionItem = _selectionManagerExtension.Add(name, uids);
								// The wrapper is given every layer in Layers, not only the ones
								// that contributed queries.
								SelectionExtensionItemWrapper wrapper = new SelectionExtensionItemWrapper(addedExtensionItem, Layers.Select(x => x.Layer), _mxDocument);
								Selections.Add(wrapper);
								// Marks the map document as changed so the new selection is
								// counted as unsaved.
								SetDocumentDirty();
							}
						}
						catch (Exception exception)
						{
							// Exceptions are logged and swallowed, so they never reach the caller
							// of the command.
							Logger.Error(exception, StringLookup.Decrypt("", 62861));
						}
					});
				}
				return _createFromSelectionCommand;
			}
		}
		public ICommand AddLayersToSelectionCommand
		{
			get
			{
				if (_addLayersToSelectionCommand == null)
				{
					_addLayersToSelectionCommand = new RelayCommand((param) =>
					{
						Logger.Info(StringLookup.Decrypt("", 61584), new object[] { });
						try
						{
							if (License.TimeLimitedLicense.Check(false, false) && _ixdaVanExtensionHelper.Enabled)
							{
								// The parameter must be a DragLayers2SelectionWrapper; any other
								// type throws an InvalidCastException, which the catch below logs.
								SelectionExtensionItemWrapper currentSelectionItem = ((DragLayers2SelectionWrapper)param).Selection;
								IEnumerable<ILayer> currentLayers = ((DragLayers2SelectionWrapper)param).Layers;
								SelectionExtensionItemWrapper selection;
								// A null target selection means the layers were dropped onto no
								// existing selection, so a new empty selection is created and then
								// filled from the dropped layers.
								if (currentSelectionItem == null)
								{
									string name = SelectionHelpers.GenerateUniqueName(Selections.Select(s => s.Name), BriteTra.Resources.Resource.SelectionManagerSelectionNameTemplate);
									SelectionExtensionItem addedExtensionItem = _selectionManagerExtension.Add(name, new List<string>());
									selection = new SelectionExtensionItemWrapper(addedExtensionItem, Layers.Select(x => x.Layer), _mxDocument);
									selection.RefreshFromLayers(currentLayers);
									Selections.Add(selection);
								}
								else
								{
									// The target is matched by reference; if it is no longer in
									// Selections, nothing is changed.
									selection = Selections.FirstOrDefault(x => x == currentSelectionItem);
									if (selection != null)
										selection.RefreshFromLayers(currentLayers);
								}
							}
						}
						catch (Exception exception)
						{
							Logger.Error(exception, StringLookup.Decrypt("", 63009));
						}
					});
				}
				return _addLayersToSelectionCommand;
			}
		}
	}
}
