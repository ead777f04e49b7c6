using System;

namespace SoldeVik.Utils
{
    /// <summary>
    /// Creates COM objects by their class id, as the host's singletons must be created.
    /// </summary>
    public static class ComUtils
    {
        public static T CreateObjectByGuid<T>(Guid clsid)
        {
            return (T)Activator.CreateInstance(Type.GetTypeFromCLSID(clsid));
        }
    }
}
