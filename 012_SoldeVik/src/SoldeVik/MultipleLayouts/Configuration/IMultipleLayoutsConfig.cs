/*
 * COM-visible settings interface, exposed through IUnknown under a fixed GUID, with two read-write
 * flags: Enabled and ShowMapLogicMessage.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using SoldeVik.Utils;

namespace SoldeVik.MultipleLayouts.Configuration
{
    [Guid("d2283612-92e5-4451-9379-3d7f21a02dcf")]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]

    public interface IMultipleLayoutsConfig
    {
        bool Enabled { get; set; }
        bool ShowMapLogicMessage { get; set; }
    }
}
