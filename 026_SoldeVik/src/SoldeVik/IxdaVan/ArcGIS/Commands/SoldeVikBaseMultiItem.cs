/*
 * Provides the base for an ArcMap menu multi-item, a single menu entry that expands into several
 * items, and maps each COM interface getter onto a protected virtual or abstract method that
 * subclasses fill in per item index. OnPopup runs when the menu opens: it caches the hook
 * application and builds the extension helper from it, then asks the subclass for its items.
 * OnItemClick and get_ItemEnabled read that helper, so OnPopup must have run before either is
 * called. Clicks pass a usage record, a paid-license check and the helper's Enabled flag before
 * reaching ItemClick, and any exception there is logged and shown to the user.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.Extensions;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.Common.UI;
using SoldeVik.Utils.Exceptions;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.ArcGIS.Commands
{
    /// <summary>
    /// http://help.arcgis.com/EN/arcgisdesktop/10.0/help/index.html#/Example_Creating_an_MXExtension_menu_using_multiItem/000100000101000000/
    /// http://blogs.esri.com/Support/blogs/developersupport/archive/2009/01/21/Using-multiItem-from-Microsoft.NET-_2800_C_2300__2F00_VB.NET_2900_.aspx
    /// </summary>
    public abstract class SoldeVikBaseMultiItem : IMultiItem, IMultiItemEx, IMultiItemSeparator
    {
        /// <summary>
        /// These fields back the public properties, which subclasses assign through protected
        /// setters.
        /// </summary>
        private string _caption;
        private int _helpContextId;
        private string _helpFile;
        private string _message;
        private string _name;
        private IApplication _application;
        private IxdaVanExtensionHelper _extensionHelper;

        int IMultiItem.OnPopup(object hook)
        {
            // The helper is rebuilt only when the hook differs from the cached application, so
            // repeated popups in one application reuse the same helper. A hook that is not an
            // IApplication leaves Application null.
            if (!ReferenceEquals(Application, hook))
            {
                Application = hook as IApplication;
                IxdaVanExtensionHelper = new IxdaVanExtensionHelper(Application);
            }

            try
            {
                return Popup(hook);
            }
            catch (Exception e)
            {
                Logger.Error(e, "Error in multi-item popup:  {Name}", Name);
                // Zero items is reported after a failure, so a broken subclass shows no entries
                // instead of propagating the exception to the host.
                return 0;
            }
        }

        /// <summary>
        /// Allows other extensions to find mxcommand objects by CATID.
        /// Should be invoked by OS RegAsm when building DLL.
        /// </summary>
        /// <param name="registerType"></param>
        [ComVisible(false)]
        [ComRegisterFunction]
        static private void RegisterFunction(Type registerType)
        {
            // The doubled braces in the format emit literal braces, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{guid} for the registered type.
            MxCommands.Register(string.Format(@"{0}{{{1}}}", @"HKEY_CLASSES_ROOT\CLSID\", registerType.GUID));
        }

        [ComUnregisterFunction]
        [ComVisible(false)]
        private static void UnregisterFunction(Type registerType)
        {
            // Builds the same key as RegisterFunction so unregistering removes exactly what
            // registration added.
            MxCommands.Unregister(string.Format(@"{0}{{{1}}}", @"HKEY_CLASSES_ROOT\CLSID\", registerType.GUID));
        }

        protected abstract int Popup(object hook);

        protected SoldeVikBaseMultiItem()
        {
            // Sets a default help file path; subclasses can replace it through the protected
            // setter.
            HelpFile = "IxdaVan/dfc_IxdaVan_Help.htm";
        }

        /// <summary>
        /// Called when an item of the multi-item has been clicked.
        /// </summary>
        /// <param name="index"></param>
        void IMultiItem.OnItemClick(int index)
        {
            string caption = string.Empty;

            try
            {
                string name = Name;
                // Usage is recorded before the license and enabled checks, so blocked clicks are
                // still counted.
                UsageCounter.TryRecord(name);

                // ReSharper disable ConditionIsAlwaysTrueOrFalse
                if (!TimeLimitedLicense.Check(freeLicense: false, silent: false) || !IxdaVanExtensionHelper.Enabled)
                {
                    return;
                }
                // ReSharper restore ConditionIsAlwaysTrueOrFalse

                ItemClick(index);
            }
            catch (Exception e)
            {
                // The index and Name are passed as arguments to the logged message template.
                Logger.Error(e, StringLookup.Decrypt("", 62569), index, Name);

                // The caption is looked up only on failure, to title the error dialog.
                caption = GetItemCaption(index);

                InvalidSpatialReferencePrecisionException invalidSpatialReferencePrecisionException =
                    e as InvalidSpatialReferencePrecisionException;

                // A spatial reference precision error shows only its message, without the stack
                // trace that other errors include.
                if (invalidSpatialReferencePrecisionException != null)
                {
                    MessageBox.Show(GetWin32Window(), e.Message, StringLookup.Decrypt("", 57661) + caption,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                    return;
                }

                // For all other errors, the caption and the message with its stack trace are
                // formatted into the localized dialog text and title.
                string message = e.Message + Environment.NewLine + e.StackTrace;
                MessageBox.Show(GetWin32Window(),
                    string.Format(Resources.LocalizedString37, caption, message), string.Format(Resources.LocalizedString38, caption),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        protected abstract void ItemClick(int index);

        /// <summary>
        /// These virtual getters give defaults: no bitmap, unchecked, enabled, no help context, and
        /// an empty message and help file. Subclasses override them per index.
        /// </summary>
        protected virtual int GetItemBitmap(int index)
        {
            return 0;
        }

        protected virtual bool GetItemChecked(int index)
        {
            return false;
        }

        protected virtual bool GetItemEnabled(int index)
        {
            return true;
        }

        protected virtual int GetItemHelpContextID(int index)
        {
            return 0;
        }

        protected virtual string GetItemMessage(int index)
        {
            return string.Empty;
        }

        protected virtual string GetItemHelpFile(int index)
        {
            return string.Empty;
        }

        protected abstract string GetItemCaption(int index);

        int IMultiItem.get_ItemBitmap(int index)
        {
            return GetItemBitmap(index);
        }

        string IMultiItem.get_ItemCaption(int index)
        {
            return GetItemCaption(index);
        }

        bool IMultiItem.get_ItemChecked(int index)
        {
            return GetItemChecked(index);
        }

        bool IMultiItem.get_ItemEnabled(int index)
        {
            // ReSharper disable ConditionIsAlwaysTrueOrFalse
            return IxdaVanExtensionHelper.Enabled && GetItemEnabled(index);
            // ReSharper restore ConditionIsAlwaysTrueOrFalse
        }

        int IMultiItemEx.get_ItemHelpContextID(int index)
        {
            return GetItemHelpContextID(index);
        }

        string IMultiItemEx.get_ItemHelpFile(int index)
        {
            return GetItemHelpFile(index);
        }

        string IMultiItemEx.get_ItemMessage(int index)
        {
            return GetItemMessage(index);
        }

        bool IMultiItemSeparator.get_Separator(int index)
        {
            // Returning true marks the item at this index as a separator; the default in
            // IsSeparator marks none.
            return IsSeparator(index);
        }

        protected virtual bool IsSeparator(int index)
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the application.
        /// </summary>
        /// <value>The application.</value>
        protected IApplication Application
        {
            get { return _application; }
            private set { _application = value; }
        }

        protected IxdaVanExtensionHelper IxdaVanExtensionHelper
        {
            get { return _extensionHelper; }
            private set { _extensionHelper = value; }
        }

        public string Caption
        {
            get { return _caption; }
            protected set { _caption = value; }
        }

        public int HelpContextID
        {
            get { return _helpContextId; }
            protected set { _helpContextId = value; }
        }

        public string HelpFile
        {
            get { return _helpFile; }
            protected set { _helpFile = value; }
        }

        public string Message
        {
            get { return _message; }
            protected set { _message = value; }
        }

        public string Name
        {
            get { return _name; }
            protected set { _name = value; }
        }

        private IWin32Window GetWin32Window()
        {
            try
            {
                if (Application != null)
                {
                    // The owner window lets the error dialogs appear over the application.
                    return Win32Window.From(Application);
                }
            }
            catch
            {
            }

            // A null application, or any failure while wrapping it, yields null, and the dialogs
            // then open without an owner window.
            return null;
        }
    }
}
