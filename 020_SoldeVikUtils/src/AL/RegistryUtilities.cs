/*
 * Reads one value from a key under the current user's registry hive. It returns null when the key
 * does not exist, and it disposes the opened key on every path.
 */
namespace SoldeVik.Utils.AL
{
    public static class RegistryUtilities
    {
        public static object GetValueHKCU ( string keyName, string valueName )
        {
            using ( var regEsriKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey( keyName ) )
            {
                if ( regEsriKey != null )
                {
                    return regEsriKey.GetValue( valueName );
                }
                return null;
            }
        }
    }
}
