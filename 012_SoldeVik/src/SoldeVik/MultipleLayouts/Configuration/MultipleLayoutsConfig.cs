/*
 * COM-visible settings object with no state of its own. It forwards Enabled to the
 * multiple-layouts extension found in the current application and ShowMapLogicMessage to
 * AppSettings.ShowDialogAgain.
 */
using System.Runtime.InteropServices;
using App.Documents;
using SoldeVik.MultipleLayouts.Extension;

namespace SoldeVik.MultipleLayouts.Configuration
{
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("2ad93ee7-58da-417d-8dff-1502b33871b5")]
    [ComVisible(true)]
    public sealed class MultipleLayoutsConfig : IMultipleLayoutsConfig
    {
        public bool Enabled
        {
            get
            {
                // Reads report false when the extension is not loaded or does not implement
                // IMultipleLayoutsExtension.
                IMultipleLayoutsExtension e = ApplicationContext.Current.FindExtension(ComIdentifiers.ActualExtensionClsid) as IMultipleLayoutsExtension;
                if (e == null)
                {
                    return false;
                }
                return e.Enabled;
            }

            set
            {
                // When no extension is found, the write is dropped silently.
                IMultipleLayoutsExtension e = ApplicationContext.Current.FindExtension(ComIdentifiers.ActualExtensionClsid) as IMultipleLayoutsExtension;
                if (e != null)
                {
                    e.Enabled = value;
                }
            }
        }

        public bool ShowMapLogicMessage
        {
            get
            {
                return AppSettings.ShowDialogAgain;
            }

            set
            {
                AppSettings.ShowDialogAgain = value;
            }
        }
    }
}
