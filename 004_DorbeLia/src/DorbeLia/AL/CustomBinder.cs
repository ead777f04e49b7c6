using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace DorbeLia.AL
{
    /// <summary>
    /// Facilitates binary deserialization of IxdaVan SoldeVikAction settings.  They contain items whose type and assemblies
    /// frequently change across installations (e.g. Image and Bitmap found in the Image presenter of the 
    /// SoldeVikActionNavigator).  These changed objects must be deserialized into their correct types and assemblies
    /// or an exception will be thrown when attempting to deserialize cached data.
    /// </summary>
    public sealed class CustomBinder : SerializationBinder
    {
        /// <summary>
        /// Rebuilds an assembly-qualified name from the two parts and resolves it with
        /// Type.GetType, which returns null instead of throwing when the type is not found.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            // InvariantCulture keeps the "type, assembly" text independent of the current culture.
            return Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
        }
    }
}
