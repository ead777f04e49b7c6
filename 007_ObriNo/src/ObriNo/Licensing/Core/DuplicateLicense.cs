using System;

namespace ObriNo.Licensing.Core
{
    /// <summary>
    /// Delegate that is raised when an attempt is made to import a duplicate license.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="args">Event arguments (<see cref="DuplicateLicenseArgs"/>).</param>
    public delegate void DuplicateLicenseHandler(object sender, DuplicateLicenseArgs args);
}
