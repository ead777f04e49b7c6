/*
 * Passes a single line of text from one process to another through small files in a shared
 * directory. A writer creates a file whose name embeds its own process id. A reader takes the
 * first such file whose id belongs to a running process, reads one line from it and deletes it, so
 * each message is consumed once. Both sides act only when the current UI culture's two-letter
 * language matches a looked-up value. Writing is also skipped in a set of excluded processes. All
 * file errors are swallowed, so neither side throws to its caller.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using SoldeVik.Utils.AL;

namespace IxdaVan
{
    internal static class ToolMessageFiles
    {
        /// <summary>
        /// Compared case-insensitively against the current process name by IsNotExcludedProcess.
        /// </summary>
        private static readonly string[] ExcludedProcessNames = { StringLookup.Decrypt("", 62954), StringLookup.Decrypt("", 60193), StringLookup.Decrypt("", 58060), StringLookup.Decrypt("", 61320) };
        private static readonly string MessageFileNameFormat = StringLookup.Decrypt("", 60751);
        
        public static void WriteMessageFile(string message)
        {
            if (ToolMessageFiles.IsUiLanguageMatch() && IsNotExcludedProcess())
            {
                // Any failure while writing is ignored, so the message is simply lost rather than
                // raising an error in the caller.
                try
                {
                    string tempDirectory = GetMessageDirectory();
                    string fileName = MessageFileNameFormat;

                    int id = Process.GetCurrentProcess().Id;

                    // One file per process: the id is formatted with invariant digits into the
                    // looked-up name format.
                    string directoryName = Path.Combine(tempDirectory, string.Format(fileName, id.ToString(NumberFormatInfo.InvariantInfo)));

                    // FileMode.Create overwrites an earlier message from the same process.
                    // FileShare.ReadWrite lets a reader open the file at the same moment.
                    using (FileStream fileStream = new FileStream(directoryName, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                    {
                        using (StreamWriter streamWriter = new StreamWriter(fileStream))
                        {
                            streamWriter.WriteLine(message);
                        }
                    }
                }
                catch
                {
                }
            }
        }
        
        public static string ReadMessageFile()
        {
            string fileContent = string.Empty;

            if (ToolMessageFiles.IsUiLanguageMatch())
            {
                try
                {
                    // Returns an empty string when no message file is found or any step fails.
                    string fileName = FindMessageFile();
                
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        {
                            using (StreamReader streamReader = new StreamReader(fileStream, true))
                            {
                                // Only the first line is returned, so a message containing line
                                // breaks is cut at the first one.
                                fileContent = streamReader.ReadLine();
                            }
                        }

                        // The file is deleted after reading so the same message is not returned
                        // again.
                        File.Delete(fileName);
                    }
                }
                catch
                {
                }
            }
            
            return fileContent;
        }

        public static bool IsNotExcludedProcess()
        {
            return !ToolMessageFiles.ExcludedProcessNames.Contains<string>(Process.GetCurrentProcess().ProcessName, StringComparer.OrdinalIgnoreCase);
        }
        
        public static bool IsUiLanguageMatch()
        {
            return ConfigurationManager.CurrentUiCulture.TwoLetterISOLanguageName == StringLookup.Decrypt("", 62083);
        }
        
        private static string FindMessageFile()
        {
            string directory = GetMessageDirectory();
            int pid;

            // The same name format is filled with a looked-up argument to form the search pattern.
            foreach (string file in Directory.EnumerateFiles(directory, string.Format(ToolMessageFiles.MessageFileNameFormat, StringLookup.Decrypt("", 61698))))
            {
                string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(file);
                string baseName = fileNameWithoutExtension;
                // The name must have more than three characters, and the rest after the first
                // three must be plain digits (NumberStyles.None allows no sign or spaces); a
                // trailing "1234" gives pid 1234.
                if (!string.IsNullOrWhiteSpace(baseName) && baseName.Length > 3 && int.TryParse(baseName.Substring(3), NumberStyles.None, NumberFormatInfo.InvariantInfo, out pid))
                {
                    try
                    {
                        // GetProcessById throws ArgumentException when no process has that id, so
                        // files left by exited processes are skipped but not deleted.
                        using (Process processById = Process.GetProcessById(pid))
                        {
                            if (File.Exists(file))
                                return file;
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                    }
                }
            }
            return string.Empty;
        }
        
        private static string GetMessageDirectory()
        {
            string directory = null;

            try
            {
                // A user-level environment variable is tried first; if reading it is denied, the
                // value stays null.
                directory = Environment.GetEnvironmentVariable(StringLookup.Decrypt("", 59897), EnvironmentVariableTarget.User);
            }
            catch (SecurityException)
            {
            }

            // A null or missing directory falls back to the temp path's parent: "C:\a\b\Temp\"
            // gives "C:\a\b\Temp", then "C:\a\b".
            if (!Directory.Exists(directory))
            {
                directory = Path.GetDirectoryName(Path.GetDirectoryName(Path.GetTempPath()));
            }

            return directory;
        }
    }
}
