namespace SoldeVik.MultipleLayouts.Utils
{
    using System.IO;

    /// <summary>
    /// File System Utils.
    /// </summary>
    public static class FileSystemUtils
    {
        /// <summary>
        /// Deletes the file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public static void DeleteFile(string fileName)
        {
            // Are we sure? It might already have been deleted!
            if (File.Exists(fileName))
            {
                // Any failure is swallowed, so a file that cannot be removed stays in place and
                // the caller is not told.
                try
                {
                    // Delete the file in any case
                    FileAttributes attributes = File.GetAttributes(fileName);

                    // Remove "read-only" attribute if it is set (e. g. for SVN files)
                    if ((attributes & FileAttributes.ReadOnly) != 0)
                    {
                        // File.Delete fails on a read-only file; XOR clears just that bit because
                        // the check above proved it set, and other attributes are kept.
                        File.SetAttributes(fileName, attributes ^ FileAttributes.ReadOnly);
                    }

                    File.Delete(fileName);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }
}
