/*
 * Builds a folder under the user's roaming application-data folder and creates it if it is
 * missing. It then picks a theme file path in that folder that does not yet exist by trying
 * numbered names. It also returns a map's layer scales by passing the map's underlying ArcGIS IMap
 * to LayerT.GetScales.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using SoldeVik.IxdaVan.Core;

namespace IxdaVan
{
    internal class MapThemeStorage
    {
        internal const string MapThemesLabel = "Map themes";

        public static string GetThemesFolder()
        {
            // The three path segments come from StringLookup.Decrypt, and
            // Directory.CreateDirectory also creates any missing parent folders.
            string directory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), StringLookup.Decrypt("", 61686), StringLookup.Decrypt("", 58550), StringLookup.Decrypt("", 61505));
            if (!Directory.Exists(directory))
                Directory.CreateDirectory(directory);
            return directory;
        }

        public static string GetThemeFilePath(string mapName)
        {
            string directory = GetThemesFolder();
            // The result is used as a format string in which the counter is argument 0, and a
            // fallback name from StringLookup.Decrypt replaces a null mapName.
            string format = (null == mapName ? StringLookup.Decrypt("", 62444) : mapName) + StringLookup.Decrypt("", 61982);
            string str;
            // Counting starts at 1 and the loop stops at the first candidate not on disk; if
            // candidates 1 and 2 exist, candidate 3 is returned.
            int result = 1;
            do
            {
                str = System.IO.Path.Combine(directory, string.Format(format, result));
                ++result;
            }
            while (File.Exists(str));
            return str;
        }

        public static ObservableCollection<KeyValuePair<string, object>> GetLayerScales(IXtMap xtMap)
        {
            // The cast throws InvalidCastException if OriginalObject is not an IMap.
            return BriteTra.MxdInfo.LayerT.GetScales((ESRI.ArcGIS.Carto.IMap)xtMap.OriginalObject);
        }
    }
}
