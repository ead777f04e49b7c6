/*
 * Describes an available version and its license type, and translates numeric codes.
 */
using System;






namespace ObriNo.Licensing.Core

{
/// <summary>
/// ToErrorCode maps each listed code to a fixed negative value, for example 115 becomes -31 and 124
/// becomes -27; any unlisted code returns -1.
/// </summary>
public class AvailableVersionInfo { public string Version { get; set; } public LicenseType LicenseType { get; set; } internal static int ToErrorCode(int code) { switch (code) { case 115: return -31; case 124: return -27; case 120: return -11; case 122: return -255; case 126: return -6; case 128: return -9; case 119: return -252; case 121: return -16; case 123: return -247; case 127: return -246; case 138: return -19; case 135: return -256; case 134: return -250; case 132: return -251; } return -1; } }

}
