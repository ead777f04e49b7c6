/*
 * COM-visible IUnknown interface that shows a customizer under a parent window, taking standard
 * and template names as raw pointers.
 */
namespace MetadataEditor.Toolbar;

using System;
using System.Runtime.InteropServices;

[ComVisible(true)]
[Guid("95AF609D-1D86-41cf-BBE1-AB468C868099")]
[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
public interface IMetadataEditorCustomizerHelper
{
    void ShowMetadataEditorCustomizer(IntPtr parentHwnd, IntPtr standardName, IntPtr templateName);
}
