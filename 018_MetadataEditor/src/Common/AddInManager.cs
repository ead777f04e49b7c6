/*
 * Finds the add-in folder once, in the static constructor, by taking the executing assembly's
 * folder and appending a configured path. The same constructor registers the data serializer's
 * assembly resolver before any member is used. GetMetadataPluginsAssemblies scans that folder,
 * loads each matching file, and keeps the assemblies that carry a StandardDescriptionAttribute.
 * GetMetadataPanels then reflects over one such assembly and lists its panel types as
 * PanelSettings entries.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using MetadataEditor.Common.AL;
using MetadataEditor.Common.Configurator;
using MetadataEditor.Common.UI;
using SoldeVik.Utils.Configurator.Configs;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common {
    public sealed class AddInManager {
        private static readonly string AddInsDir = null;

        static AddInManager() {
            string injectionAssemblyLoc = Assembly.GetExecutingAssembly().Location;
            if (injectionAssemblyLoc == null)
                injectionAssemblyLoc = string.Empty;
            string toolsDLLFolder = injectionAssemblyLoc;
            // For a location such as C:\app\Tools.dll, the folder C:\app is kept without its
            // trailing separator and AddInsPath is appended directly, so that path has to begin
            // with a separator.
            AddInsDir = toolsDLLFolder.Substring(0, toolsDLLFolder.LastIndexOf(Path.DirectorySeparatorChar)) + MetadataEditorConfig.AddInsPath;
            // Runs once per application domain, before any add-in is loaded through this class.
            DataSerializer.InitializeAssemblyResolver();
        }

        public static string AddInsDirectory {
            get {
                return AddInsDir;
            }
        }


        public static IList<MetadataAssembly> GetMetadataPluginsAssemblies() {
            string[] files = Directory.GetFiles(AddInsDirectory, MetadataEditorConfig.AddInsPluginWildcard,
                SearchOption.TopDirectoryOnly);
            List<MetadataAssembly> list = new List<MetadataAssembly>();
            for (int i = 0; i < files.Length; i++) {
                string path = files[i];
                // Substring(1) drops the wildcard's first character; for a pattern such as *.dll
                // only names ending in .dll pass, which re-checks the broader matching GetFiles
                // can apply to extensions.
                if (!path.EndsWith(MetadataEditorConfig.AddInsPluginWildcard.Substring(1)))
                    continue;

                // A file that fails to load or to yield attributes is logged and skipped, so one
                // bad file does not stop the scan.
                try {
                    Assembly assembly = Assembly.LoadFile(path);
                    if (assembly == null)
                        continue;
                    object[] attrs = assembly.GetCustomAttributes(typeof(StandardDescriptionAttribute), false);
                    if (attrs == null || attrs.Length == 0)
                        continue;
                    // Only the first description attribute is used.
                    list.Add(new MetadataAssembly(assembly, (StandardDescriptionAttribute)attrs[0]));
                } catch (Exception ex) {
                    Logger.Error(ex);
                }
            }
            return list;
        }

        public static IList<PanelSettings> GetMetadataPanels(MetadataAssembly assembly) {
            List<PanelSettings> list = new List<PanelSettings>();
            if (assembly == null)
                return list;
            // A type-load failure from GetTypes is not caught here and reaches the caller.
            Type[] types = assembly.Assembly.GetTypes();
            for (int i = 0; i < types.Length; i++) {
                Type type = types[i];
                // IsSubclassOf requires a strict subclass, so MetadataPanelBase itself is never
                // listed.
                if (!type.IsSubclassOf(typeof(MetadataPanelBase)))
                    continue;
                object[] attrs = type.GetCustomAttributes(typeof(MetadataPanelAttribute), false);
                if (attrs == null || attrs.Length == 0)
                    continue;
                // The full type name is later resolved with Assembly.GetType by
                // MetadataEditorCreator; a null DefaultValue means no default data is deserialized
                // for the panel.
                PanelSettings panelSettings = new PanelSettings() {
                    DefaultValue = null,
                    Name = ((MetadataPanelAttribute)attrs[0]).Name,
                    Type = type.FullName
                };
                list.Add(panelSettings);
            }
            return list;
        }
    }
}
