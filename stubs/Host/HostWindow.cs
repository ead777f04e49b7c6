// Part of the start (the host program's stand-in): the application window. It starts the suite's extensions,
// builds its toolbars and menus from their definitions, creates each command with OnCreate and calls OnClick
// when it is clicked, and shows the dockable windows' controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;

namespace IxdaVan.Host
{
    public class HostWindow : Form
    {
        private readonly Dictionary<Type, object> _items = new Dictionary<Type, object>();
        private readonly MenuStrip _menus = new MenuStrip();
        private readonly TabControl _dockables = new TabControl { Dock = DockStyle.Right, Width = 320 };
        private readonly TextBox _log = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };

        public HostWindow(Registry registry, HostApplication application)
        {
            Registry = registry;
            Application = application;
            Text = application.Caption;
            Width = 1024;
            Height = 700;
            Controls.Add(_log);
            Controls.Add(_dockables);
            application.hWnd = Handle.ToInt32();

            StartExtensions(MxExtension.Keys);
            foreach (var type in Registry.InCategory(MxCommandBars.Keys.Concat(GxCommandBars.Keys).Concat(MxPalettes.Keys)))
                AddCommandBar(type);
            AddCustomizeMenu(Registry.InCategory(MxCommands.Keys.Concat(GxCommands.Keys)));
            foreach (var type in Registry.InCategory(MxDockableWindows.Keys))
                AddDockableWindow(type);
            Controls.Add(_menus);
            MainMenuStrip = _menus;
            if (!Registry.Types.Any())
                Log($"{Registry.Suite.GetName().Name} holds no class registered for the host yet.");
        }

        public Registry Registry { get; }
        public HostApplication Application { get; }

        public void Log(string line)
        {
            Console.WriteLine(line);
            _log.AppendText(line + Environment.NewLine);
        }

        /// <summary>Clicks the command of a ProgId as a user would: created with OnCreate, clicked when enabled.</summary>
        public bool Click(string progId)
        {
            var command = Item(Registry.Find(progId)) as ICommand;
            if (command == null)
            {
                Log($"{progId}: no command of the suite has this ProgId");
                return false;
            }
            return Click(command);
        }

        private bool Click(ICommand command)
        {
            return Guard(command.Name, () =>
            {
                if (!command.Enabled)
                {
                    Log($"{command.Name}: disabled");
                    return;
                }
                Log($"{command.Name}: clicked");
                command.OnClick();
            });
        }

        private void StartExtensions(IEnumerable<string> keys)
        {
            foreach (var type in Registry.InCategory(keys))
            {
                Guard(type.FullName, () =>
                {
                    var extension = (IExtension)Activator.CreateInstance(type);
                    object initializationData = Application;
                    extension.Startup(ref initializationData);
                    Application.Extensions[Registry.Normalize(type.GUID.ToString())] = extension;
                    Log($"extension {extension.Name} started");
                });
            }
        }

        private object Item(Type type)
        {
            if (type == null) return null;
            if (_items.TryGetValue(type, out var item)) return item;
            Guard(type.FullName, () =>
            {
                item = Activator.CreateInstance(type);
                (item as ICommand)?.OnCreate(Application);
            });
            return _items[type] = item;
        }

        private void AddCommandBar(Type type)
        {
            var item = Item(type);
            if (item is IToolBarDef toolbar)
            {
                var strip = new ToolStrip { Text = toolbar.Caption };
                for (var i = 0; i < toolbar.ItemCount; i++)
                    strip.Items.Add(ItemOf(toolbar.GetItemInfo, i));
                Controls.Add(strip);
                Log($"toolbar {toolbar.Caption}: {toolbar.ItemCount} items");
            }
            else if (item is IMenuDef menu)
            {
                _menus.Items.Add(MenuOf(menu));
                Log($"menu {menu.Caption}: {menu.ItemCount} items");
            }
        }

        private ToolStripMenuItem MenuOf(IMenuDef menu)
        {
            var entry = new ToolStripMenuItem(menu.Caption);
            for (var i = 0; i < menu.ItemCount; i++)
                entry.DropDownItems.Add(ItemOf(menu.GetItemInfo, i));
            return entry;
        }

        private ToolStripItem ItemOf(Action<int, IItemDef> getItemInfo, int pos)
        {
            var def = new HostItemDef();
            getItemInfo(pos, def);
            var item = Item(Registry.Find(def.ID));
            switch (item)
            {
                case ICommand command:
                    return new ToolStripMenuItem(command.Caption, null, (s, e) => Click(command)) { ToolTipText = command.Tooltip };
                case IMenuDef menu:
                    return MenuOf(menu);
                case IMultiItem multi:
                    var entry = new ToolStripMenuItem(multi.Caption);
                    entry.DropDownOpening += (s, e) => Guard(multi.Name, () =>
                    {
                        entry.DropDownItems.Clear();
                        var count = multi.OnPopup(Application);
                        for (var i = 0; i < count; i++)
                        {
                            var index = i;
                            entry.DropDownItems.Add(new ToolStripMenuItem(multi.get_ItemCaption(i), null, (o, a) => Guard(multi.Name, () => multi.OnItemClick(index))) { Enabled = multi.get_ItemEnabled(i) });
                        }
                    });
                    entry.DropDownItems.Add("...");
                    return entry;
                default:
                    return new ToolStripMenuItem(def.ID) { Enabled = false, ToolTipText = "an item of the host" };
            }
        }

        private void AddCustomizeMenu(List<Type> commands)
        {
            var customize = new ToolStripMenuItem("Customize");
            foreach (var group in commands.Select(Item).OfType<ICommand>().GroupBy(c => c.Category ?? ""))
            {
                var category = new ToolStripMenuItem(group.Key);
                foreach (var command in group)
                    category.DropDownItems.Add(new ToolStripMenuItem(command.Caption, null, (s, e) => Click(command)));
                customize.DropDownItems.Add(category);
            }
            _menus.Items.Add(customize);
        }

        private void AddDockableWindow(Type type)
        {
            Guard(type.FullName, () =>
            {
                var window = (IDockableWindowDef)Activator.CreateInstance(type);
                window.OnCreate(Application);
                var page = new TabPage(window.Caption);
                var control = Control.FromHandle(new IntPtr(window.ChildHWND));
                if (control != null)
                {
                    control.Dock = DockStyle.Fill;
                    page.Controls.Add(control);
                }
                _dockables.TabPages.Add(page);
                Log($"dockable window {window.Caption} shown");
            });
        }

        private bool Guard(string name, Action action)
        {
            try
            {
                action();
                return true;
            }
            catch (Exception e)
            {
                Log($"{name}: {e.GetType().Name}: {e.Message}");
                return false;
            }
        }
    }
}
