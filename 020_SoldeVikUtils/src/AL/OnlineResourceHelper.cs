using System;
using System.Diagnostics;
using Microsoft.Win32;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Utilities to work with web sites.
    /// </summary>    
    public static class OnlineResourceHelper
    {
        /// <summary>
        /// Open the given web-page in the default system browser.
        /// </summary>        
        public static void GoTo(string url)
        {
            if (url == null)
                throw new ArgumentNullException("url");

            if (url.Length == 0)
                throw new ArgumentException("url");
            
            Process.Start(url);
        }        
    }
}
