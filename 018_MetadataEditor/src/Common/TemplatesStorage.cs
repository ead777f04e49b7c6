/*
 * Stores settings templates as .mexml files in a per-standard folder under the user's Templates
 * special folder, and lists, loads, saves, deletes and renames them by name. A template's name is
 * its file name without the extension. The folder is created on construction and again before
 * listing. Serialization is delegated to MetadataEditorCreator. Save and delete raise
 * ReadOnlyException on a read-only file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;

namespace MetadataEditor.Common
{
    public class TemplatesStorage
    {
        private const string ExtensionWithDot = 
        #region
 ".mexml";
        #endregion

        /// <summary>
        /// Used as the search pattern passed to Directory.GetFiles when listing templates.
        /// </summary>
        private static readonly string Filter = 
        #region
 Methods.PraefixAsterisk(ExtensionWithDot);
        #endregion
        
        private readonly string _path;

        /// <summary>
        /// Without a standard name, templates go to the folder for the standard named "Default".
        /// </summary>
        public TemplatesStorage()
            : this(
                #region
 "Default"
                #endregion
            )
        {
        }

        public TemplatesStorage(string standardName)
        {
            _path = GenerateTemplateStoragePath(standardName);
            CheckAndCreateDirectory(_path);
        }

        public List<string> GetTemplatesNames()
        {
            // The folder is checked again because it may have been removed since construction;
            // only files directly in it are listed.
            CheckAndCreateDirectory(_path);
            string[] arr = Directory.GetFiles(_path, Filter);
            List<string> ret = new List<string>();
            for (int i = 0; i < arr.Length; i++)
            {
                string s = arr[i];
                ret.Add(Path.GetFileNameWithoutExtension(s));
            }
            return ret;
        }

        public MetadataEditorInitSettings LoadTemplate(string name)
        {
            // FileMode.Open throws when the named template does not exist, and the stream is
            // disposed once LoadSettings returns.
            using (Stream fs = File.Open(GetSettingsFileFromName(name), FileMode.Open, FileAccess.Read))
            {
                return MetadataEditorCreator.LoadSettings(fs);
            }
        }

        public void SaveTemplate(string name, MetadataEditorInitSettings settings)
        {
            string path = GetSettingsFileFromName(name);
            if (File.Exists(path))
            {
                // The read-only check must come before FileMode.Create, which truncates an
                // existing file.
                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new ReadOnlyException(name);
            }
            using (Stream fs = File.Open(path, FileMode.Create))
            {
                MetadataEditorCreator.SaveSettings(fs, settings);
            }
        }

        public void DeleteTemplate(string name)
        {
            // Deleting a name with no file does nothing.
            string path = GetSettingsFileFromName(name);
            if (File.Exists(path))
            {
                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    throw new ReadOnlyException(name);
                File.Delete(path);
            }
        }

        public void RenameTemplate(string oldName, string newName)
        {
            // string.Equals is ordinal and case-sensitive, so a rename that differs only in case
            // still goes on to the existence check.
            if (string.Equals(oldName, newName))
                return;

            string src = GetSettingsFileFromName(oldName);
            string trg = GetSettingsFileFromName(newName);
            if (File.Exists(trg))
                throw new DuplicateNameException(
                    string.Format(CultureInfo.InvariantCulture,
                        #region
 "Already exists: {0}"
                        #endregion
                        , trg));
            // File.Move throws if the source template is missing; read-only status is not checked
            // here.
            File.Move(src, trg);
        }

        public static string GenerateTemplateStoragePath(string standardName)
        {
            // The standard name is appended after a fixed subfolder path under the Templates
            // folder; this path uses literal backslashes, while the file paths use
            // Path.DirectorySeparatorChar.
            return
                string.Format(
                    #region
 "{0}\\SoldeVik Pro\\Metadata Editor\\Pro\\{1}"
                    #endregion
                    , Environment.GetFolderPath(Environment.SpecialFolder.Templates), standardName);
        }

        public static string CreateTemplatePath(string standardName, string templateName)
        {
            // Arguments fill in as folder {0}, separator {3}, name {1} and extension {2}, so for
            // template "Report" the result is "<folder>\Report.mexml". This is the same path
            // GetSettingsFileFromName builds, but it needs no instance and creates no folder.
            return string.Format(
                #region
 "{0}{3}{1}{2}"
                #endregion
                , GenerateTemplateStoragePath(standardName), templateName, ExtensionWithDot, Path.DirectorySeparatorChar);
        }

        private string GetSettingsFileFromName(string name)
        {
            return _path + Path.DirectorySeparatorChar + name + ExtensionWithDot;
        }

        private static void CheckAndCreateDirectory(string dirPath)
        {
            // Directory.CreateDirectory also creates any missing parent folders along the path.
            if (!Directory.Exists(dirPath))
                Directory.CreateDirectory(dirPath);
        }
    }
}
