/*
 * Drives a parameter page that lists the focus map's graphics layers as checkable items and keeps
 * the primary parameter's selected-layer list in step with the checked items. The layer view
 * models are built once in the constructor. Each layer's SelectionChanged event refreshes the
 * bound derived properties, writes the checked layers into the parameter and then calls the tool's
 * UpdateParameters. The graphics type parameter is copied onto every layer so that element counts
 * are per type. Check-all and check-none work only in multiselect mode, toggling only in
 * single-select mode, and the page is complete only when the base page is complete and at least
 * one layer is checked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public sealed partial class XtGraphicsLayersPageVM : XtBaseParamPageVM
    {
        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        private ICommand _checkAllCmd;
        private ICommand _checkNoneCmd;
        private ICommand _toggleSelectedItemsCmd;

        /// <summary>
        /// Multiselect starts on, so the toggle command cannot run until it is switched off.
        /// </summary>
        private bool _isMultiselect = true;
        /// <summary>
        /// This flag is only one condition; the ShowSelectedObjectsOption getter also needs a
        /// checked layer that has a selection.
        /// </summary>
        private bool _showSelectedObjectsOption = true;

        public XtGraphicsLayersPageVM(
            IXtTool tool,
            XtBaseToolVM toolVM,
            string primaryParamName,
            bool forceTakeSelected = false)
            : base(tool, toolVM, primaryParamName)
        {
            _title = Properties.Resources.GraphicsLayersPage_Title;

            IXtMap map = toolVM.Document.FocusMap;
            // Only map layers of type XtGraphicsLayer are kept, and the array is fixed for the
            // life of the page.
            GraphicsLayers = map.GraphicsLayers
                .OfType<XtGraphicsLayer>()
                .Select(x => new XtGraphicsLayerViewModel(x))
                .ToArray();

            foreach (XtGraphicsLayerViewModel layer in GraphicsLayers)
            {
                layer.SelectionChanged += layer_SelectionChanged;
            }

            // Syncs the parameter and tool with the layers' state at page creation, before any
            // user interaction.
            UpdateSelectedGraphics();

            // The as-cast gives null if the parameter is missing or of another type, and
            // UpdateSelectionStrings then does nothing.
            UpdateSelectionStrings(_toolVM.Parameters[XtWorkPageVM.ParamNameGraphicsType] as XtEnumValueParameter<GraphicsType>);
        }
        private void layer_SelectionChanged(object sender, EventArgs e)
        {
            // Tells bindings to re-read the values derived from layer check states.
            OnPropertyChanged(() => AreAllItemsChecked);
            OnPropertyChanged(() => ShowSelectedObjectsOption);
            OnPropertyChanged(() => SelectedObjectsContent);

            // Runs after the notifications and pushes the new checked set into the parameter and
            // the tool.
            UpdateSelectedGraphics();
        }

        protected override UserControl ConstructView()
        {
            return new XtGraphicsLayersPage() { DataContext = this };
        }

        public IList<XtGraphicsLayerViewModel> GraphicsLayers { get; set; }

        public bool IsMultiselect
        {
            get { return _isMultiselect; }
            set
            {
                if (_isMultiselect != value)
                {
                    OnPropertyChanging(() => IsMultiselect);

                    _isMultiselect = value;

                    OnPropertyChanged(() => IsMultiselect);
                }
            }
        }
        
        public string SelectedObjectsContent
        {
            get
            {
                if (ShowSelectedObjectsOption)
                {
                    string content = Properties.Resources.XtDataSourceSelector_SelectedFeaturesContent;
                    // Both sums cover checked layers only. For example, checked layers with 3 of
                    // 10 and 2 of 5 elements give 5 and 15 as the two format arguments.
                    int selectedFeaturesCount = GraphicsLayers.Where(x => x.IsSelected).Select(x => x.SelectedElementsCountByType).Sum();
                    int selectedFeaturesSelected = GraphicsLayers.Where(x => x.IsSelected).Select(x => x.ElementCountByType).Sum();

                    return String.Format(content, selectedFeaturesCount, selectedFeaturesSelected);
                }

                return String.Empty;
            }
        }

        public bool ShowSelectedObjectsOption
        {
            // True only when the flag is set and at least one checked layer reports HasSelection.
            get { return _showSelectedObjectsOption && GraphicsLayers.Where(x => x.IsSelected).Any(x => x.HasSelection); }
            set
            {
                if (_showSelectedObjectsOption != value)
                {
                    _showSelectedObjectsOption = value;
                    OnPropertyChanged(() => ShowSelectedObjectsOption);
                }
            }
        }

        public bool UseSelectedObjects
        {
            get
            {
                // A direct cast, so a tool of any other type throws InvalidCastException.
                return ((XtGraphics2ShapesTool)_tool).UseSelectedObjects;
            }
            set
            {
                ((XtGraphics2ShapesTool)_tool).UseSelectedObjects = value;
                // Raises the notification even when the value is unchanged.
                OnPropertyChanged(() => UseSelectedObjects);
            }
        }

        public ICommand CheckAllCommand
        {
            get
            {
                // Whether the command can run follows IsMultiselect.
                return _checkAllCmd ?? (_checkAllCmd = new RelayCommand(
                    _ => SetLayersCheckedState(GraphicsLayers, f => true),
                    _ => IsMultiselect));
            }
        }

        public ICommand CheckNoneCommand
        {
            get
            {
                return _checkNoneCmd ?? (_checkNoneCmd = new RelayCommand(
                     _ => SetLayersCheckedState(GraphicsLayers, f => false),
                     _ => IsMultiselect));
            }
        }

        public ICommand ToggleSelectedItemsCommand
        {
            get
            {
                return _toggleSelectedItemsCmd ?? (_toggleSelectedItemsCmd = new RelayCommand(
                    p => ToggleItemsImpl(p),
                    p => CanToggleItems()));
            }
        }
        private bool CanToggleItems()
        {
            // Toggling is allowed only in single-select mode and only when there is at least one
            // layer.
            return !IsMultiselect && GraphicsLayers.Any();
        }
        private void UpdateSelectionStrings(XtEnumValueParameter<GraphicsType> parameter)
        {
            if (parameter == null)
            {
                return;
            }

            var graphicsType = parameter.Value;

            foreach (var item in GraphicsLayers)
            {
                item.GraphicsType = graphicsType;
            }

            OnPropertyChanged(() => ShowSelectedObjectsOption);
            OnPropertyChanged(() => SelectedObjectsContent);
        }
        private void ToggleItemsImpl(object p)
        {
            // Checked again because Execute can be called without a prior CanExecute.
            if (!CanToggleItems())
            {
                return;
            }

            // The argument is expected to be a collection of items. A non-collection or a
            // collection with no layer view models leads to no change.
            var selectedItems = p is IEnumerable ? ((IEnumerable)p).OfType<XtGraphicsLayerViewModel>().ToList() : null;
            if (selectedItems == null || !selectedItems.Any())
            {
                return;
            }

            // Every item gets the inverse of the last item's state. For example, [checked,
            // unchecked] turns both to checked.
            bool targetValue = !selectedItems.Last().IsSelected;
            selectedItems.ForEach(item => { item.IsSelected = targetValue; });
        }

        public string Tooltip
        {
            get
            {
                return Core.Properties.Resources.Graphics2Shapes_in_graphics_Description;
            }
        }

        private void UpdateSelectedGraphics()
        {
            // If the primary parameter is of another type it is left alone, but the tool is still
            // updated.
            var parameter = PrimaryParam as XtGraphicsLayersParameter;
            if (parameter != null)
            {
                parameter.SelectedGraphicsLayers = GraphicsLayers.Where(x => x.IsSelected).Select(x => x.Model).ToArray();
            }

            _tool.UpdateParameters(_toolVM.Parameters, null);
        }

        #region Working with tri-state checkbox values

        /// <summary>
        /// The tri-state value for a master checkbox: true when all layers are checked, false when
        /// none are, null when the states are mixed.
        /// </summary>
        public bool? AreAllItemsChecked
        {
            get
            {
                if (IsMultiselect)
                {
                    // This checks only that the list is not empty, so an empty list gives false.
                    bool isAnySelected = GraphicsLayers.Any();
                    if (!isAnySelected)
                    {
                        return false;
                    }

                    bool allItemsSelected = GraphicsLayers.OfType<XtGraphicsLayerViewModel>().All(f => f.IsSelected);
                    if (allItemsSelected)
                    {
                        return true;
                    }

                    bool allItemsUnselected = GraphicsLayers.OfType<XtGraphicsLayerViewModel>().All(f => !f.IsSelected);
                    if (allItemsUnselected)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                // Reached only in multiselect mode with a mix of checked and unchecked layers.
                return null;
            }
            set
            {
                // Assigning true or false sets every layer to that state.
                SetLayersCheckedState(GraphicsLayers, a => value.Value);
            }
        }

        #endregion

        #region working with parameters values

        /// <summary>
        /// Only a change to the graphics type parameter is handled here; all other parameter
        /// changes are ignored.
        /// </summary>
        protected override void OnParameterPropertyChanged(IXtParameter parameter, string paramPropertyName)
        {
            if (parameter != null && parameter.Name == XtWorkPageVM.ParamNameGraphicsType)
            {
                UpdateSelectionStrings((XtEnumValueParameter<GraphicsType>)parameter);
            }
        }

        public override bool Complete
        {
            get
            {
                // If the base page is not complete the result is false, whatever the layers'
                // state.
                return base.Complete
                    ? GraphicsLayers.OfType<XtGraphicsLayerViewModel>().Any(f => f.IsSelected)
                    : false;
            }
        }

        #endregion
    }
}
