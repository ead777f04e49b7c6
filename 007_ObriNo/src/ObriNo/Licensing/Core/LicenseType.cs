/*
 * License categories numbered from 1, so the value 0 names no member.
 */
using System;

namespace ObriNo.Licensing.Core
{
    public enum LicenseType
    {
        Demo = 1,
        Trial,
        Single,
        Corporate,
        Floating,
        Site
    }
}
