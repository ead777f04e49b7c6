using System.IO;
using System.Linq;

namespace SoldeVik.Utils.AL
{
    /// <summary>
    /// Checks names of files that datasets are stored in (shapefiles, rasters, tables of a folder).
    /// </summary>
    public static class FileSystemNameChecker
    {
        /// <summary>
        /// Tells whether <paramref name="fileName"/> can name a file in <paramref name="directory"/>;
        /// <paramref name="fixedName"/> gets the name with each character that a file name cannot hold replaced by '_'.
        /// </summary>
        public static bool ValidateFileName(string directory, string fileName, out string fixedName)
        {
            var invalid = Path.GetInvalidFileNameChars();
            fixedName = new string((fileName ?? string.Empty).Select(c => invalid.Contains(c) ? '_' : c).ToArray());
            return fixedName.Length > 0 && fixedName == fileName;
        }
    }
}
