/*
 * Reads per-user ArcGIS settings from the current user's registry hive: the folder where SVG
 * symbol libraries are unpacked, and the default label engine, which is created as a COM object
 * from a class GUID. Both properties use a fallback when the registry value is missing or blank.
 * Any exception is logged, and the property then returns its fallback: the default folder or null.
 */
using System;
using ESRI.ArcGIS.Carto;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL {
    public static class ArcMapOptions {
        #region SVG Importer

        /// <summary>
        /// The field is public and not readonly, so callers can change the fallback that
        /// UnpackingLocation returns; the path ends with a backslash.
        /// </summary>
        public static string DefaultUnpackingLocation = Environment.GetFolderPath( Environment.SpecialFolder.Personal ) + @"\ArcGIS\SVG_Library\";

        public static string UnpackingLocation {
            get {
                try {
                    using ( var regKey = Registry.CurrentUser.OpenSubKey( @"Software\Environmental Systems Research Institute\Internal\NA\Symbology\Vector_Symbols" ) ) {
                        var folder = regKey?.GetValue( "desktopuserpath", null ) as string;
                        return string.IsNullOrWhiteSpace( folder ) ? DefaultUnpackingLocation : folder;
                    }
                }
                catch ( Exception ex ) {
                    Logger.Error( ex, "Error Getting SVG Import Library Location" );
                }
                return DefaultUnpackingLocation;
            }
        }

        #endregion

        public static IOverposterProperties DefaultLabelEngine {
            get {
                try {
                    var version = ArcGisUtils.ArcGisVersion;
                    // The key path includes the ArcGIS major and minor version, so version 10.8
                    // reads Desktop10.8\Maplex.
                    using ( var regKey = Registry.CurrentUser.OpenSubKey( $@"Software\ESRI\Desktop{version.Major}.{version.Minor}\Maplex" ) ) {
                        var s = regKey?.GetValue( "DefaultLabelEngine", null ) as string;
                        if ( string.IsNullOrWhiteSpace( s ) ) s = "{BAE9F646-FAF2-4AE9-9E78-50F8000BD1A9}";
                        // A malformed registry string makes Guid.Parse throw; the catch below logs
                        // it and the property returns null.
                        return ComUtils.CreateObjectByGuid<IOverposterProperties>( Guid.Parse( s ) );
                    }
                }
                catch ( Exception ex ) {
                    Logger.Error( ex, "Error Getting ArcMap's ActiveView" );
                }
                return null;
            }
        }
    }
}
