using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.Licensing;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;
using BriteTra.Common;
using BriteTra.Resources;
using Res = BriteTra.Resources.Resource;

namespace BriteTra.Selections
{
	/// <summary>
	/// Model view for the selections window
	/// </summary>
	internal sealed partial class SelectionsModelView : DependencyObject, IDisposable, INotifyPropertyChanged, IDragSource2, IDropTarget2
	{
		#region ViewModel Properties

		#region Commands

		/// <summary>
		/// Gets the create selection command.
		/// When executed this command will create a new saved selection
		/// by capturing the current layer selections.
		/// </summary>
		/// <value>The create selection command.</value>
		public ICommand CreateSelectionCommand
		{
			get
			{
				if (_createSelectionCommand == null)
				{
					_createSelectionCommand = new RelayCommand(param =>
					{
						Logger.Info(Res.LogMsg18); //Creating selection from dialog... 

						try
						{
							#region License
							if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
								return;
							if (!_ixdaVanExtensionHelper.Enabled)
								return;
							#endregion

							var queries = new List<string>();

							foreach (ActiveLayer layer in SelectedActiveLayers)
							{
								//Retrieve the selection query
								if (((IFeatureSelection)layer.Layer).SelectionSet.Count == 0)
									continue;

								//Get selection query item, and add to manager extension
								SelectionQueryItem item = SelectionHelpers.GetLayerSelectionsExtension(layer.Layer).CreateSelectionQueryItem();
								item.AddListIDs(((IFeatureSelection)layer.Layer).SelectionSet.IDs.AsEnumerable());
								item.FeaturesCount = ((IFeatureSelection)layer.Layer).SelectionSet.Count;
								queries.Add(item.UID);
							}
							if (queries.Count > 0)
							{
								string name = SelectionHelpers.GenerateUniqueName(
									_selectionManagerExtension.Items.Select(s => s.Name), Res.SelectionManagerSelectionNameTemplate);
								SelectionExtensionItem newSelection = _selectionManagerExtension.Add(
								name,
								queries);
							var selectedLayers = Layers.Select(x => x.Layer);
							var item2 = new SelectionExtensionItemWrapper(newSelection, selectedLayers, _mxDocument);
							Selections.Add(item2);

							//Mark document dirty
							SetDocumentDirty();
							}
						}
						catch (Exception ex)
						{
							Logger.Error(ex, Res.LogMsg19); //Error creating selection query from dialog
						}
					});
				}
				return _createSelectionCommand;
			}
		}

		/// <summary>
		/// Gets the create layer command.
		/// When executed this command will create a new selection layer
		/// from the layer query item passed as parameter.
		/// </summary>
		/// <value>The create layer from selection command.</value>
		public ICommand CreateLayerCommand
		{
			get
			{
				if (_createLayerCommand == null)
				{
					_createLayerCommand = new RelayCommand(param =>
					{
						Logger.Info(Res.LogMsg20); //Creating selection from query item... 

						try
						{
							#region License
							if (SoldeVik.Common.Licensing.License.TimeLimitedLicense.Check(false, false))
								return;
							if (!_ixdaVanExtensionHelper.Enabled)
								return;
							#endregion

							var l = param as LayerQueryItem;
							var layer = l.Layer;

							if (layer == null)
								return;
							var featureClass = (layer as IDisplayTable).DisplayTable as IFeatureClass;
							if (featureClass == null)
								return;

							//Name the layer insuring its name is unique among the map's feature layers
							string name = SelectionHelpers.GenerateUniqueName(_mxDocument.FocusMap.GetLayers(UIDs.FeatureLayer, true, null)
								.Select(fl => fl.Name),
								layer.Name + Res.SelectionManagerCreatedSelectionLayerNameTemplate);

							//Create a new temporary feature layer
							// Copy layer and its FeatureSelection
							var seedLayer = ArcGisExtensions.CopyPersistStream((IPersistStream)layer) as IFeatureLayer;

							//Get the copied layer's selection set and replace it with the query's features
							var selection = (seedLayer as IFeatureSelection).SelectionSet;
							var selectedIDs = selection.IDs.AsEnumerable().ToArray();
							GeodatabaseBridge.RemoveList(selection, ref selectedIDs); //Remove all first
							var queryIds = l.QueryItem.FeatureIDs.Union(SelectionHelpers.GetObjectIdsWhere(featureClass, l.QueryItem.Expression)).ToArray();
							GeodatabaseBridge.AddList(selection, ref queryIds); //Add query items

							// Create a temporary layer based on new selection
							IFeatureLayer newLayer = (seedLayer as IFeatureLayerDefinition2).CreateSelectionLayer(name, true, string.Empty, string.Empty);

							//add the temp feature layer to the map
							if (_mxDocument.ActivatedView is IMap)
								(_mxDocument.ActivatedView as IMap).AddLayer(newLayer);
							else
								_mxDocument.FocusMap.AddLayer(newLayer);
							_mxDocument.ActiveView.PartialRefresh(GetAllDrawPhases(), null, null);
						}
						catch (Exception ex)
						{
							Logger.Error(ex, Res.LogMsg21); //Error creating selection layer from query
						}
					});
				}
				return _createLayerCommand;
			}
		}

