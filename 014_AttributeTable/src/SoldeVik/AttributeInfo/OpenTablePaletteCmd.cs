/*
 * Provides a COM-registered ArcMap toolbar control that shows a split button offering several ways
 * to open an attribute table. OnCreate builds an ordered list of command UIDs, choosing the order
 * from the saved open-table mode. The hWnd getter then creates the split button, adds each
 * resolvable command in that order and hands back the window handle. Enabled polls the button's
 * active command and repaints the button when that command's enabled state changes. hWnd depends
 * on OnCreate having filled the command list and the element factory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using AttributeTable;
using SoldeVik.AttributeInfo.Properties;
using SoldeVik.Common;
using SoldeVik.Common.UI;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;
using SoldeVik.Utils.ArcMap;
using SoldeVik.AttributeInfo.Independent.Enums;

namespace SoldeVik.AttributeInfo {
  [ComVisible(true)]
  [Guid("7933E8FD-3CAB-4335-98DC-E4508F6219F2")]
  [ClassInterface(ClassInterfaceType.None)]
  [ProgId("SoldeVik.AttributeInfo.OpenTablePaletteCmd")]
  public sealed class OpenTablePaletteCmd : FreeBaseCommand, IToolControl {
    public const string _Name = "SoldeVik_OpenTablePaletteCmd";
    /// <summary>
    /// Written in the same braced form that Guid.ToString("B") produces for the two command types,
    /// so every entry in the list can be passed to GetObjectByUID.
    /// </summary>
    private const string kDockableWindowDef1 = "{ADF1A3F4-6A36-4004-9B0C-807E643925A8}";

    private UIElementsFactory _elements;

    public OpenTablePaletteCmd() {
      base._name = "SoldeVik_OpenTablePaletteCmd";
      base._caption = Resources.StringResource147;
      base._toolTip = Resources.StringResource149;
      base._message = Resources.StringResource148;
    }

    private SplitButton _splitButton;
    /// <summary>
    /// Command UIDs in the order they are added to the split button.
    /// </summary>
    private readonly List<string> _cmd = new List<string>();
    private bool _enableSplitButton;

    /// <summary>
    /// Stores the last enabled state seen from the active command and invalidates the button only
    /// when that state changes, which gives one repaint per change. Returns false only until hWnd
    /// has created the button.
    /// </summary>
    public override bool Enabled {
      get {
        if (_splitButton == null) return false;
        bool tmp = _enableSplitButton;
        if (tmp != _splitButton.ActiveCommandEnabled) {
          _enableSplitButton = _splitButton.ActiveCommandEnabled;
          _splitButton.Invalidate();
        }
        return true;
      }
    }

    protected override void DoExecute() {}


    protected override void OnCreate() {
      if (base.Application == null) return;

      _elements = new UIElementsFactory(base.Application);
      // The mode chooses which command comes first. For example, StandaloneWindow puts the form
      // command first, then the dockable window definition, then the dockable-window command.
      switch (OpenTableSettings.OpenTableMode) {
        case OpenAttributeTableMode.StandaloneWindow:
        case OpenAttributeTableMode.LastUsedWindow:
          _cmd.Add(typeof (OpenTableInForm).GUID.ToString("B"));
          _cmd.Add(kDockableWindowDef1);
          _cmd.Add(typeof (OpenTableInDockableWindow).GUID.ToString("B"));
          break;
        case OpenAttributeTableMode.StandaloneDockableWindow:
        case OpenAttributeTableMode.LastUsedDockableWindow:
          _cmd.Add(typeof (OpenTableInDockableWindow).GUID.ToString("B"));
          _cmd.Add(kDockableWindowDef1);
          _cmd.Add(typeof (OpenTableInForm).GUID.ToString("B"));
          break;
        default:
          _cmd.Add(kDockableWindowDef1);
          _cmd.Add(typeof (OpenTableInForm).GUID.ToString("B"));
          _cmd.Add(typeof (OpenTableInDockableWindow).GUID.ToString("B"));
          break;
      }
    }

    public bool OnDrop(esriCmdBarType barType) {
      // Only supports toolbars
      return (barType == esriCmdBarType.esriCmdBarTypeToolbar);
    }

    public void OnFocus(ICompletionNotify complete) {
      // Reports focus handling as finished straight away.
      complete.SetComplete();
    }

    public int hWnd {
      get {
        // Each read of hWnd creates a new SplitButton and replaces the stored one, so Enabled
        // tracks the most recently created button.
        _splitButton = new SplitButton();
        _splitButton.Size = SplitButton.NormalIconSize;

        foreach (string m in _cmd) {
          ICommandItem command = _elements.GetObjectByUID(m);
          // A UID that does not resolve to a command item is skipped, so the button can end up
          // with fewer than three items.
          if (command != null) _splitButton.AddCommandItem(command);
        }
        return _splitButton.Handle.ToInt32();
      }
    }
  }
}
