namespace SoldeVik.MultipleLayouts.DockableWindow
{
    using System;
    using System.Runtime.InteropServices;
    using ESRI.ArcGIS.ADF.CATIDs;
    using ESRI.ArcGIS.Framework;

    /// <summary>
    /// Root object for implementing a dockable window add-in.
    /// </summary>
    [Guid("1fa5f258-7a90-4b38-ac09-f0cf8ddfa8d6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindow")]
    public sealed class MultipleLayoutsDockableWindow : IDockableWindowDef
    {
        /// <summary>
        /// The _hook object.
        /// </summary>
        private IApplication _hook;

        private MultipleLayoutsDockableWindowControl m_dockableWindowUI;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleLayoutsDockableWindow"/> class.
        /// </summary>
        public MultipleLayoutsDockableWindow()
        {
            // The control is created here rather than in OnCreate, so ChildHWND and UserData work
            // before OnCreate is called.
            m_dockableWindowUI = new MultipleLayoutsDockableWindowControl();
        }

        /// <summary>
        /// Registers the function.
        /// </summary>
        /// <param name="registerType">Type of the register.</param>
        [ComVisible(false)]
        [ComRegisterFunction]
        private static void RegisterFunction(Type registerType)
        {
            RegisterDockableWindow(registerType);
        }

        /// <summary>
        /// Unregisters the function.
        /// </summary>
        /// <param name="unregisterType">Type of the unregister.</param>
        [ComVisible(false)]
        [ComUnregisterFunction]
        private static void UNRegisterFunction1(Type unregisterType)
        {
            UnregisterDockableWindow(unregisterType);
        }

        #region Core Registration Methods

        /// <summary>
        /// Registers the dockable window.
        /// </summary>
        /// <param name="registerType">Type of the register.</param>
        private static void RegisterDockableWindow(Type registerType)
        {
            // Double braces give literal braces around the class GUID, e.g.
            // "HKEY_CLASSES_ROOT\CLSID\{1fa5f258-7a90-4b38-ac09-f0cf8ddfa8d6}".
            string dockWinID = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // Adds the class to the dockable window category so the host application lists it.
            MxDockableWindows.Register(dockWinID);
        }

        /// <summary>
        /// Unregisters the dockable window.
        /// </summary>
        /// <param name="unregisterType">Type of the unregister.</param>
        private static void UnregisterDockableWindow(Type unregisterType)
        {
            string dockWinID = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", unregisterType.GUID);
            MxDockableWindows.Unregister(dockWinID);
        }
        #endregion

        #region IDockableWindowDef Members

        string IDockableWindowDef.Caption
        {
            get { return SoldeVik.MultipleLayouts.Properties.Resources.StringResource04; }
        }

        int IDockableWindowDef.ChildHWND
        {
            // Reading Handle creates the control's window if needed; the host takes the handle as
            // a 32-bit int.
            get { return m_dockableWindowUI.Handle.ToInt32(); }
        }

        string IDockableWindowDef.Name
        {
            // Same string as the ProgId attribute on this class.
            get { return "SoldeVik.MultipleLayouts.DockableWindow.MultipleLayoutsDockableWindow"; }
        }

        void IDockableWindowDef.OnCreate(object hook)
        {
            // A hook that is not an IApplication becomes null and is still passed on to the
            // control.
            _hook = hook as IApplication;
            m_dockableWindowUI.Application = new ApplicationContext(_hook);
        }

        void IDockableWindowDef.OnDestroy()
        {
            // The control is created only once per instance and is never rebuilt after this.
            m_dockableWindowUI.Dispose();
        }

        /// <summary>
        /// The host receives the control instance itself.
        /// </summary>
        object IDockableWindowDef.UserData { get { return m_dockableWindowUI; } }
        #endregion
    }
}
