/*
 * Runs file and directory operations that first clear the read-only, hidden and archive flags, so
 * protected targets can still be replaced or removed. The move and copy helpers delete an existing
 * target through ForceDeleteFile before acting. All three file helpers return quietly when a path
 * is null or the source is absent. ForceDeleteDirectory walks the tree with an explicit stack and
 * gathers failures into one MultipleException, which it throws after the final delete.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CyraRex
{
    static class FileUtils
    {
        /// <summary>
        /// Mask that clears ReadOnly, Hidden and Archive when ANDed with the current attributes,
        /// and keeps every other flag.
        /// </summary>
        private const FileAttributes UNDO_READONLY_ATTRIBUTE = ~(FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.Archive);
        internal static void ForceMoveFile(string from, string to)
        {
            if (from == null || to == null || !File.Exists(from))
                return;
            // File.Move throws when the destination exists, so an existing target is removed
            // first.
            if (File.Exists(to))
                ForceDeleteFile(to);
            File.Move(from, to);
        }
        internal static void ForceCopyFile(string from, string to)
        {
            if (from == null || to == null || !File.Exists(from))
                return;
            // Removing the target first also clears its read-only flag, which an overwrite by
            // File.Copy alone would fail on.
            if (File.Exists(to))
                ForceDeleteFile(to);
            File.Copy(from, to, true);
        }
        internal static void ForceDeleteFile(string path)
        {
            if (path == null || !File.Exists(path))
                return;
            var fi = new FileInfo(path);
            // ReadOnly is cleared before Delete because deleting a read-only file throws.
            fi.Attributes = fi.Attributes & UNDO_READONLY_ATTRIBUTE;
            fi.Delete();
        }
        internal static void ForceDeleteDirectory(string path, bool recurcive)
        {
            if (path == null || !Directory.Exists(path))
                return;
            var baseDir = new DirectoryInfo(path);
            var dirs = new Stack<DirectoryInfo>();
            var multyException = new MultipleException();
            dirs.Push(baseDir);
            // Directories are visited parent first. Failures are collected rather than thrown, so
            // one locked file does not stop the rest of the walk. Errors from GetDirectories or
            // GetFiles are not caught here.
            while (dirs.Count > 0)
            {
                var dir = dirs.Pop();
                try
                {
                    dir.Attributes = dir.Attributes & UNDO_READONLY_ATTRIBUTE;
                }
                catch (Exception ex)
                {
                    multyException.Add(ex);
                }
                // Without recursion only the top directory's files are emptied. The final
                // Delete(false) then fails if subdirectories remain, and that failure ends up in
                // the thrown MultipleException.
                if (recurcive)
                    foreach (var sub in dir.GetDirectories())
                        dirs.Push(sub);
                foreach (var fi in dir.GetFiles())
                {
                    try
                    {
                        fi.Attributes = fi.Attributes & UNDO_READONLY_ATTRIBUTE;
                        fi.Delete();
                    }
                    catch (Exception ex)
                    {
                        multyException.Add(ex);
                    }
                }

            }
            try
            {
                // Runs after the files have been deleted, so mainly the emptied directory tree is
                // left to remove.
                baseDir.Delete(recurcive);
            }
            catch (Exception ex)
            {
                multyException.Add(ex);
            }
            if (multyException.ExceptionExists)
                throw multyException;
        }
        public static void CheckOutputDirectoryForExist(string path)
        {
            // Creates the parent directory of the given path, including any missing ancestors.
            string dir = Path.GetDirectoryName(path);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

    }
}
