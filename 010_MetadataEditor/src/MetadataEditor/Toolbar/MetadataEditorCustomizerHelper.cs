/*
 * Gives native callers a COM entry point that opens the metadata editor customizer dialog, owned
 * by a parent window passed as a handle. The two strings arrive as pointers read with
 * Marshal.PtrToStringAuto, and a zero pointer becomes null. A template name equal to one fixed
 * resource string is also passed on as null. Any exception is logged and swallowed, so the caller
 * gets no error back.
 */
namespace MetadataEditor.Toolbar
{
    #region Using Directives

    using System;
    using System.Runtime.InteropServices;

    using Configuration;

    using MetadataEditor.UI.Forms;

    using SoldeVik.Utils;
    using SoldeVik.Utils.Logging;
    using SoldeVik.Utils.UI;

    #endregion

    [ClassInterface( ClassInterfaceType.None )]
    [ComVisible( true )]
    [Guid( "9A118028-A0CF-4ed7-8FCF-5D5CBFEB39C7" )]
    public sealed class MetadataEditorCustomizerHelper : IMetadataEditorCustomizerHelper
    {
        #region Constructors and Destructors

        public MetadataEditorCustomizerHelper() { }

        #endregion

        #region Implementation

        public void ShowMetadataEditorCustomizer( IntPtr parentHwnd, IntPtr standardName, IntPtr templateName )
        {
            try
            {
                using (CustomizerMetadataEditorForm customizerMetadataEditorForm = new CustomizerMetadataEditorForm()) {
                    // templateName is read from its pointer twice: once for the comparison and
                    // once for the value passed on.
                    customizerMetadataEditorForm.Initialize((IntPtr.Zero != standardName) ? Marshal.PtrToStringAuto(standardName) : null, ((IntPtr.Zero != templateName) && (string.Equals(Marshal.PtrToStringAuto(templateName), ResourceLoader.GetCachedString(35786)))) ? null : ((IntPtr.Zero != templateName) ? Marshal.PtrToStringAuto(templateName) : null));
                    GuiSettingsManager.ShowDialog(ResourceLoader.GetCachedString(35792), (System.Windows.Forms.Form)customizerMetadataEditorForm, (System.Windows.Forms.IWin32Window)new SoldeVik.Common.UI.ArcMapWindow(parentHwnd));
                }
            } catch (Exception ex) {
                Logger.Error(ex);
            }
        }

        #endregion
    }
}
