/*
 * Puts a split button on an ArcMap toolbar holding the copy-properties, copy-symbology and
 * copy-labels commands. It can also add the same three commands as submenus into two command bars,
 * each followed by the paste command. OnCreate stores the UI factory, the document events and the
 * three command types. The hWnd getter builds the split button from those types, and Enabled keeps
 * the button's drawn state in step with its active command.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using SoldeVik.Utils.ArcMap;
using SoldeVik.Utils.Logging;
using DE = BriteTra.Resources;

namespace BriteTra.CopyLayerProperties {
    /// <summary>
    /// A split button palette that holds the commands copying layer properties, symbology and labels.
    /// </summary>

    [ComVisible(true), Guid("79dd4e81-6026-40e2-b0fc-902ea435e1ab"), ProgId("BriteTra.Commands.CopyLayerPropertiesPaletteCmd")]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed partial class CopyLayerPropertiesPaletteCmd : SoldeVikBaseCommand, IToolControl {
        #region Constructor
        public CopyLayerPropertiesPaletteCmd() {
            _name = _Name;
            _caption = DE.Resource.CopyLayerPropertiesPaletteCmd_Caption;
            _toolTip = DE.Resource.CopyLayerPropertiesPaletteCmd_ToolTip;
            _message = DE.Resource.CopyLayerPropertiesPaletteCmd_Message;
        }

        public const string _Name = "SoldeVik_CopyLayerPropertiesPaletteCmd";

        public override bool Enabled {
          get {
            if (_splitButton == null)
              return false;

            // Compares the cached state with the active command's current state. The loop body
            // runs at most once because of the break. On a change it stores the new state and
            // redraws the button. The palette itself reports enabled whenever the split button
            // exists.
            var enabled = _splitButtonEnabledState;
            var splitButtonEnabled = _splitButton.ActiveCommandEnabled;
            while (enabled != splitButtonEnabled) {
              _splitButtonEnabledState = _splitButton.ActiveCommandEnabled;
              _splitButton.Invalidate(false);
              break;
            }

            return true;
          }
        }

        #endregion
        #region Overrriden Class Methods
        protected override void DoExecute(){
        }

        protected override void OnCreate() {
            _fact = new UIElementsFactory(Application);
            // The cast requires the document to implement IDocumentEvents_Event; otherwise
            // OnCreate throws before the menus are initialized.
            _docEvent = (IDocumentEvents_Event)Application.Document;

            // This order is the order in which the commands appear in the split button and in the
            // submenus.
            _splitButtonTypes = new[] {typeof (CopyLayerPropertiesCmd), typeof (CopyLayerSymbologyCmd), typeof (CopyLayerLabelsCmd)};

            InitializeMenus();
        }
        #endregion
        #region IToolControl Members

        public bool OnDrop(esriCmdBarType barType) {
            // Only toolbars accept this control.
            return barType == esriCmdBarType.esriCmdBarTypeToolbar;
        }

        public void OnFocus(ICompletionNotify complete) {
            complete.SetComplete();
        }

        public int hWnd {
            get {
                // Instantiate a new splitter button and add copy commands.
                _splitButton = new SplitButton();
                _splitButton.Size = SplitButton.NormalIconSize;
                foreach (Type type in _splitButtonTypes) {
                    // Commands are looked up by their class GUID in braced form, and a type the
                    // factory cannot resolve is skipped.
                    var commandItem = _fact.GetObjectByUID(type.GUID.ToString("B"));
                    if (commandItem != null)
                        _splitButton.AddCommandItem(commandItem);
                }
                return _splitButton.Handle.ToInt32();
            }
        }
        #endregion

        #region Private Members
        private UIElementsFactory _fact;
        private IDocumentEvents_Event _docEvent;
        private Type[] _splitButtonTypes;
        private SplitButton _splitButton;
        private bool _splitButtonEnabledState;

        private void AddPasteCommandInToolBars() {
            if (_fact == null) 
                return;
            try {
                // Add this tool and the paste tool in menus.
                var standardMenu = (ICommandBar)_fact.GetObjectByUID(ESRI.ArcGIS.Controls.ControlsEditingMenuBarClass.ClsidPopupEditingTools.Value);
                var favoritesMenu = (ICommandBar)_fact.GetObjectByUID("{E7535C4F-4EE9-4E80-BB2A-ECA8FF3528B6}");
                var standardInsertPosition = GetCommandInsertPosition(standardMenu);
                var favoritesInsertPosition = GetCommandInsertPosition(favoritesMenu);
                object objPos = standardInsertPosition;
                // Each submenu takes this command's caption and is inserted at the position
                // computed for its bar. Setting Group to true starts a new group at that submenu.
                var newStandardPaletteMenu = standardMenu.CreateMenu(Caption, ref objPos);
                ((ICommandItem)newStandardPaletteMenu).Group = true;
                objPos = favoritesInsertPosition;
                var newFavoritesPaletteMenu = favoritesMenu.CreateMenu(Caption, ref objPos);
                ((ICommandItem)newFavoritesPaletteMenu).Group = true;
                object missing = Type.Missing;
                foreach (var type in _splitButtonTypes) {
                    var tool = new UIDClass();
                    tool.Value = type.GUID.ToString("B");
                    newStandardPaletteMenu.Add(tool, ref missing);
                    newFavoritesPaletteMenu.Add(tool, ref missing);
                }
                // Add paste command in toolbar
                var pasteCmdStr = typeof(PasteLayerPropertiesCmd).GUID.ToString("B");
                // The paste command goes directly after each new submenu, at the submenu's index
                // plus one.
                UIElementsFactory.AddCommandInBar(standardMenu, ((ICommandItem)newStandardPaletteMenu).Index + 1, false, pasteCmdStr);
                UIElementsFactory.AddCommandInBar(favoritesMenu, ((ICommandItem)newFavoritesPaletteMenu).Index + 1, false, pasteCmdStr);
            }
            catch (Exception e) {
                Logger.Error(e, "Could not add the tool in a toolbar");
            }
        }

        /// <summary>
        /// Finds the Cut command (subtype 3), searching nested menus, then moves forward to the
        /// next item that starts a group, clamped to the last index. Returns 0 if Cut is absent.
        /// For example, Cut at index 2, with items 3 and 4 ungrouped and item 5 grouped, gives 5.
        /// In a bar of 6 items with no later group, the scan reaches 6 and is clamped to 5.
        /// </summary>
        private static int GetCommandInsertPosition(ICommandBar commandBar) {
            int insertPosition = 0;
            UID cmdId = new UIDClass {Value = ESRI.ArcGIS.Controls.ControlsEditingMenuBarClass.ClsidEditCut.Value, SubType = 3};
            ICommandItem cmdItem = commandBar.Find(cmdId, true);
            if (cmdItem != null) {
                insertPosition = cmdItem.Index + 1;
                while (insertPosition < commandBar.Count && !commandBar[insertPosition].Group) {
                    insertPosition++;
                }
                if (insertPosition >= commandBar.Count)
                    insertPosition = commandBar.Count - 1;
            }
            return insertPosition;
        }
        #endregion Private Members
    }
} 
