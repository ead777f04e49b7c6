using System;
using System.Linq;
using System.Reflection;

namespace SoldeVik.Utils
{
    /// <summary>
    /// Creates COM objects by their class id, as the host's singletons must be created: the class of that id
    /// among the loaded assemblies, else the one registered for it.
    /// </summary>
    public static class ComUtils
    {
        public static T CreateObjectByGuid<T>(Guid clsid)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(LoadableTypes)
                .FirstOrDefault(t => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(System.Runtime.InteropServices.GuidAttribute), false) && t.GUID == clsid);
            return (T)Activator.CreateInstance(type ?? Type.GetTypeFromCLSID(clsid));
        }

        // The class id as text, as 013's factory and 026's filter dialog pass it.
        public static T CreateObjectByGuid<T>(string clsid) => CreateObjectByGuid<T>(new Guid(clsid));

        private static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null).ToArray();
            }
        }
    }
}
