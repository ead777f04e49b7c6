using System;






namespace ObriNo.Licensing.Core

{
    /// <summary>

    /// This object contains the detail of duplicated license

    /// </summary>

    public class DuplicateLicenseArgs: EventArgs

    {

/// <summary>
/// The setters are private, so handlers can only read host, IP and user.
/// </summary>
public string Host { get; private set; } public string IP { get; private set; } public string User { get; private set; }

    }

}
