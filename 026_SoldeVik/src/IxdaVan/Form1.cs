/*
 * Keeps track of up to five numbered dockable attribute-table windows for an ArcGIS application
 * and defines the COM-registered window class they are built from. TabSlotRegistry hands out the
 * lowest free slot index and resolves the numbered subclass whose type name ends in that digit.
 * DockableWindowList stores each created window together with the table control reached through
 * its UserData, keeping the two lists index-aligned. DockableTabbedWindow hosts one
 * TabbedAttrTableControl, derives its caption from the trailing digit of its type name, and
 * reports a floating 300 by 400 initial placement.
 */
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using SoldeVik.IxdaVan.UI.Images;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SoldeVik.AttributeInfo.Properties;

namespace IxdaVan
{
    internal static class TabSlotRegistry
    {
        /// <summary>
        /// One flag per slot index 0 to 4; true means a window of the matching numbered type has
        /// been handed out and not yet released.
        /// </summary>
        private static readonly System.Collections.Generic.List<bool> slotsInUse;

        static TabSlotRegistry()
        {
            slotsInUse = new System.Collections.Generic.List<bool>(5);

            for (int i = 0; i < 5; i++)
                slotsInUse.Add(false);
        }

        /// <summary>
        /// Returns null when all five flags are set. Otherwise it takes the lowest free index,
        /// marks it used, and appends it to the base class full name, so index 2 gives the name
        /// ending in DockableTabbedWindow2; the GUID of that type is then passed on together with
        /// the application.
        /// </summary>
        internal static IDockableWindow CreateWindow(IApplication application)
        {
            if (!slotsInUse.Contains(false))
                return null;

            int i = 0;
            while (slotsInUse[i])
                i++;

            slotsInUse[i] = true;
            Type t = Type.GetType(typeof(SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow).FullName + i);
            // Type.GetType without an assembly-qualified name only searches the calling assembly
            // and mscorlib, so the numbered class has to be declared in this assembly.
            if (t == null)
                throw new ApplicationException(StringLookup.Decrypt("", 60697));

            return FieldTypeFormatter.akgh(application, t.GUID.ToString(StringLookup.Decrypt("", 59038)));
        }
        /// <summary>
        /// Frees the slot named by the last character of the window's runtime type name, so
        /// DockableTabbedWindow3 frees slot 3; the window must be a numbered subclass, since the
        /// base class name ends in a letter and int.Parse would throw.
        /// </summary>
        internal static void ReleaseSlot(SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow window)
        {
            string type = window.GetType().FullName;

            if (type != null)
                slotsInUse[int.Parse(type.Substring(type.Length - 1))] = false;
        }
    }

    /// <summary>
    /// Keeps two parallel lists, the windows and their table controls, where entry i of one belongs
    /// to entry i of the other; the mutating members update both lists together.
    /// </summary>
    internal class DockableWindowList : System.Collections.IEnumerable, System.Collections.Generic.IList<IDockableWindow>, System.Collections.Generic.ICollection<IDockableWindow>, System.Collections.Generic.IEnumerable<IDockableWindow>
    {
        private readonly IApplication application;
        private readonly System.Collections.Generic.List<IDockableWindow> windows = new System.Collections.Generic.List<IDockableWindow>();
        private readonly System.Collections.Generic.List<SoldeVik.AttributeInfo.UI.TabbedAttrTableControl> tableControls = new System.Collections.Generic.List<SoldeVik.AttributeInfo.UI.TabbedAttrTableControl>();

        internal DockableWindowList(IApplication application)
        {
            this.application = application;
        }

        /// <summary>
        /// Returns the index of the newly added window, or -1 when five windows are already held,
        /// in which case the registry is not asked for a slot.
        /// </summary>
        internal int AddNewWindow()
        {
            if (IsFull)
                return -1;

            IDockableWindow dw = TabSlotRegistry.CreateWindow(application);
            Add(dw);
            return Count - 1;
        }

        internal bool IsFull
        {
            // The limit of 5 matches the number of slots in TabSlotRegistry.
            get { return Count >= 5; }
        }

