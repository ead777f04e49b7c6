/*
 * Loads the add-in assembly named by the active standard and template settings from the add-ins
 * directory, then scans its types by reflection to build either a metadata manager or a custom
 * synchronizer. The parameterless manager overload resolves settings through MetadataEditorCreator
 * and passes them to the settings overload. The synchronizer method loads the settings itself.
 * Both methods return null when no type in the assembly matches.
 */
using System;
using System.IO;
using System.Reflection;

namespace MetadataEditor.Common
{
    public static class MetadataManagerCreator
    {
        public static AL.MetadataManagerBase CreateMetadataManager()
        {
            MetadataEditorInitSettings settings = MetadataEditorCreator.LoadSettings(
                MetadataEditorCreator.GetActiveStandardName(), 
                MetadataEditorCreator.GetActiveTemplateName());
            return CreateMetadataManager(settings);
        }

        public static AL.MetadataManagerBase CreateMetadataManager(MetadataEditorInitSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            Assembly ass = Assembly.LoadFile(Path.Combine(AddInManager.AddInsDirectory, settings.AssemblyFile));
            if (ass == null)
                throw new InvalidAssemblyException(settings.AssemblyFile);

            Type[] types = ass.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                Type t = types[i];
                // Passing false means only an attribute declared directly on the type counts, not
                // one inherited from a base class.
                object[] attrs = t.GetCustomAttributes(typeof(MetadataManagerAttribute), false);
                // The first marked type in GetTypes order wins and must have a public
                // parameterless constructor, or GetConstructor yields null and Invoke fails; "as"
                // gives null if the type is not a MetadataManagerBase.
                if (attrs.Length > 0)
                    return t.GetConstructor(Type.EmptyTypes).Invoke(new object[] { }) as AL.MetadataManagerBase;
            }
            return null;
        }

        public static AL.CustomSynchronizer CreateMetadataCustomSynchronizer()
        {
            string standardName = MetadataEditorCreator.GetActiveStandardName();
            string templateName = MetadataEditorCreator.GetActiveTemplateName();
            MetadataEditorInitSettings settings = MetadataEditorCreator.LoadSettings(standardName, templateName);

            Assembly ass = Assembly.LoadFile(Path.Combine(AddInManager.AddInsDirectory, settings.AssemblyFile));
            if (ass == null)
                throw new InvalidAssemblyException(settings.AssemblyFile);

            Type[] types = ass.GetTypes();
            for (int i = 0; i < types.Length; i++)
            {
                Type t = types[i];
                // Abstract types are skipped because they cannot be instantiated, and IsSubclassOf
                // excludes CustomSynchronizer itself, so only concrete derived types are created.
                if (t.IsAbstract) continue;
                if (t.IsSubclassOf(typeof(AL.CustomSynchronizer)))
                    return Activator.CreateInstance(t) as AL.CustomSynchronizer;
            }
            return null;
        }
    }
}