		/// <summary>
		/// Gets the save command.
		/// When executed this command will save the expression to
		/// a file (locally).
		/// </summary>
		/// <value>The save selection command.</value>
		public ICommand SaveCommand
		{
			get
			{
				if (_saveCommand == null)
				{
					_saveCommand = new RelayCommand(param =>
					{
						var item = param as SelectionQueryItem;
						var selectionQuery = item.Expression;
						using (var d = new System.Windows.Forms.SaveFileDialog()
						{
							Filter = Res.ExpressionFilesFilter,
							OverwritePrompt = true,
							RestoreDirectory = true,
							FileName = Res.ExpressionFilesExportFileNameTemplate
						})
						{
							if (d.ShowDialog(Owner) == System.Windows.Forms.DialogResult.OK)
							{
								try
								{
									File.WriteAllText(d.FileName, selectionQuery, Encoding.Unicode);
								}
								catch (Exception e)
								{
									Logger.Error(e, Res.LogMsg1, d.FileName); //Error while writing expression file
									System.Windows.Forms.MessageBox.Show(e.Message, Res.IxdaVanName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
								}
							}
						}
					});
				}
				return _saveCommand;
			}
		}

		/// <summary>
		/// Gets the load command.
		/// When executed this command will load an expression from
		/// a file (locally).  This will replace the currently
		/// selected saved query's expression... if there is one
		/// selected.
		/// </summary>
		/// <value>The load command.</value>
		public ICommand LoadCommand
		{
			get
			{
				if (_loadCommand == null)
				{
					_loadCommand = new RelayCommand(param =>
					{
						var item = param as SelectionQueryItem;
						var selectedLayer = SelectedLayer as IFeatureSelection;
						using (var dialog = new System.Windows.Forms.OpenFileDialog()
						{
							Filter = Res.ExpressionFilesFilter,
							RestoreDirectory = true,
							Multiselect = false
						})
						{
							if (dialog.ShowDialog(Owner) == System.Windows.Forms.DialogResult.OK)
							{
								string expression;
								try
								{
									expression = File.ReadAllText(dialog.FileName, Encoding.Unicode);
								}
								catch (Exception e)
								{
									Logger.Error(e, Res.LogMsg2, dialog.FileName); //Error while reading expression file
									System.Windows.Forms.MessageBox.Show(e.Message, Res.IxdaVanName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
									return;
								}
								if (string.IsNullOrEmpty(expression))
									expression = null;
								if (item != null)
								{
									//Update the query object
									_layerSelectionExtension[item.UID].Expression = expression;

									SetDocumentDirty();

									//Perform the selection on the selected layer
									var queryFilter = new QueryFilterClass
									{
										WhereClause = expression
									};
									selectedLayer.SelectFeatures(queryFilter, esriSelectionResultEnum.esriSelectionResultNew, false);
									_mxDocument.ActiveView.Refresh();

									//Load the expression to selection query
									LayerExtensionSelectionQueries = new ObservableCollection<SelectionQueryItem>(_layerSelectionExtension.GetSelectionQueries());
								}
								else
								{
									//Need to create a new selection query first
									//It is named after the file, or gets a unique default name
									string selectionTitle = string.Empty;
									if (!string.IsNullOrEmpty(dialog.FileName))
									{
										var path = Path.GetFileNameWithoutExtension(dialog.FileName);
										if (!string.IsNullOrEmpty(path))
										{
											if (!LayerExtensionSelectionQueries.Any(x => x.Name == path))
											{
												selectionTitle = path;
											}
										}
									}
									LayerSelectionsExtension layerSelectionExtension = SelectionHelpers.GetLayerSelectionsExtension(SelectedLayer);
									IEnumerable<SelectionQueryItem> selectionQueryItems = layerSelectionExtension.GetSelectionQueries();
									if (string.IsNullOrEmpty(selectionTitle))
									{
										selectionTitle = SelectionHelpers.GenerateUniqueName(selectionQueryItems.Select(x => x.Name), SelectedLayer.Name + Res.SelectionManagerLayerQueryNameTemplate);
									}
									_layerSelectionExtension.Add(selectionTitle, expression, Guid.NewGuid().ToString("B"));
									//Mark document dirty
									SetDocumentDirty();
									LayerExtensionSelectionQueries = new ObservableCollection<SelectionQueryItem>(layerSelectionExtension.GetSelectionQueries());
								}
							}
						}
					});
				}
				return _loadCommand;
			}
		}

		#endregion Commands

		#endregion ViewModel Properties

		#region Document Events

		/// <summary>
		/// Wires the document events.
		/// </summary>
		private void WireDocumentEvents()
		{
			_documentEvents = new DocumentEventBridge(_mxDocument);
			_documentEvents.SelectionChanged += NewOrOpenDocument;
			_documentEvents.ViewReplaced += NewOrOpenDocument;
			_documentEvents.CloseDocument += CloseDocument;
			_documentEvents.NewDocument += ActiveViewChanged;
			_documentEvents.ActiveViewChanged += MapsChanged;
		}

		/// <summary>
		/// Unwires the document events.
		/// </summary>
		private void UnwireDocumentEvents()
		{
			if (_documentEvents != null)
			{
				_documentEvents.SelectionChanged -= NewOrOpenDocument;
				_documentEvents.ViewReplaced -= NewOrOpenDocument;
				_documentEvents.CloseDocument -= CloseDocument;
				_documentEvents.NewDocument -= ActiveViewChanged;
				_documentEvents.ActiveViewChanged -= MapsChanged;
				_documentEvents = null;
			}
		}

		/// <summary>
		/// Handles the ActiveViewChanged event of the document.
		/// </summary>
		private void ActiveViewChanged(object sender)
		{
			UnwireActiveViewEvents();
			WireActiveViewEvents();
			UpdateVisibleForm();
		}

		/// <summary>
		/// Handles the MapsChanged event of the document.
		/// </summary>
		private void MapsChanged(object sender)
		{
			UnwireActiveViewEvents();
			WireActiveViewEvents();
		}

		#endregion Document Events

		/// <summary>
		/// Maps the changed.
		/// </summary>
		private void MapChanged()
		{
			UpdateVisibleForm();
		}

		/// <summary>
		/// Items added.
		/// </summary>
		/// <param name="item">The item.</param>
		private void ItemAdded(object item)
		{
			var featureLayer = item as IFeatureLayer;

			if (featureLayer == null || !SelectionHelpers.HasFeatureClass(featureLayer))
				return;

			//Add the layer to the Layer list
			var activeLayer = new ActiveLayer(featureLayer);
			activeLayer.VisibilityChanged += LayerVisibilityChanged;
			Layers.Add(activeLayer);
			// Sync layers with map member layers
			SyncronizeLayers(featureLayer);
			//Refresh layer's selection queries
			SyncronizeSelections(GetStoredSelections());
		}

		/// <summary>
		/// Items deleted.
		/// </summary>
		/// <param name="item">The item.</param>
		private void ItemDeleted(object item)
		{
			var featureLayer = item as IFeatureLayer;
			if (featureLayer == null || !SelectionHelpers.HasFeatureClass(featureLayer))
				return;

			var activeLayer = Layers.FirstOrDefault(x => x.Layer == featureLayer);
			switch (activeLayer != null)
			{
				case true:
					activeLayer.VisibilityChanged -= LayerVisibilityChanged;
					Layers.Remove(activeLayer);
					break;
			}
			//Take out any selection rows
			for (int i = Selections.Count - 1; i >= 0; i--)
			{
				LayerQueryItem layerList = Selections[i].LayersQueryItems.FirstOrDefault(x => x.Layer == featureLayer);
				switch (layerList != null)
				{
					case true:
						Selections[i].LayersQueryItems.Remove(layerList);
						switch (Selections[i].LayersQueryItems.Count == 0)
						{
							// All layers removed from a selection
							// delete that selection
							case true:
								Selections.RemoveAt(i);
								break;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Items reordered.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <param name="toIndex">To index.</param>
		private void ItemReordered(object item, int toIndex)
		{
			var featureLayer = item as IFeatureLayer;
			switch (featureLayer != null && SelectionHelpers.HasFeatureClass(featureLayer))
			{
				case true:
					// Sync layers with map member layers
					SyncronizeLayers(featureLayer);
					break;
				default:
					return;
			}
		}
	}
}
