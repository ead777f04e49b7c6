/*
 * Base for ArcGIS commands: derived classes fill the protected caption, name and bitmap fields and
 * implement Enabled and DoExecute. The framework passes its hook to OnCreate, then reads the
 * ICommand properties and calls OnClick. The click wrapper logs any exception and shows it in an
 * error box owned by the application window. COM registration adds the class's CLSID key through
 * MxCommands. The GDI bitmap handle is created on first request and freed in the finalizer.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.Extensions;
using SoldeVik.Common.UI;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Common
{
    public abstract class FreeBaseCommand : ICommand
    {
        #region Fields

        protected Bitmap _bitmap;

        protected string _caption;

        protected string _category;

        protected int _helpContextId;

        protected string _helpFile;

        protected string _message;

        protected string _name;

        protected string _toolTip;

        /// <summary>
        /// GDI handle created lazily from _bitmap by the Bitmap getter and released only by the
        /// finalizer.
        /// </summary>
        private IntPtr m_hBitmap = IntPtr.Zero;

        private IApplication m_application;

        #endregion

        #region Interop

        /// <summary>
        /// Win32 call that frees the GDI bitmap handle.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        private static extern bool DeleteObject(IntPtr p0);

        #endregion

        #region Abstract

        public abstract bool Enabled { get; }

        protected abstract void DoExecute();

        #endregion

        #region Utility Methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="registerType"></param>
        [ComVisible(false)]
        [ComRegisterFunction]
        protected static void RegisterFunction(Type registerType)
        {
            RegisterMethod(registerType);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="registerType"></param>
        [ComVisible(false)]
        [ComUnregisterFunction]
        protected static void UnregisterFunction(Type registerType)
        {
            UnregisterMethod(registerType);
        }

        private static void RegisterMethod(Type type)
        {
            var guid = type.GUID;
            // Doubled braces yield literal braces around the GUID, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{guid}.
            string keyName = string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", guid);
            MxCommands.Register(keyName);
        }

        private static void UnregisterMethod(Type type)
        {
            var guid = type.GUID;
            string keyName = string.Format(@"HKEY_CLASSES_ROOT\CLSID\{{{0}}}", guid);
            MxCommands.Unregister(keyName);
        }

        #endregion

        protected FreeBaseCommand()
        {
            // Defaults that derived constructors may overwrite.
            _category = ".NET (SoldeVik)";
            _helpFile = "SoldeVik.chm";
        }

        ~FreeBaseCommand()
        {
            if (m_hBitmap != IntPtr.Zero)
            {
                DeleteObject(m_hBitmap);
            }
        }

        #region ICommand Members

        public void OnCreate(object hook)
        {
            // A repeated OnCreate with the same hook returns early, so the derived OnCreate runs
            // once per hook.
            if (ReferenceEquals(Application, hook))
            {
                return;
            }
            // A hook that is not an IApplication stores null, which makes Document and Owner null.
            Application = hook as IApplication;
            try
            {
                OnCreate();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error occurs in OnCreate method of {0}", Name);
                // After logging, the exception is rethrown to the framework.
                throw;
            }
        }

        void ICommand.OnClick()
        {
            try
            {
                // Calls the virtual OnClick, which SoldeVikBaseCommand replaces with a sealed
                // version.
                OnClick();
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error occurs in OnClick method of {0}", Name);
                var message = ex.Message + Environment.NewLine + ex.StackTrace;
                // The exception is not rethrown; the user sees its message and stack trace
                // instead, with a null owner when there is no application.
                MessageBox.Show(Owner,
                     string.Format(Resources.ErrorMessage, _caption, message),
                     string.Format(Resources.ErrorCaption, _caption),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        bool ICommand.Enabled
        {
            // Both conditions must hold; because of short-circuiting, the derived Enabled is not
            // evaluated while the extension is off.
            get { return IxdaVanExtensionHelper.Enabled && Enabled; }
        }

        public virtual bool Checked
        {
            get { return false; }
        }

        public string Name
        {
            get { return _name; }
        }

        public string Caption
        {
            get { return _caption; }
        }

        public string Tooltip
        {
            get { return _toolTip; }
        }

        public string Message
        {
            get { return _message; }
        }

        public string HelpFile
        {
            get { return _helpFile; }
        }

        public int HelpContextID
        {
            get { return _helpContextId; }
        }

        public int Bitmap
        {
            get
            {
                if(_bitmap == null)
                {
                    return 0;
                }
                if(m_hBitmap == IntPtr.Zero)
                {
                    // For bitmaps without an alpha channel, the colour of the top-left pixel
                    // becomes transparent; this changes _bitmap itself.
                    if(!Image.IsAlphaPixelFormat(_bitmap.PixelFormat))
                    {
                        _bitmap.MakeTransparent(_bitmap.GetPixel(0,0));
                    }
                    // The handle is cached, so later changes to _bitmap do not reach the returned
                    // handle.
                    m_hBitmap = _bitmap.GetHbitmap();
                }
                return m_hBitmap.ToInt32();
            }
        }

        public string Category
        {
            get { return _category; }
        }

        #endregion

        protected IApplication Application
        {
            get { return m_application; }
            private set { m_application = value; }
        }

        protected IDocument Document
        {
            get { return Application == null ? null : Application.Document; }
        }

        protected IWin32Window Owner
        {
            get {return Application == null ? null : new ArcMapWindow(Application.hWnd); }
        }

        protected internal virtual void OnClick()
        {
            // The click is counted before the extension check, so clicks while the extension is
            // off are still counted.
            NativeMethods.CountCommandClick(Name);
            if (!IxdaVanExtensionHelper.Enabled)
            {
                return;
            }
            DoExecute();
        }

        protected virtual void OnCreate() { }
    }
}
