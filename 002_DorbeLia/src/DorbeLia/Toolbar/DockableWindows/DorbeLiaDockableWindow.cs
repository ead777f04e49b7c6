/*
 * A COM-visible user control that the ArcGIS framework hosts as a dockable window, with two tabs
 * holding a filter panel and a favourites panel. On COM registration and unregistration it adds
 * its CLSID key to, or removes it from, the MxDockableWindows component category. When the
 * framework calls OnCreate with an IApplication hook, both panels are registered with one
 * DorbeLiaManager that is shared through an AppDomain data slot. Selecting a tab calls Show on the
 * panel that matches the tab control's selected index.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ADF.CATIDs;
using SoldeVik.Utils.Logging;
using System.Drawing;

namespace DorbeLia.Toolbar.DockableWindows
{
    [ComVisible(true)]
    [Guid("85866eb2-4003-46c8-b58c-74a94e325348")]
    public sealed class DorbeLiaDockableWindow : UserControl, IDockableWindowDef
    {
        private System.ComponentModel.IContainer components;
        private Label label1;
        /// <summary>
        /// This is set in OnCreate. It stays null if the hook is not an IApplication, and in that
        /// case the panels are never registered with the manager.
        /// </summary>
        private IApplication m_hook;

        /// <summary>
        /// Both panels are created once in the constructor, added to their tab pages, and later
        /// handed to the shared manager.
        /// </summary>
        private readonly UI.DockableWindows.DorbeLiaDockable _filter;
        private readonly UI.DockableWindows.DorbeLiaDockableFavorite _favorite;
        private TabControl tabControl1;
        private TabPage tabPageFilter;
        private TabPage tabPageFavorite;
        private ImageList imageList1;

        [ComRegisterFunction()]
        [ComVisible(false)]
        static private void RegisterFunction(Type registerType)
        {
            RegisterDockableWindow(registerType);
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
        static private void UnregisterFunction(Type registerType)
        {
            UnregisterDockableWindow(registerType);
        }

        static private void RegisterDockableWindow(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support...
            string catid = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID);
            MxDockableWindows.Register(catid);
        }

        static private void UnregisterDockableWindow(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support...
            string catid = System.String.Format(System.Globalization.CultureInfo.InvariantCulture, @"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", registerType.GUID);
            MxDockableWindows.Unregister(catid);
        }

        /// <summary>
        /// InitializeComponent must run first, because it creates the tab pages that the panels are
        /// added to below.
        /// </summary>
        public DorbeLiaDockableWindow() : base()
        {

            // This call is required by the Windows Form Designer.
            InitializeComponent();

            var d = new UI.DockableWindows.DorbeLiaDockable();
            d.Dock = DockStyle.Fill;
            _filter = d;
            tabPageFilter.Controls.Add(_filter);

            var f = new UI.DockableWindows.DorbeLiaDockableFavorite();
            f.Dock = DockStyle.Fill;
            _favorite = f;
            tabPageFavorite.Controls.Add(_favorite);
            this.tabControl1.Selecting += new TabControlCancelEventHandler(tabControl1_Selecting);

        }

        void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
        {
            InitNavigator();            
        }

        private void InitNavigator()
        {
            // Index 0 maps to the filter panel and index 1 to the favourites panel. Any other
            // index does nothing.
            switch (tabControl1.SelectedIndex)
            {
                case 0:
                    ((DorbeLia.AL.IDorbeLia)_filter).Show();
                    break;
                case 1:
                    {                        
                        ((DorbeLia.AL.IDorbeLia)_favorite).Show();
                        break;
                    }
                default:
                    break;
            }
        }

        private void RegisterAsNavigator()
        {
            // The manager is kept in the AppDomain slot "DorbeLiaAL", so all code in the domain
            // reads the same instance. It is created and stored only when the slot is empty or
            // holds some other type.
            DorbeLia.AL.DorbeLiaManager navMan =
                        AppDomain.CurrentDomain.GetData("DorbeLiaAL") as DorbeLia.AL.DorbeLiaManager;
            if (navMan == null)
            {
                navMan = new DorbeLia.AL.DorbeLiaManager();
                AppDomain.CurrentDomain.SetData("DorbeLiaAL", navMan);
            }
            if (m_hook != null)
                navMan.Init(m_hook);

            // Both panels are added on each call. Nothing here stops the same panel from being
            // added twice.
            navMan.AddDorbeLia(_filter);
            navMan.AddDorbeLia(_favorite);
        }

        #region Component_Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DorbeLiaDockableWindow));
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageFilter = new System.Windows.Forms.TabPage();
            this.tabPageFavorite = new System.Windows.Forms.TabPage();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.tabControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPageFilter);
            this.tabControl1.Controls.Add(this.tabPageFavorite);
            this.tabControl1.ImageList = this.imageList1;
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // tabPageFilter
            // 
            resources.ApplyResources(this.tabPageFilter, "tabPageFilter");
            this.tabPageFilter.Name = "tabPageFilter";
            // 
            // tabPageFavorite
            // 
            resources.ApplyResources(this.tabPageFavorite, "tabPageFavorite");
            this.tabPageFavorite.Name = "tabPageFavorite";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "filter2.png");
            this.imageList1.Images.SetKeyName(1, "star.png");
            this.imageList1.Images.SetKeyName(2, "star1.png");
            // 
            // DorbeLiaDockableWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.label1);
            this.Name = "DorbeLiaDockableWindow";
            this.tabControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        #region IDockableWindowDef Members

        string IDockableWindowDef.Caption
        {
            get
            {
                // The caption shown by the framework is taken from resources, not from the
                // control's Text.
                return Properties.Resources.DockableCaption;
            }
        }

        int IDockableWindowDef.ChildHWND
        {
            // Reading Handle forces the control's window to be created if it does not exist yet.
            get { return this.Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            // This returns the control's Name, which InitializeComponent sets to
            // "DorbeLiaDockableWindow".
            get { return this.Name; ; }
        }

        void IDockableWindowDef.OnCreate(object hook)
        {
            // Only an IApplication hook is accepted. Any other object is logged, and registration
            // with the manager is skipped.
            m_hook = hook as IApplication;
            if (m_hook == null)
            {
                Logger.Error("DorbeLiaDockableWindow: IDockableWindowDef.OnCreate - unable to get a valid application hook!");
                return;
            }
            RegisterAsNavigator();
        }

        void IDockableWindowDef.OnDestroy()
        {
        }

        object IDockableWindowDef.UserData
        {
            // The toolbar command casts this value to Control to keep the control's Visible flag
            // in step with the window.
            get { return this; }
        }

        #endregion
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // The components container owns imageList1, so disposing the container
                    // releases the list.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