        internal System.Collections.Generic.IList<SoldeVik.AttributeInfo.UI.TabbedAttrTableControl> TableControls
        {
            get { return tableControls; }
        }

        /// <summary>
        /// Maps a window to its table control through the shared index; throws when the window is
        /// not in the list.
        /// </summary>
        internal SoldeVik.AttributeInfo.UI.TabbedAttrTableControl GetTableControl(IDockableWindow window)
        {
            int index = windows.IndexOf(window);

            if (index < 0)
                throw new ApplicationException(StringLookup.Decrypt("", 57564));

            return tableControls[index];
        }

        public System.Collections.Generic.IEnumerator<IDockableWindow> GetEnumerator()
        {
            return windows.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The window's UserData must be a DockableTabbedWindow, whose table control is stored at
        /// the same index as the window.
        /// </summary>
        public void Add(IDockableWindow item)
        {
            windows.Add(item);
            var x = this[Count - 1].UserData as SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow;
            if (x == null)
                throw new ApplicationException(StringLookup.Decrypt("", 61237));
            tableControls.Add(x.tableControl);
        }

        public void Clear()
        {
            windows.Clear();
            tableControls.Clear();
        }

        public bool Contains(IDockableWindow item)
        {
            return windows.Contains(item);
        }

        public void CopyTo(IDockableWindow[] array, int arrayIndex)
        {
            windows.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Uses the first matching index for both lists so they stay aligned; returns false and
        /// changes nothing when the window is absent.
        /// </summary>
        public bool Remove(IDockableWindow item)
        {
            int index = IndexOf(item);
            if (index < 0)
                return false;
            tableControls.RemoveAt(index);
            return windows.Remove(item);
        }

        public int Count
        {
            get { return windows.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public int IndexOf(IDockableWindow item)
        {
            return windows.IndexOf(item);
        }

        /// <summary>
        /// Insertion is refused because it would only change the window list and break the index
        /// pairing with the table controls; the indexer setter is refused for the same reason.
        /// </summary>
        void System.Collections.Generic.IList<IDockableWindow>.Insert(int index, IDockableWindow item)
        {
            throw new NotSupportedException();
        }

        public void RemoveAt(int index)
        {
            tableControls.RemoveAt(index);
            windows.RemoveAt(index);
        }

        public IDockableWindow this[int index]
        {
            get { return windows[index]; }
            set { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Finds a window's position by its table control rather than by the COM window object; the
        /// result is -1 when that control is not held.
        /// </summary>
        internal int IndexOfTable(SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow window)
        {
            return tableControls.IndexOf(window.tableControl);
        }
    }
}

namespace SoldeVik.AttributeInfo.UI.DockableWindow
{
    /// <summary>
    /// COM-visible so ArcGIS can create it by GUID; the registration functions add its CLSID to the
    /// dockable windows component category.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("3239d87c-1971-4d86-89ee-b254a8119d3c")]
    [ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow")]
    public class DockableTabbedWindow : System.Windows.Forms.UserControl, IDockableWindowDef, IDockableWindowImageDef, IDockableWindowInitialPlacement
    {
        private ESRI.ArcGIS.Framework.IApplication application;
        private Bitmap bitmap;
        private System.ComponentModel.IContainer components;
        internal TabbedAttrTableControl tableControl;

        [ComRegisterFunction]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            MxDockableWindows.Register(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
        }

        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            MxDockableWindows.Unregister(@"HKEY_CLASSES_ROOT\CLSID\{" + registerType.GUID + "}");
        }

        #endregion

        string IDockableWindowDef.Caption
        {
            get
            {
                string type = GetType().FullName;
                if (type == null)
                    throw new ApplicationException(global::IxdaVan.StringLookup.Decrypt("", 61173));
                // The digit at the end of the runtime type name is made one-based before
                // formatting, so DockableTabbedWindow0 shows 1 in its caption.
                return string.Format(Resources.DockableTabbedWindow_EnumerableCaption, int.Parse(type.Substring(type.Length - 1)) + 1);
            }
        }

        int IDockableWindowDef.ChildHWND
        {
            // Reading Handle creates the control's window handle if it does not exist yet.
            get { return Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            get { return Name; }
        }

        void IDockableWindowDef.OnCreate(object hook)
        {
            // The hook is kept only when it is an IApplication; otherwise application becomes
            // null.
            application = hook as ESRI.ArcGIS.Framework.IApplication;
        }

        void IDockableWindowDef.OnDestroy()
        {
            // Disposing the table control raises its Disposed event, which OnTableControlDisposed
            // handles.
            tableControl.Dispose();
        }

        object IDockableWindowDef.UserData
        {
            // Returning the control itself is what lets DockableWindowList.Add reach tableControl.
            get { return this; }
        }

        ESRI.ArcGIS.Framework.esriDockFlags IDockableWindowInitialPlacement.DockPosition
        {
            // Opens floating at 300 wide by 400 high with no neighbouring window to dock against.
            get { return esriDockFlags.esriDockFloat; }
        }

        int IDockableWindowInitialPlacement.Height
        {
            get { return 400; }
        }

        UID IDockableWindowInitialPlacement.Neighbor
        {
            get { return null; }
        }

        int IDockableWindowInitialPlacement.Width
        {
            get { return 300; }
        }
        public DockableTabbedWindow()
        {
            InitializeComponent();

            // Subscribes after InitializeComponent, because that is where tableControl is created.
            tableControl.Disposed += new EventHandler(OnTableControlDisposed);
            bitmap = ImageManager.GetBitmap(global::IxdaVan.StringLookup.Decrypt("", 63223));
        }

        public int Bitmap
        {
            get
            {
                if (bitmap == null)
                    return -1;
                // GetHbitmap creates a new GDI bitmap handle on every read; -1 signals that no
                // image was loaded.
                return bitmap.GetHbitmap().ToInt32();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            tableControl = new SoldeVik.AttributeInfo.UI.TabbedAttrTableControl();
            SuspendLayout();
            // 
            // tableControl
            // 
            tableControl.AutoSize = true;
            tableControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tableControl.Location = new System.Drawing.Point(0, 0);
            tableControl.Name = global::IxdaVan.StringLookup.Decrypt("", 58069);
            tableControl.Size = new System.Drawing.Size(503, 301);
            tableControl.TabIndex = 0;
            // 
            // DockableTabbedWindow
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(tableControl);
            Name = global::IxdaVan.StringLookup.Decrypt("", 63311);
            Size = new System.Drawing.Size(503, 301);
            ResumeLayout(false);
            PerformLayout();
        }

        private void OnTableControlDisposed(object sender, EventArgs e)
        {
            // Disposal of the table control is only tolerated while the application is hidden;
            // while it is visible an exception is thrown.
            if (application.Visible)
                throw new ApplicationException(global::IxdaVan.StringLookup.Decrypt("", 61118));
        }
    }

    /// <summary>
    /// Each numbered subclass has its own GUID and ProgId so it can be registered as a separate
    /// dockable window; the trailing digit of its name is the slot index that TabSlotRegistry and
    /// Caption read.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("B535577A-C17B-470F-A055-BB13FB336B9F")]
    [ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow0")]
    public class DockableTabbedWindow0 : DockableTabbedWindow
    { }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("51BDA881-08ED-44A0-97FE-D34708C42212")]
    [ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow1")]
    public class DockableTabbedWindow1 : DockableTabbedWindow
    { }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("33F83872-D1F3-4700-9030-A298F3B3A494")]
    [ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow2")]
    public class DockableTabbedWindow2 : DockableTabbedWindow
    { }

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("7EBB7A5C-9C97-4BAF-AEC0-2C3CB05809BD")]
    [ProgId("SoldeVik.AttributeInfo.UI.DockableWindow.DockableTabbedWindow3")]
    public class DockableTabbedWindow3 : DockableTabbedWindow
    { }
}
