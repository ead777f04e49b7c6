/*
 * Lets a user edit named groups of Gx filter identifiers and stores them in settings under the key
 * "GxFilter", beneath a root configuration name. ShowGxFilterCustomizer reads that name from a
 * native string pointer and loads the stored groups, or built-in defaults when nothing is stored.
 * It then shows the customizing form and saves only when the user confirms with OK. Stored bytes
 * are binary-serialized and are read back through a binder that accepts only strings, arrays of
 * accepted types and core generic collections of accepted types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using SoldeVik.Common.UI;
using SoldeVik.Utils.Logging;
using SoldeVik.Utils.UI;
using BriteTra.UI.Dialogs;
using SoldeVik.Utils.AL;

namespace BriteTra.Configuration
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("AE118B91-E79B-421E-A72F-07F187013807")]
    public class GxFilterCustomizerHelper : IGxFilterCustomizerHelper
    {
        #region Implementation of IGxFilterCustomizerHelper

        /// <summary>
        /// The pointer is read as a null-terminated string; a null pointer or an empty name returns
        /// without showing the dialog.
        /// </summary>
        public void ShowGxFilterCustomizer(IntPtr parentHwnd, IntPtr rootConfigNamePrt)
        {
            try
            {
                string rootConfigName = rootConfigNamePrt != IntPtr.Zero ? Marshal.PtrToStringAuto(rootConfigNamePrt) : null;
                if (string.IsNullOrEmpty(rootConfigName))
                    return;
                using (var dlg = new GxFiltersCustomizeForm())
                {
                    dlg.SetSettings(LoadGxFilters(rootConfigName));
                    // Shown through GuiSettingsManager under the "AppearenceSettingsMenu" key,
                    // with the native parent handle wrapped as the owner window.
                    if (GuiSettingsManager.ShowDialog("AppearenceSettingsMenu", dlg, new ArcMapWindow(parentHwnd)) != DialogResult.OK)
                        return;
                    SaveGxFilters(rootConfigName, dlg.GetSettings());
                }
            }
            catch (Exception ex)
            {
                // Every exception, including a type rejected during loading, is logged here and
                // not passed back to the COM caller.
                Logger.Error(ex);
            }
        }

        #endregion Implementation of IGxFilterCustomizerHelper

        /// <summary>
        /// Builds a new dictionary on each call, with eight display names that each map to one list
        /// of filter identifiers.
        /// </summary>
        public static Dictionary<string, IList<string>> LoadDefaultGxFilters()
        {
            Dictionary<string, IList<string>> settings = new Dictionary<string, IList<string>>();
            settings.Add("Data Source", new List<string>(new string[] { "folder" }));
            settings.Add("File Database", new List<string>(new string[] { "gdb", "mdb_sde" }));
            settings.Add("Personal Geodatabases", new List<string>(new string[] { "mdb" }));
            settings.Add("SQLite Database", new List<string>(new string[] { "db" }));
            settings.Add("Microsoft Excel Files and Database Tables", new List<string>(new string[] { "xls_dbf" }));
            settings.Add("Raster Files", new List<string>(new string[] { "raster_grid" }));
            settings.Add("dBase database", new List<string>(new string[] { "dbase_table" }));
            settings.Add("Text databases", new List<string>(new string[] { "oledb_table" }));
            return settings;
        }

        public static Dictionary<string, IList<string>> LoadGxFilters(string rootConfigName)
        {
            if (rootConfigName == null)
                throw new ArgumentNullException("rootConfigName");
            // Anything that is not a byte array, including a missing value, falls back to the
            // built-in defaults.
            byte[] value = SoldeVik.Utils.AL.ConfigurationManager.LoadSettings(rootConfigName, "GxFilter") as byte[];
            if (value == null)
                return LoadDefaultGxFilters();
            using (MemoryStream ms = new MemoryStream(value))
            {
                BinaryFormatter formatter = new BinaryFormatter();
                formatter.Binder = new GxFiltersBinder();
                // If the data deserializes to some other object, an empty dictionary is returned
                // rather than the defaults.
                return formatter.Deserialize(ms) as Dictionary<string, IList<string>> ?? new Dictionary<string, IList<string>>();
            }
        }

        public static void SaveGxFilters(string rootConfigName, Dictionary<string, IList<string>> settings)
        {
            if (rootConfigName == null)
                throw new ArgumentNullException("rootConfigName");
            if (settings == null)
                throw new ArgumentNullException("settings");
            using (MemoryStream ms = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Serialized without a binder, so the written types must stay within what
                // GxFiltersBinder accepts, or LoadGxFilters will throw.
                formatter.Serialize(ms, settings);
                ms.Flush();
                SoldeVik.Utils.AL.ConfigurationManager.SaveSettings(rootConfigName, "GxFilter", ms.ToArray());
            }
        }

        /// <summary>
        /// Restricts deserialization of stored filters to strings and generic collections.
        /// </summary>
        private sealed class GxFiltersBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // With throwOnError false, a name that cannot be resolved gives null, which
                // IsAllowedType rejects, so unknown types throw SerializationException.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (!IsAllowedType(type))
                    throw new SerializationException("Unexpected type in filter settings: " + typeName);
                return type;
            }

            /// <summary>
            /// Arrays are checked through their element type, and string is accepted directly. Any
            /// other type must come from the core library, lie in a generic or object-model
            /// collection namespace, and have only accepted generic arguments. For example,
            /// List&lt;string&gt; passes, string[] passes, and Int32 fails because its namespace is
            /// System.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type == null)
                    return false;
                if (type.IsArray)
                    return IsAllowedType(type.GetElementType());
                if (type == typeof(string))
                    return true;
                if (type.Assembly != typeof(string).Assembly)
                    return false;
                if (type.Namespace != "System.Collections.Generic" && type.Namespace != "System.Collections.ObjectModel")
                    return false;
                foreach (Type argument in type.GetGenericArguments())
                {
                    if (!IsAllowedType(argument))
                        return false;
                }
                return true;
            }
        }
    }
}
