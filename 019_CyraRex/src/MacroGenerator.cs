/*
 * Builds a table that maps brace-wrapped, uppercase placeholder names to real paths, then rewrites
 * the path fields of each loaded action with it. Entries come from every Environment.SpecialFolder
 * name. Install directories read through RegistryUtils add more entries, along with VirtualStore
 * and folder-name variants derived from them. UpdateSettings dispatches on each action's runtime
 * type. Each updater uppercases the whole path before replacing, so placeholder matching ignores
 * case, and the parts of the path outside placeholders stay uppercase. ToString lists the table
 * for the usage screen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CyraRex.Settings;

namespace CyraRex
{
    class MacroGenerator
    {
        /// <summary>
        /// Keys are stored in uppercase, e.g. "{DESKTOP}", because paths are uppercased before
        /// replacement.
        /// </summary>
        private readonly Dictionary<string, string> _macros = new Dictionary<string, string>();

        private const string ArcGISRootDir = "{ArcGISRootDir}";
        private const string ArcGISVirtualStorageDir = "{ArcGISVirtualStorageDir}";
        private const string SoldeVikRootDir = "{SoldeVikRootDir}";
        private const string SoldeVikVirtualStorageDir = "{SoldeVikVirtualStorageDir}";
        private const string SoldeVikInstallDirName = "{SoldeVikInstallDirName}";

        public MacroGenerator()
        {
            // Each enum name becomes its own key even where two names share a value, so both
            // spellings resolve to the same folder. A folder with no path maps to an empty string.
            foreach (string name in Enum.GetNames(typeof(System.Environment.SpecialFolder)))
            {
                Environment.SpecialFolder e = (Environment.SpecialFolder)Enum.Parse(typeof(System.Environment.SpecialFolder), name);
                _macros.Add(string.Format("{{{0}}}", name).ToUpper(), Environment.GetFolderPath(e));
            }

            string arcgisInstallDir = RegistryUtils.GetArcGISInstallDir();
            if (!string.IsNullOrEmpty(arcgisInstallDir))
            {
                _macros.Add(MacroGenerator.ArcGISRootDir.ToUpper(), arcgisInstallDir);
                // The length check keeps Substring(2) in range. Substring(2) drops the drive
                // letter and colon, so "C:\Program Files\X" gives LocalApplicationData +
                // "\VirtualStore\Program Files\X".
                if (arcgisInstallDir.Length > 1)
                {
                    string arcgisVirtualStoreDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + @"\VirtualStore" + arcgisInstallDir.Substring(2);
                    _macros.Add(MacroGenerator.ArcGISVirtualStorageDir.ToUpper(), arcgisVirtualStoreDir);
                }
            }
            string soldevikInstallDir = RegistryUtils.GetIxdaVanInstallDir();
            if (!string.IsNullOrEmpty(soldevikInstallDir))
            {
                _macros.Add(MacroGenerator.SoldeVikRootDir.ToUpper(), soldevikInstallDir);
                if (soldevikInstallDir.Length > 1)
                {
                    string soldevikVirtualStoreDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                        + @"\VirtualStore" + soldevikInstallDir.Substring(2);
                    _macros.Add(MacroGenerator.SoldeVikVirtualStorageDir.ToUpper(), soldevikVirtualStoreDir);
                }
                // The text after the last backslash is the install folder's own name, e.g. "X" for
                // "C:\Program Files\X".
                int index = soldevikInstallDir.LastIndexOf('\\');
                if (index >= 0)
                {
                    _macros.Add(MacroGenerator.SoldeVikInstallDirName.ToUpper(), soldevikInstallDir.Substring(index + 1));
                }
            }

        }
        /// <summary>
        /// Actions are matched by type and edited in place; other SimpleSetting types pass through
        /// untouched.
        /// </summary>
        public void UpdateSettings(CyraRexSettings settings)
        {
            if (_macros.Count <= 0)
                return;
            foreach (SimpleSetting simpleSetting in settings)
            {
                if (simpleSetting is Copy)
                    UpdateCopySettings((Copy)simpleSetting);
                else if (simpleSetting is Move)
                    UpdateMoveSettings((Move)simpleSetting);
                else if (simpleSetting is Delete)
                    UpdateDeleteSettings((Delete)simpleSetting);
                else if (simpleSetting is Rename)
                    UpdateRenameSettings((Rename)simpleSetting);
            }
        }

        /// <summary>
        /// Only Path is rewritten. NewName keeps its original case, and any braces in it stay
        /// literal.
        /// </summary>
        private void UpdateRenameSettings(Rename renameSetting)
        {
            // Uppercasing first lets "{desktop}" or "{Desktop}" in the config match the uppercase
            // keys.
            renameSetting.Path = renameSetting.Path.ToUpper();
            foreach (var m in _macros)
                renameSetting.Path = renameSetting.Path.Replace(m.Key, m.Value);
        }

        private void UpdateDeleteSettings(Delete deleteSetting)
        {
            deleteSetting.Path = deleteSetting.Path.ToUpper();
            foreach (var m in _macros)
                deleteSetting.Path = deleteSetting.Path.Replace(m.Key, m.Value);
        }

        private void UpdateMoveSettings(Move moveSetting)
        {
            // Both ends get the same substitution, so a source and a target inside the same macro
            // folder resolve consistently.
            moveSetting.From = moveSetting.From.ToUpper();
            moveSetting.To = moveSetting.To.ToUpper();
            foreach (var m in _macros)
            {
                moveSetting.From = moveSetting.From.Replace(m.Key, m.Value);
                moveSetting.To = moveSetting.To.Replace(m.Key, m.Value);
            }
        }

        private void UpdateCopySettings(Copy copySetting)
        {
            copySetting.From = copySetting.From.ToUpper();
            copySetting.To = copySetting.To.ToUpper();
            foreach (var m in _macros)
            {
                copySetting.From = copySetting.From.Replace(m.Key, m.Value);
                copySetting.To = copySetting.To.Replace(m.Key, m.Value);
            }
        }

        /// <summary>
        /// Produces one "KEY - value" line per entry, in dictionary enumeration order.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var m in _macros)
            {
                sb.AppendLine(m.Key + " - " + m.Value);
            }
            return sb.ToString();
        }
    }
}
