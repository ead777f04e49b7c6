/*
 * Builds the view model for a searchable tool menu. A fixed list of command and toggle items is
 * sorted by caption, then each item gets a click action, a favorite flag and a category, and the
 * list is shown through one filtered, grouped collection view. The text filter, the favorites-only
 * switch and the display style all feed into that view: each change reapplies the filter, decides
 * whether items are grouped by category, and refreshes the view. Clicking an item raises
 * RequestClose, and plain command items first announce a change to the recent list, which is
 * rebuilt from the recent-tool store on every read. The view is created lazily on the first read
 * of Children, and the grouping methods and the State, ShowAllTools and TextFilter setters all use
 * it, so Children must be read before any of them runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using SoldeVik.Common;
using SoldeVik.IxdaVan.Tools.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.Base;
using GuidTable = global::IxdaVan.ComIdentifiers.GuidTable;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
    /// <summary>
    /// Acts as the data context of the tool menu and meets IRequestCloseViewModel through the
    /// RequestClose event. Item click actions raise that event.
    /// </summary>
    public sealed class MenuViewModel : XtBaseVM, IRequestCloseViewModel
    {
        /// <summary>
        /// Master list of menu items and the source collection behind Children. InitializeItems
        /// sorts it by caption once and replaces it. Later code reads it for filtering, recent
        /// lookups and Refresh, but never adds to it or removes from it.
        /// </summary>
        private ObservableCollection<ItemViewModel> _items;
        /// <summary>
        /// The style the user asked for. It is copied into State only while State is not Detailed,
        /// and TextFilter copies it back into State when a search stops narrowing the list to
        /// between 1 and 20 items.
        /// </summary>
        private MenuItemStyle _desiredItemStyle;
        /// <summary>
        /// Default collection view over _items. It stays null until Children is first read.
        /// DisableGrouping, EnableGrouping and the TextFilter setter use it without a null check.
        /// </summary>
        private ICollectionView _children;
        /// <summary>
        /// Bound flag that asks the view to show MessageVM. The ShowMessage event of any item sets
        /// it to true.
        /// </summary>
        private bool _showMessage;
        /// <summary>
        /// Message content that goes with ShowMessage. It is replaced with a new PaidToolMessage
        /// each time an item asks for a message.
        /// </summary>
        private XtBaseVM _messageVM;
        /// <summary>
        /// Current search text, read directly by FilterItems. Null or empty means no text
        /// filtering. A new value takes effect only after the view is refreshed, which the
        /// TextFilter setter does.
        /// </summary>
        private string _textFilter;
        private bool _isPopupOpen;
        /// <summary>
        /// Readonly, so the instance returned by SelectedFieldsSelectedFields is the same one for
        /// the whole life of this view model.
        /// </summary>
        private readonly ObservableCollection<ItemViewModel> _selectedFields = new ObservableCollection<ItemViewModel>();
        /// <summary>
        /// The style in effect. TextFilter forces it to Detailed when a search matches between 1
        /// and 20 items, and otherwise it follows DesiredItemStyle. Its setter decides whether the
        /// view is grouped.
        /// </summary>
        private MenuItemStyle _state;
        /// <summary>
        /// Starts as true, so every item passes the favorites check until the user switches to
        /// favorites only.
        /// </summary>
        private bool _showAllTools = true;

        /// <summary>
        /// Builds all items and wires their actions during construction. The click lambdas read
        /// RequestClose when they run, not when they are created, so handlers subscribed after the
        /// constructor returns still receive the event.
        /// </summary>
        public MenuViewModel()
        {
            InitializeItems();
        }

        private async Task GetVideoUrls()
        {
            await Task.Delay(3000);
        }

        /// <summary>
        /// User-chosen style. Assigning an equal value does nothing: no notifications and no change
        /// to State. A different value is always stored and announced, but it reaches State only
        /// when State is not Detailed.
        /// </summary>
        public MenuItemStyle DesiredItemStyle
        {
            get { return _desiredItemStyle; }
            set
            {
                if (value == _desiredItemStyle)
                    return;
                OnPropertyChanging(nameof(DesiredItemStyle));
                _desiredItemStyle = value;
                OnPropertyChanged(nameof(DesiredItemStyle));
                // While a narrow search keeps the list in Detailed, a style change must not
                // regroup that flat result. For example, with 5 matches State stays Detailed, the
                // new style waits in _desiredItemStyle, and TextFilter applies it once the search
                // widens or is cleared.
                if (State != MenuItemStyle.Detailed)
                {
                    // The State setter regroups and refreshes the view, so this branch needs
                    // Children to have been read first.
                    State = _desiredItemStyle;
                }
            }
        }

        /// <summary>
        /// Lazily creates the view on first read and returns the same instance afterwards.
        /// CollectionViewSource.GetDefaultView returns the single default view kept for _items, so
        /// the filter and grouping set here apply to every binding that goes through that default
        /// view.
        /// </summary>
        public ICollectionView Children
        {
            get
            {
                if (_children == null)
                {
                    // _items has already been replaced by its sorted copy in the constructor, so
                    // the view wraps the sorted collection.
                    _children = CollectionViewSource.GetDefaultView(_items);
                    // The predicate runs for each item on every Refresh. Changing _textFilter or
                    // ShowAllTools does nothing visible until _children.Refresh() is called, which
                    // the setters do at their end.
                    _children.Filter = FilterItems;
                    // Groups items under their Category values. The grouping methods later remove
                    // and re-add this same kind of description.
                    _children.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ItemViewModel.Category)));
                }
                return _children;
            }
        }

        /// <summary>
        /// Decides visibility in a fixed order: reject objects that are not items, then reject
        /// non-favorites in favorites-only mode, then accept everything when there is no search
        /// text. Otherwise the caption, the category and the tags are tried in turn, and the first
        /// match accepts the item. Example: with ShowAllTools true and text "zoom", an item
        /// captioned "Zoom In" is accepted on its caption. TextFilter also calls this directly to
        /// count matches.
        /// </summary>
        private bool FilterItems(object obj)
        {
            var item = obj as ItemViewModel;
            if (item == null)
            {
                return false;
            }
            // Favorites-only mode rejects before any text test. TextFilter turns ShowAllTools on
            // for any non-empty text, so this branch only hides items while the search box is
            // empty or after ShowAllTools is switched off again.
            if (!ShowAllTools)
            {
                if (!item.IsFavorite)
                {
                    return false;
                }
            }
            // With no search text, every item that passed the favorites check is shown.
            if (string.IsNullOrEmpty(_textFilter))
            {
                return true;
            }
            // Short-circuits left to right, so tags are searched only when neither the caption nor
            // the category contains the text.
            if (InternalSearch(item.Caption, _textFilter)
                || InternalSearch(item.Category, _textFilter)
                || item.Tags?.Any(tag => InternalSearch(tag, _textFilter)) != false)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Ordinal substring search that ignores case without culture rules. For example, filter
        /// "ZOOM" is found in "Zoom In" at index 0, so IndexOf returns 0 and the test passes. A
        /// miss returns -1.
        /// </summary>
        private bool InternalSearch(string property, string filter)
        {
            if (string.IsNullOrEmpty(property) || string.IsNullOrEmpty(filter))
            {
                return true;
            }
            return property.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>
        /// Order matters. The list is sorted first, then click actions are attached by item type,
        /// then each item gets its favorite flag, message handler, category override and tag-search
        /// hook. Categories are changed after the sort, so within a category group items follow the
        /// source order, which is the caption order.
        /// </summary>
        private void InitializeItems()
        {
            // Each entry names a command by GUID, is either a plain command or a toggle command,
            // and gets a starting Category. The starting value is not always final: GuidTable004
            // and GuidTable005 are added with no category, and GuidTable119 is added with an empty
            // one. The NewMenuCategoryDictionary lookup below moves the first two to GeometryTools
            // and the third to MapTools.
            var items = new ObservableCollection<ItemViewModel>
            {
                       new CommandMenuItemViewModel(new Guid("8df6f2c3-32e5-46b8-9c3c-eb2d7a9755b9"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new CommandMenuItemViewModel(new Guid("3f086520-04b3-40e2-919b-8aa1e1b6d27d"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("4a8b5258-848d-4ea3-b04c-d3bb5e31fa4a"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new CommandMenuItemViewModel(new Guid("a838cf93-37f1-4182-b055-0f4fee7b10f7"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new CommandMenuItemViewModel(new Guid("0bda17db-3216-4798-8caf-cd3dec91ea21"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("ec17d663-abf7-4c2d-93fb-4bdea0c8c858"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("00754148-05af-45dc-bb2c-fe460b607a76"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("9e75d48b-0057-42af-af05-6f62c638bde3"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },
                       new CommandMenuItemViewModel(new Guid("c2e16b24-0c8b-4cc3-9233-a5f19c196c47"))
                       {
                         Category = ToolCategory.MenuCategory_FavoriteTools
                       },

                       new CommandMenuItemViewModel(new Guid("ef8ecce7-5a60-4951-b885-04c9196cf15b"))
                        {
                         Category = ToolCategory.MenuCategory_ExtensionTools
                       },
                       new CommandMenuItemViewModel(new Guid("5f949ec0-58c9-43bd-8f07-b3f319b3c142"))
                        {
                         Category = ToolCategory.MenuCategory_ExtensionTools
                       },
                       new CommandMenuItemViewModel(new Guid("0eda18b9-2e2b-44ae-88aa-96f58b461027"))
                        {
                         Category = ToolCategory.MenuCategory_ExtensionTools
                       },
                       new CommandMenuItemViewModel(new Guid("fc85a417-06e5-4410-8cec-f5fe784c16de"))
                        {
                         Category = ToolCategory.MenuCategory_ExtensionTools
                       },
                       new CommandMenuItemViewModel(new Guid("161388cf-b2b9-4153-b54f-e79432ddacb9"))
                        {
                         Category = ToolCategory.MenuCategory_ExtensionTools
                       },

                       new CommandMenuItemViewModel(new Guid("C62CA175-F174-4162-9423-8329D9DEA6A4"))
                        {
                         Category = ToolCategory.MenuCategory_SearchTools
                       },
                       new CommandMenuItemViewModel(new Guid("CACE9EA9-F18E-4a85-980F-1EBE11E93C67"))
                        {
                         Category = ToolCategory.MenuCategory_SearchTools
                       },
                       new CommandMenuItemViewModel(new Guid("33729724-269d-4400-BFD8-49CCEF9F53DA"))
                        {
                         Category = ToolCategory.MenuCategory_SearchTools
                       },
                       new CommandMenuItemViewModel(new Guid("46db1c87-3452-4126-9a2f-a3d55dada539"))
                        {
                         Category = ToolCategory.MenuCategory_SearchTools
                       },

                       new CommandMenuItemViewModel(new Guid("b4a40e97-0a36-4edb-9b7d-b8e033168a4e"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("00f0c4c7-5402-4653-adc3-bb306a30c755"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("e86062ca-f8d4-46fe-889c-89f4b3e02b72"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("1929f07e-f33f-427e-97a0-3e3a3a12150a"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("f232b82f-a8bf-40a0-b01b-7af273a4c48a"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("b153c7b8-a42a-4532-9ef9-19feb6e08ecd"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("f2472cbe-95be-41e1-9f2b-98987e3a32c2"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("861a08e6-5929-45bf-9bc4-1a15d0df13d7"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("a954173d-76c7-4ad2-9a05-e496c0e5af0f"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },
                       new CommandMenuItemViewModel(new Guid("b4c7db0b-8636-4e5e-9ddc-72ac6af88c72"))
                        {
                         Category = ToolCategory.MenuCategory_LayoutTools
                       },

                       new CommandMenuItemViewModel(new Guid("8EA507CF-07D4-4a68-92FF-1DB05BA9169F"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("ed074af8-18d0-42f9-8203-6358be610739"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("079a133e-89b4-4d63-8469-a9f3db033257"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("57e26d64-e843-424a-8ae1-85926347c75d"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("abe99ae4-c364-4ea4-9c52-ca901aaf2acd"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("d0a68b0d-1b2b-48ad-8c30-b2c2f36e092d"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("87204eba-9bc8-4b5f-8259-2d69dd7e4c95"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("2e0b6d98-7d10-47f2-a49a-509974d8dfab"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("b0a1bb51-09ab-455a-a59d-dc529cf5b036"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("7a1b4f78-1edc-452d-8c4a-9ca8ba49e294"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("af66cd84-137a-400f-920c-581d80313f3c"))
                        {
                         Category = Resources.LocalizedText253
                       },
                       new CommandMenuItemViewModel(new Guid("eb975afe-c53b-4d60-a1cd-b15551d13e63"))
                        {
                         Category = Resources.LocalizedText253
                       },

                       new CommandMenuItemViewModel(new Guid("acd6959d-015e-406f-b999-4bd738613ada"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },
                       new CommandMenuItemViewModel(new Guid("30293f9c-fcbc-443f-9f29-23f2c1d07725"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },
                       new CommandMenuItemViewModel(new Guid("5a722701-17af-457c-ab12-6e6bc53492e5"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },
                       new CommandMenuItemViewModel(new Guid("53925e32-f21d-457a-8c41-d8ad70a2ef0e"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },
                       new CommandMenuItemViewModel(new Guid("647bc388-f7dc-4462-8ba7-7b0f3399b39d"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },
                       new CommandMenuItemViewModel(new Guid("2e0b6d98-7d10-47f2-a49a-509974d8dfab"))
                        {
                         Category = ToolCategory.MenuCategory_GraphicTools
                       },

                       new ToggleCommandMenuItemViewModel(new Guid("1132fc63-e5b5-4306-b84b-955cd04518e2"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("57d37f6b-3875-4548-a8d3-cb5ce6a1a8d4"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("59b74b3d-2fb7-4854-b5b1-339d1b0b9099"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("c52eccfb-645d-43d6-bb24-a21a20151428"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("1ac27a74-99f6-4847-828f-58e18da42d9c"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new CommandMenuItemViewModel(GuidTable.GuidTable079)
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new CommandMenuItemViewModel(new Guid("CAB266C2-4168-4866-BC07-298F49CF2C37"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("336b3881-65cf-4cec-be48-9e342bf91b75"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("95f3660c-825d-4777-aec5-b358a23e0f15"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("e6704234-9d87-465c-9189-a310c4fd2ab8"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("67ab358f-adc6-44cf-96e7-5aef83233e93"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new CommandMenuItemViewModel(new Guid("D3D52841-13A1-4ad4-9298-5E5FCC96A9DD"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("12ee5814-b9fa-401f-bf5f-07c5b5b00ab2"))
                       {
                         Category = ToolCategory.MenuCategory_InterfaceTools
                       },

                       new CommandMenuItemViewModel(GuidTable.GuidTable090)
                        {
                         Category = ToolCategory.MenuCategory_SelectionTools
                       },
                       new CommandMenuItemViewModel(new Guid("55060da6-aa43-47d8-8c3b-88da37309222"))
                        {
                         Category = ToolCategory.MenuCategory_SelectionTools
                       },
                       new CommandMenuItemViewModel(new Guid("03c9240f-aa20-4d54-90b9-f7ab24b5579e"))
                        {
                         Category = ToolCategory.MenuCategory_SelectionTools
                       },

                       new ToggleCommandMenuItemViewModel(new Guid("73867896-353d-479f-8ac8-eccbde313931"))
                        {
                         Category = ToolCategory.MenuCategory_LayerTools
                       },
                       new CommandMenuItemViewModel(GuidTable.GuidTable024)
                        {
                         Category = ToolCategory.MenuCategory_LayerTools
                       },
                       new CommandMenuItemViewModel(new Guid("93344cb1-d730-4816-8d92-f26bdb39b0ed"))
                        {
                         Category = ToolCategory.MenuCategory_LayerTools
                       },
                       new CommandMenuItemViewModel(new Guid("186a2d61-9de0-4fc4-a8c3-334b530f4ea0"))
                        {
                         Category = ToolCategory.MenuCategory_LayerTools
                       },
                       new CommandMenuItemViewModel(new Guid("a967ddfd-2f59-4b03-9bf2-4ac9b3f8f9ea"))
                        {
                         Category = ToolCategory.MenuCategory_LayerTools
                       },

                       new CommandMenuItemViewModel(GuidTable.GuidTable119)
                        {
                         Category = ""
                       },

                       new CommandMenuItemViewModel(new Guid("5778e8a0-2354-4197-9410-2ab01ca5cd59"))
                        {
                         Category = ToolCategory.MenuCategory_DataTools
                       },
                       new CommandMenuItemViewModel(new Guid("8dda8473-389a-4b0e-83b8-1e3fcf44bc2b"))
                        {
                         Category = ToolCategory.MenuCategory_DataTools
                       },
                       new CommandMenuItemViewModel(new Guid("0a36ac8b-b6de-46e9-a440-52b175230aa4"))
                        {
                         Category = ToolCategory.MenuCategory_DataTools
                       },

                       new CommandMenuItemViewModel(new Guid("9b1b2945-9235-477c-8a29-5c7efff65587"))
                        {
                         Category = ToolCategory.MenuCategory_OverlayTools
                       },
                       new CommandMenuItemViewModel(new Guid("8e1692cb-f05b-4ca0-9c4d-37f7dff88162"))
                        {
                         Category = ToolCategory.MenuCategory_OverlayTools
                       },

                       new CommandMenuItemViewModel(new Guid("c13c80e2-a2da-4313-99d0-06da86a105ad"))
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },
                       new CommandMenuItemViewModel(new Guid("4e37d2be-cff8-4921-9ec5-549d77c5b8bc"), 2)
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },
                       new CommandMenuItemViewModel(new Guid("46ce3be8-06a0-4bc8-9034-cb139b52e29d"))
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },
                       new CommandMenuItemViewModel(new Guid("e6dd89c9-3e18-4c4f-8ab5-e4b8c4c318ea"))
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },
                       new CommandMenuItemViewModel(new Guid("0cfd393c-2378-435c-a01f-61de3e731815"))
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },
                       new CommandMenuItemViewModel(new Guid("5db77b82-30e7-4213-9e01-52c832751fc7"))
                        {
                         Category = ToolCategory.MenuCategory_ZoomTools
                       },

                       new CommandMenuItemViewModel(new Guid("25d30f08-3886-4c37-9cd4-9624e5c07413"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("8d7cd372-c70d-4d9b-b98e-46eadf1c8329"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("ef8ecce7-5a60-4951-b885-04c9196cf15b"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("9d64f140-4ae8-4f8f-8db4-373292b8f466"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("fc3393fb-82e9-4eec-b502-d4de1ba3c9d8"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("347bb59a-5fb9-4817-a3fa-d633c3015205"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("f956e1c8-4484-43fe-a9a5-8f61c2d6322c"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("7297725e-05fc-4fda-9cf3-c86a8f788cab"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("882652b5-bc52-4901-8fcd-1468ad38139f"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("729e1ce6-7a0d-4fbd-9763-be31531d4567"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("b03a8f80-3fd6-4814-a31f-70b415102b58"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("79f0f1ca-8196-4df3-bcbc-a4155cb466fe"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("e877f3fa-ef58-43ef-b178-ecdf6487c9bd"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(GuidTable.GuidTable020)
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },
                       new CommandMenuItemViewModel(new Guid("2c07f5c3-d1c9-4aa5-a453-7f98cc9c506c"))
                        {
                         Category = ToolCategory.MenuCategory_GeometryTools
                       },

                       new CommandMenuItemViewModel(new Guid("d3accc52-3a88-4838-a00f-67e828d027cd"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("f2700aba-1877-4c28-b2c1-7f679de412c6"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("b15efeb3-adb4-4eb2-a702-7f11d5dd4daf"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("44bd9c26-1cac-4969-9f3d-af100d568a7a"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("2de33934-2244-4604-9a9b-e182f6e066c0"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("3e59c9ec-3d28-488a-af7d-e3e4d0488c29"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("82a67415-adb5-4e84-bd38-38e4ccc1565d"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("a0abdb2f-c878-4ec8-9022-eb2dec607915"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(new Guid("a8f48371-2869-433c-a95f-00e9abc0c5b5"))
                        {
                         Category = ToolCategory.MenuCategory_HelpTools
                       },
                       new CommandMenuItemViewModel(GuidTable.GuidTable004),
                       new CommandMenuItemViewModel(GuidTable.GuidTable005),

                       new CommandMenuItemViewModel(new Guid("6e715321-9045-4a98-8b08-da4db4c03e3b"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },
                       new CommandMenuItemViewModel(new Guid("4c518588-a6c7-4fe1-8937-abf26562714e"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },
                       new CommandMenuItemViewModel(new Guid("cb79219a-66f8-4764-874e-3c4bd2af8f36"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },
                       new CommandMenuItemViewModel(new Guid("012acd88-f2fd-4f48-bbfb-56d00feff61d"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },
                       new CommandMenuItemViewModel(new Guid("5778e8a0-2354-4197-9410-2ab01ca5cd59"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },
                       new CommandMenuItemViewModel(new Guid("05920479-42c7-4348-92c7-53da2a902c94"))
                        {
                         Category = ToolCategory.MenuCategory_ToolbarTools
                       },

                       new CommandMenuItemViewModel(new Guid("00d55db4-0874-46a8-89a0-395e5a7f478c"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new CommandMenuItemViewModel(new Guid("04acbcbf-0890-4ee9-b971-c7d9ff72d809"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new CommandMenuItemViewModel(new Guid("66137046-757d-4ec9-bc49-66b24a18d2e5"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new CommandMenuItemViewModel(new Guid("10d96a5d-7299-42c6-b3bf-fb3565369a56"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new CommandMenuItemViewModel(new Guid("01961e05-8796-4a22-8dd2-bb17053af973"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new CommandMenuItemViewModel(new Guid("149d1e7f-8665-45e4-aed6-2f0c2396e9ae"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },
                       new ToggleCommandMenuItemViewModel(new Guid("92beb70a-eddb-40f5-8a6b-62ec8f80721b"))
                        {
                         Category = ToolCategory.MenuCategory_FeatureTools
                       },

                       new CommandMenuItemViewModel(new Guid("ecb1435f-fbcd-41fa-b349-e2d5a7773d16"))
                        {
                         Category = ToolCategory.MenuCategory_ConversionTools
                       },
                       new CommandMenuItemViewModel(new Guid("81cc1eff-81ba-4ebc-92a7-e60761cc0043"))
                        {
                         Category = ToolCategory.MenuCategory_ConversionTools
                       },
                       new  CommandMenuItemViewModel(new Guid("13a575d7-3819-403e-bd68-ece45a87eeed"))
                        {
                         Category = ToolCategory.MenuCategory_ConversionTools
                       },
            };

            // The literal list is kept only long enough to be sorted.
            _items = items;
            // Replaces the list with a new collection ordered by Caption. OrderBy is a stable
            // sort, so items with equal captions keep their listing order. The sort reads Caption
            // during construction, so it sees whatever each item reports right after its own
            // constructor.
            _items = new ObservableCollection<ItemViewModel>(_items.OrderBy(x => x.Caption));

            // Toggle items get an action that only raises RequestClose. It does not call
            // RefreshRecent, so clicking one does not announce a change to RecentItems.
            foreach (var item in _items.OfType<ToggleCommandMenuItemViewModel>())
            {
                item.OnClickAction = () => RequestClose?.Invoke(this, EventArgs.Empty);
            }
            // Plain command items get an action that first raises the RecentItems change, so
            // bindings re-read the recent list, and then raises RequestClose.
            foreach (var item in _items.OfType<CommandMenuItemViewModel>())
            {
                item.OnClickAction = () => { RefreshRecent(); RequestClose?.Invoke(this, EventArgs.Empty); };
            }
            // Runs for every sorted item, whatever its type.
            foreach (var item in _items)
            {
                var guid = item.Guid;
                // Favorites are looked up by the GUID string in Guid.ToString()'s default format:
                // lowercase hex, hyphens, no braces. An item built from
                // "C62CA175-F174-4162-9423-8329D9DEA6A4" is therefore looked up as
                // "c62ca175-f174-4162-9423-8329d9dea6a4".
                item.IsFavorite = FavoritesToolsManager.IsFavorite(guid.ToString());
                // MessageVM is assigned before ShowMessage, so a view reacting to the ShowMessage
                // change already finds the message content. Each request creates a new
                // PaidToolMessage.
                item.ShowMessage += (sender, args) =>
                {
                    MessageVM = new ViewModel.PaidToolMessage();
                    ShowMessage = true;
                };
                // The dictionary wins over the category given in the list. GuidTable090 is listed
                // under SelectionTools but ends up under TableTools, GuidTable079 moves from
                // InterfaceTools to LayerTools, and GuidTable020 moves from GeometryTools to
                // AnalysisTools. Items whose GUID is not a key keep their listed category.
                if (NewMenuCategoryDictionary.TryGetValue(item.Guid, out var newCategory))
                {
                    item.Category = newCategory;
                }
                // Picking a tag goes through the TextFilter setter. It therefore turns
                // ShowAllTools on for a non-empty tag, recounts matches, chooses grouping and
                // style, and refreshes the view.
                item.SearchByTagAction = x => TextFilter = x;
            }

            foreach (var item in new ItemViewModel[] { CustomizeItemViewModel, HelpItemViewModel, AboutItemViewModel, RegisterItemViewModel }.OfType<CommandMenuItemViewModel>())
            {
                item.OnClickAction = () => { RefreshRecent(); RequestClose?.Invoke(this, EventArgs.Empty); };
            }
        }

        //Showing Message
        public bool ShowMessage
        {
            // The setter raises a change even when the value is unchanged, so setting true again
            // re-notifies the view.
            get => _showMessage;
            set { _showMessage = value; this.OnPropertyChanged(() => ShowMessage); }
        }

        //Message VM
        public XtBaseVM MessageVM
        {
            // Always raises a change, even when the same instance is assigned again.
            get { return _messageVM; }
            set { _messageVM = value; this.OnPropertyChanged(() => MessageVM); }
        }

        /// <summary>
        /// Returns the readonly ObservableCollection itself typed as IList. Callers add and remove
        /// selections in place, and collection change notifications come from that instance.
        /// </summary>
        public IList<ItemViewModel> SelectedFieldsSelectedFields
        {
            get { return _selectedFields; }
        }

        /// <summary>
        /// Static category overrides keyed by command GUID, shared by every MenuViewModel and
        /// applied once per item in InitializeItems. The initializer calls Add for each entry, so a
        /// repeated key would throw during type initialization. Keys that match no item in the list
        /// have no effect. The field is public and mutable, so changes made to it affect only menus
        /// built afterwards.
        /// </summary>
        public static Dictionary<Guid, string> NewMenuCategoryDictionary = new Dictionary<Guid, string>
        {
            { GuidTable.GuidTable107, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable026, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable031, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable033, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable034, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable082, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable016, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable036, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable040, ToolCategory.MenuCategory_DataTools },
            { GuidTable.GuidTable015, ToolCategory.MenuCategory_DataTools },

            { GuidTable.GuidTable090, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable092, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable091, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable042, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable074, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable120, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable037, ToolCategory.MenuCategory_TableTools },
            { GuidTable.GuidTable111, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable121, ToolCategory.MenuCategory_TableTools },

            { GuidTable.GuidTable072, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable110, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable003, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable124, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable055, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable002, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable014, ToolCategory.MenuCategory_FeatureTools },
            { GuidTable.GuidTable060, ToolCategory.MenuCategory_FeatureTools },
            { new Guid("2889373f-75ef-4e65-9c15-4587fd54d1fb"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("ef99ed5d-b5dd-4b09-881e-9c32ca58e7bd"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("f131a892-7aea-4b51-8efd-3a0e8a3dfdad"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("da38c420-85b1-46be-8440-bf2f4ed5671a"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("4121f6ca-ff12-441b-957f-85decb7fcbd5"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("63b85c29-a3ed-4fdb-af1b-55214bedf24a"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("7e7d0640-63fd-4395-9a7e-7635dfcd3342"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("b0fd8739-45ea-4c73-aaeb-d810263eec9d"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("4e47fd70-bfdc-4ca8-864b-ccc0d3f3992b"), ToolCategory.MenuCategory_FeatureTools },
            { new Guid("f5b1c91e-4a4b-49a3-8798-ae9dbcbcc471"), ToolCategory.MenuCategory_FeatureTools },

            { GuidTable.GuidTable102, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable101, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable103, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable104, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable099, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable080, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable084, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable122, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable006, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable007, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable085, ToolCategory.MenuCategory_MapTools },
            { GuidTable.GuidTable119, ToolCategory.MenuCategory_MapTools },

            { GuidTable.GuidTable039, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable083, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable114, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable113, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable106, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable105, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable109, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable108, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable115, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable004, ToolCategory.MenuCategory_GeometryTools },
            { GuidTable.GuidTable005, ToolCategory.MenuCategory_GeometryTools },

            { GuidTable.GuidTable116, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable079, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable078, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable077, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable024, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable025, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable023, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable093, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable100, ToolCategory.MenuCategory_LayerTools },
            { GuidTable.GuidTable123, ToolCategory.MenuCategory_LayerTools },

            { GuidTable.GuidTable071, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable057, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable056, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable095, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable094, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable097, ToolCategory.MenuCategory_ConversionTools },
            { GuidTable.GuidTable096, ToolCategory.MenuCategory_ConversionTools },

            { GuidTable.GuidTable030, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable032, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable019, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable020, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable021, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable022, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable017, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable027, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable011, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable012, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable013, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable043, ToolCategory.MenuCategory_AnalysisTools },
            { GuidTable.GuidTable058, ToolCategory.MenuCategory_AnalysisTools },

            { GuidTable.GuidTable044, ToolCategory.MenuCategory_OverlayTools },
            { GuidTable.GuidTable073, ToolCategory.MenuCategory_OverlayTools },
            { GuidTable.GuidTable125, ToolCategory.MenuCategory_OverlayTools },
            { GuidTable.GuidTable087, ToolCategory.MenuCategory_OverlayTools },
            { GuidTable.GuidTable112, ToolCategory.MenuCategory_GeometryTools },

            { GuidTable.GuidTable052, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable045, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable046, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable048, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable051, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable076, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable049, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable050, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable075, ToolCategory.MenuCategory_ImportExportTools },
            { GuidTable.GuidTable047, ToolCategory.MenuCategory_ImportExportTools },

            { GuidTable.GuidTable018, ToolCategory.MenuCategory_RasterTools },
            { GuidTable.GuidTable028, ToolCategory.MenuCategory_RasterTools },
            { GuidTable.GuidTable029, ToolCategory.MenuCategory_RasterTools },
            { GuidTable.GuidTable053, ToolCategory.MenuCategory_RasterTools },
            { GuidTable.GuidTable054, ToolCategory.MenuCategory_RasterTools },
            { GuidTable.GuidTable038, ToolCategory.MenuCategory_RasterTools },

            { GuidTable.GuidTable126, ToolCategory.MenuCategory_MetadataTools },
            { GuidTable.GuidTable041, ToolCategory.MenuCategory_MetadataTools },
            { GuidTable.GuidTable118, ToolCategory.MenuCategory_MetadataTools },
            { GuidTable.GuidTable008, ToolCategory.MenuCategory_MetadataTools },
            { GuidTable.GuidTable010, ToolCategory.MenuCategory_MetadataTools },
            { GuidTable.GuidTable009, ToolCategory.MenuCategory_MetadataTools },

            { GuidTable.GuidTable061, ToolCategory.MenuCategory_SearchTools },
            { GuidTable.GuidTable063, ToolCategory.MenuCategory_SearchTools },
            { GuidTable.GuidTable059, ToolCategory.MenuCategory_SearchTools },
            { GuidTable.GuidTable062, ToolCategory.MenuCategory_SearchTools },
            { GuidTable.GuidTable088, ToolCategory.MenuCategory_SearchTools },

            { GuidTable.GuidTable067, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable065, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable066, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable068, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable069, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable064, ToolCategory.MenuCategory_GoToTools },
            { GuidTable.GuidTable070, ToolCategory.MenuCategory_GoToTools },
        };

        /// <summary>
        /// Each read builds a new item with CanBeRecent false and a click action that only raises
        /// RequestClose. A binding that reads the property twice gets two different instances.
        /// </summary>
        public ItemViewModel CustomizeItemViewModel
        {
            get
            {
                return new CommandMenuItemViewModel(new Guid("d7c25fef-fb0e-4695-b3b9-527963146f25"))
                {
                    CanBeRecent = false,
                    OnClickAction = () => RequestClose?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        /// <summary>
        /// Same construction as CustomizeItemViewModel for another command GUID: a new instance on
        /// each read that is excluded from recents and only raises RequestClose when clicked.
        /// </summary>
        public ItemViewModel HelpItemViewModel
        {
            get
            {
                return new CommandMenuItemViewModel(new Guid("50aec24c-32e9-49cf-a8c2-15b35e948655"))
                {
                    CanBeRecent = false,
                    OnClickAction = () => RequestClose?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        /// <summary>
        /// Same construction as the other footer items: a new instance per read, not recordable as
        /// recent, and a click raises RequestClose.
        /// </summary>
        public ItemViewModel AboutItemViewModel
        {
            get
            {
                return new CommandMenuItemViewModel(new Guid("28fe8f54-19a7-4292-b3db-bb6732d18bc3"))
                {
                    CanBeRecent = false,
                    OnClickAction = () => RequestClose?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        /// <summary>
        /// Same construction as the other footer items, for the register command.
        /// </summary>
        public ItemViewModel RegisterItemViewModel
        {
            get
            {
                return new CommandMenuItemViewModel(new Guid("28ee5474-2063-423d-8c46-e581923f460c"))
                {
                    CanBeRecent = false,
                    OnClickAction = () => RequestClose?.Invoke(this, EventArgs.Empty)
                };
            }
        }

        /// <summary>
        /// Up to 15 recently used menu items
        /// </summary>
        public IEnumerable<ItemViewModel> RecentItems
        {
            // Rebuilt from the store on every read, keeping the store's order. It resolves against
            // the full _items list, so the search text and favorites-only mode do not hide recent
            // entries.
            get
            {
                // Copies the store's values once so the loop sees a fixed snapshot.
                var array = global::IxdaVan.RecentToolsManager.RecentValues.ToArray();
                // GUID lookup over every item, used to turn stored strings into the item instances
                // shown in the menu.
                var availableItems = _items.ToDictionary(x => x.Guid, x => x);
                // Sized to the snapshot, the most entries that can match.
                var appendedArray = new List<ItemViewModel>(array.Length);

                for (int i = 0; i < array.Length; i++)
                {
                    // new Guid(string) throws FormatException for text that is not a GUID, and
                    // that exception leaves the getter. A well-formed GUID that matches no menu
                    // item is skipped. Example: 20 stored values with 3 unknown GUIDs give 17
                    // items, and Take then returns the first 15.
                    if (availableItems.TryGetValue(new Guid(array[i]), out var item))
                    {
                        appendedArray.Add(item);
                    }
                }
                // Caps the result after matching, so unknown entries do not use up any of the 15
                // slots.
                return appendedArray.Take(15);
            }
        }

        /// <summary>
        /// Removes every group description, leaving a flat list. It needs Children to have been
        /// read.
        /// </summary>
        public void DisableGrouping()
        {
            _children.GroupDescriptions.Clear();
        }

        /// <summary>
        /// Appends a Category description without checking for one already present. Callers clear
        /// first with DisableGrouping, because two Category descriptions would nest each category
        /// group inside a second group of the same category.
        /// </summary>
        public void EnableGrouping()
        {
            _children.GroupDescriptions.Add(new PropertyGroupDescription(nameof(ItemViewModel.Category)));
        }

        /// <summary>
        /// Search text. Assigning new text also decides between a flat detailed list and grouped
        /// display, based on how many items the new text matches.
        /// </summary>
        public string TextFilter
        {
            get
            {
                return _textFilter;
            }
            set
            {
                // Compares with the current culture, ignoring case, so changing "Zoom" to "ZOOM"
                // does nothing at all, not even storing the new casing. Null and "" count as
                // different, so going from null to "" runs the whole block.
                if (string.Equals(_textFilter, value, StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    OnPropertyChanging(nameof(TextFilter));
                    _textFilter = value;
                    OnPropertyChanged(nameof(TextFilter));
                    // Any non-empty search turns ShowAllTools on, which regroups and refreshes
                    // once here, before the count below.
                    if (!string.IsNullOrEmpty(_textFilter))
                    {
                        ShowAllTools = true;
                    }
                    // Counts over the source collection with FilterItems, not over the view, so
                    // the count reflects the new text and ShowAllTools before the view is
                    // refreshed.
                    var numberOfItems = _children.SourceCollection.OfType<object>().Count(FilterItems);
                    // Between 1 and 20 matches gives a flat detailed list. For example, 7 matches
                    // clear grouping and set State to Detailed. Zero matches, or more than 20,
                    // fall to the else branch. Clearing the text while only 5 favorites are shown
                    // still gives a count of 5, so the list stays Detailed.
                    if (numberOfItems <= 20 && numberOfItems > 0)
                    {
                        DisableGrouping();
                        State = MenuItemStyle.Detailed;
                    }
                    else
                    {
                        // Clearing first keeps a single Category description. The State setter
                        // below recomputes grouping anyway, so with ShowAllTools false the list
                        // still ends up flat.
                        DisableGrouping();
                        EnableGrouping();
                        State = DesiredItemStyle;
                    }
                    // Re-runs the filter and grouping so the new text takes effect in the view.
                    _children?.Refresh();
                }
            }
        }

        //Filter only My Tools 
        public bool ShowAllTools
        {
            // Any assignment, even of the same value, raises both notifications, regroups and
            // refreshes.
            get { return _showAllTools; }
            set
            {
                OnPropertyChanging(nameof(ShowAllTools));
                _showAllTools = value;
                OnPropertyChanged(nameof(ShowAllTools));
                // True gives grouping by Category, after clearing so only one description exists.
                // False gives a flat favorites list. This is set without looking at State, so
                // turning it on during a Detailed search regroups the detailed list.
                if (_showAllTools)
                {
                    DisableGrouping();
                    EnableGrouping();
                }
                else
                {
                    DisableGrouping();
                }
                // Refresh is needed because FilterItems reads ShowAllTools and the view does not
                // re-filter on its own.
                _children?.Refresh();
            }
        }

        //***************** IsPopupOpen
        public bool IsPopupOpen
        {
            // Setting it does not compare the old value, so every assignment raises
            // PropertyChanged.
            get => _isPopupOpen;
            set
            {
                _isPopupOpen = value;
                OnPropertyChanged(nameof(IsPopupOpen));
            }
        }

        /// <summary>
        /// Effective style. Every assignment notifies, recomputes grouping and refreshes the view.
        /// </summary>
        public MenuItemStyle State
        {
            get { return _state; }
            set
            {
                OnPropertyChanging(nameof(State));
                _state = value;
                OnPropertyChanged(nameof(State));
                // Detailed is always flat. Other styles are grouped only when all tools are shown,
                // and favorites-only mode stays flat. For example, a style other than Detailed
                // with ShowAllTools false still clears grouping.
                if (value == MenuItemStyle.Detailed)
                {
                    DisableGrouping();
                }
                else if (ShowAllTools)
                {
                    DisableGrouping();
                    EnableGrouping();
                }
                else
                {
                    DisableGrouping();
                }
                // Uses the null-conditional call, but the grouping calls above already need
                // _children to exist.
                _children?.Refresh();
            }
        }
        /// <summary>
        /// Only raises the notification. RecentItems rebuilds its list from the store when the
        /// binding reads it again.
        /// </summary>
        public void RefreshRecent()
        {
            OnPropertyChanged(() => RecentItems);
        }
        // ************ Close of the Popup
        public void ClosePopup()
        {
            // Only closes the popup. It does not raise RequestClose.
            IsPopupOpen = false;
        }
        /// <summary>
        /// Forces a full re-read of bindings: every item, this view model, the recent list, and the
        /// filtered and grouped view. It needs Children to have been read.
        /// </summary>
        public void Refresh()
        {
            foreach (var item in _items)
            {
                // An empty property name tells WPF bindings that all properties of the item
                // changed, so captions, favorite flags and the like are read again.
                item.OnPropertyChanged(string.Empty);
            }
            // Same all-properties signal for this view model. RecentItems is raised separately
            // just after it.
            OnPropertyChanged(string.Empty);
            OnPropertyChanged(() => RecentItems);
            // Re-runs FilterItems and grouping, so changed favorite flags or categories show up in
            // the view.
            _children.Refresh();
        }

        /// <summary>
        /// Raised by item click actions. The null-conditional invocations mean a click with no
        /// subscriber does nothing here.
        /// </summary>
        public event EventHandler RequestClose;
    }
}
