/*
 * Creates an empty, uniquely named file in the temp folder and returns its full path.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Xml.Serialization;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class FileUtilities
    {
        public static string GetTempFileName(string extension = null)
        {
            // Normalizes the extension, e.g. "bmp" becomes ".bmp", and a blank one becomes ".tmp".
            if (string.IsNullOrWhiteSpace(extension)) extension = ".tmp";
            if (extension[0] != '.') extension = '.' + extension;

            var tempPath = Path.GetTempPath();
            string tempFileName;
            do
            {
                tempFileName = "xt_" + Guid.NewGuid().ToString("N") + extension;
            } while (File.Exists(Path.Combine(tempPath, tempFileName)));

            // Creating the file inside using closes the handle at once, reserving the name while
            // leaving the file free to open.
            using (File.Create(Path.Combine(tempPath, tempFileName)))
            {
            }

            return Path.Combine(tempPath, tempFileName);
        }

    }
}
