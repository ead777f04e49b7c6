/*
 * Hands out one SecurityManager that is created on first read of Instance and then reused, while
 * the private constructor keeps the holder class from being instantiated.
 */
using IxdaVan.Security.Cryptography;

namespace IxdaVan
{
    internal sealed class SecurityManagerSingleton
    {
        private static SecurityManager instance;
        
        private SecurityManagerSingleton()
        {
        }

        public static SecurityManager Instance
        {
            get { return instance ?? (instance = new SecurityManager()); }            
        }
    }
}
