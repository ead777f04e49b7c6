using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using SoldeVik.IxdaVan.Tools.ThematicMapper;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop;
using SoldeVik.IxdaVan.UI.Common.DragAndDrop.Utilities;
using SoldeVik.IxdaVan.UI.View;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    public class GroupViewModel : DynamicViewModel<ThemeGroupLayer>, ITreeModel, IDragSource, IDropTarget
    {
        /// <summary>Whether the group layer is displayed at all scales</summary>
        private bool _showAtAllScales;

        /// <summary>
        /// Constructs a new theme group layer view model in the theme manager with the
        /// provided model and parent theme.
        /// </summary>
        /// <param name="group">The group to create the view model for.</param>
        /// <param name="parentTheme">The parent theme that contains this group.</param>
        public GroupViewModel(ThemeGroupLayer group, ThemeViewModel parentTheme)
            : base(group)
        {
            ParentTheme = parentTheme;

            MinScale2 = group.MinimumScale;
            MaxScale2 = group.MaximumScale;
            _showAtAllScales = Math.Abs(MinScale2) < 1e-7 && Math.Abs(MaxScale2) < 1e-7;

            ChildLayers = new ObservableCollection<object>
            (
                from child in @group.Sublayers
                select child is ThemeGroupLayer
                    ? (object) new GroupViewModel((ThemeGroupLayer) child, ParentTheme)
                    : new RuleViewModel((ThemeLayer) child, ParentTheme)
            );

            ChildLayers.CollectionChanged += ChildrenVM_CollectionChanged;
            PropertyChanged += GroupViewModel_PropertyChanged;

            UpdateParents(Model);

            Validate();
        }

        /// <summary>List of child layers that the group contains</summary>
        public ObservableCollection<object> ChildLayers { get; private set; }

        /// <summary>Parent theme that the group is in</summary>
        public ThemeViewModel ParentTheme { get; set; }

        /// <summary>Minimum scale at which the group layer is displayed</summary>
        public double MinScale2 { get; private set; }

        /// <summary>Maximum scale at which the group layer is displayed</summary>
        public double MaxScale2 { get; private set; }

        /// <summary>Gets/Sets the name of the group</summary>
        public string Name
        {
            get { return Model.Name; }
            set
            {
                if (value != Model.Name)
                {
                    Model.Name = value;
                    Validate();
                    OnPropertyChanged(() => Name);
                }
            }
        }

        /// <summary>Whether the group layer is displayed at all scales</summary>
        public bool ShowAtAllScales
        {
            get { return _showAtAllScales; }
            set
            {
                if (_showAtAllScales == value)
                    return;

                _showAtAllScales = value;
                if (_showAtAllScales)
                {
                    MaxScale2 = Model.MaximumScale;
                    MinScale2 = Model.MinimumScale;
                    Model.MaximumScale = 0;
                    Model.MinimumScale = 0;
                }
                else
                {
                    Model.MaximumScale = MaxScale2;
                    Model.MinimumScale = MinScale2;
                }
                OnPropertyChanged("MinimumScale");
                OnPropertyChanged("MaximumScale");
                OnPropertyChanged(() => ShowAtAllScales);
            }
        }

        /// <summary>
        /// Provides the child items of the view model
        /// </summary>
        /// <param name="parent">The parent to provide the children of.</param>
        /// <returns>A standard enumerable of child layers</returns>
        public System.Collections.IEnumerable GetChildren(object parent)
        {
            //If parent is null, from the top-level of the group, so give back the Children
            //Collection, otherwise give back the child groups children
            return parent == null 
                ? ChildLayers
                : parent is GroupViewModel
                    ? ((GroupViewModel) parent).ChildLayers
                    : null;
        }

        /// <summary>
        /// Checks to see if the group has any children
        /// </summary>
        /// <param name="parent">The parent to check for children</param>
        /// <returns>Whether the provided parent has children</returns>
        public bool HasChildren(object parent)
        {
            var children = GetChildren(parent);
            return children != null && children.Cast<object>().Count() > 0;
        }

        /// <summary>
        /// Visits each child layer of the provided group
        /// </summary>
        /// <param name="parentGroup">Group whose child layers are visited.</param>
        private void UpdateParents(ThemeGroupLayer parentGroup)
        {
            foreach (var child in parentGroup.Sublayers)
            {
            }
        }

        /// <summary>
        /// Validates the state of the group, creating any validation errors for items that
        /// are missing properties, etc.
        /// </summary>
        private void Validate()
        {
            if (string.IsNullOrWhiteSpace(Model.Name))
                Messages.SetErrors("SymbologyLayerName", SoldeVik.IxdaVan.UI.Properties.Resources.ThemeManagerLayerNameEmpty);
            else
                Messages.ClearErrors("SymbologyLayerName");
        }

        private void GroupViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ThemeApplicable.Instance.IsApplicable = true;
        }

        private void ChildrenVM_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            ThemeApplicable.Instance.IsApplicable = true;
        }

        /// <summary>
        /// Gets the drop effects of a given object when dropped into a newly created group.
        /// <remarks>
        /// Accepts rules and groups and returns them as a move, unless control is held down,
        /// which then returns them as a copy
        /// </remarks>
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        public DragDropEffects GetDropEffects(IDraggedData dataObject)
        {
            object data;
            if ((!dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out data)) &&
                (!dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out data)) || 
                data == null)
            {
                return DragDropEffects.None;
            }

            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)
                ? DragDropEffects.Copy
                : DragDropEffects.Move;
        }

        /// <summary>
        /// Drops an object into the group creating a copy of the underlying theme when moving between
        /// groups.
        /// </summary>
        /// <remarks>
        /// gets the TOC item under the drop item, gets a clone of it, inserts it into the correct spot, then remove the old item
        /// needs to be done because TOC items contain layers that need references attached to the group still
        /// </remarks>
        /// <param name="dataObject">Dropped rule.</param>
        /// <param name="controlFlag">Check for whether the flag is set to clone</param>
        /// <param name="isAboveElement">
        /// When set to true, inserts above the drop element, else inserts under the drop element.
        /// </param>
        public void Drop(IDraggedData dataObject, ControlDroping controlFlag, bool isAboveElement)
        {
            object data;
            if ((!dataObject.Values.TryGetValue(typeof(RuleViewModel).FullName, out data)) &&
                (!dataObject.Values.TryGetValue(typeof(GroupViewModel).FullName, out data)) ||
                data == null)
            {
                return;
            }

            ThemeBaseLayer baseLayerToDrop = null;
            if (data is RuleViewModel)
                baseLayerToDrop = ((RuleViewModel) data).Model;
            else if (data is GroupViewModel)
                baseLayerToDrop = ((GroupViewModel) data).Model;

            if (baseLayerToDrop == null || ((baseLayerToDrop == Model) && (controlFlag != ControlDroping.Control)))
            {
                return;
            }

            ThemeBaseLayer layerAfterUniqueValueAdd = null;
            ThemeGroupLayer parentGroup = null;
            if (isAboveElement)
            {
                var originalLayers = ThemeViewModel.FindLayerParentCollection(Model, ParentTheme.Model, ref parentGroup);
                if (originalLayers == null)
                    return;

                var currDropIndex = originalLayers.IndexOf(Model);
                if (currDropIndex != -1)
                {
                    layerAfterUniqueValueAdd = baseLayerToDrop.Clone();
                    originalLayers.Insert(currDropIndex, layerAfterUniqueValueAdd);
                }
            }
            else
            {
                layerAfterUniqueValueAdd = baseLayerToDrop.Clone();
                Model.Sublayers.Insert(0, layerAfterUniqueValueAdd);
            }

            // After doing the add correctly from our original, remove the original layer or rule properly
            parentGroup = null;
            var parentCollection = controlFlag == ControlDroping.Control
                ? null
                : ThemeViewModel.FindLayerParentCollection(baseLayerToDrop, ParentTheme.Model, ref parentGroup);
            if (parentCollection != null)
                parentCollection.Remove(baseLayerToDrop);
            if (layerAfterUniqueValueAdd != null)
                ParentTheme.UpdateNewTocItem(layerAfterUniqueValueAdd);
        }

        public string GetDropMenuName(IDraggedData dataObject)
        {
            return string.Empty;
        }

        public DragDropEffects GetDragEffects(object dataContext)
        {
            return DragDropEffects.Copy | DragDropEffects.Move;
        }

        public System.Collections.Generic.IDictionary<string, object> GetData(object dataContext)
        {
            return new System.Collections.Generic.Dictionary<string, object> {{typeof (GroupViewModel).FullName, ((TreeNode) dataContext).Tag as GroupViewModel}};
        }
    }
}
