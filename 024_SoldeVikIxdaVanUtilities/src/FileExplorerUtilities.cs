/*
 * Brings to the front a Windows Explorer window that has a given file or folder selected, and
 * opens one with that item selected if none exists. Show asks GetWindowHandle, which scans the
 * Shell.Application window list over COM, for a matching window. If it finds none, it starts
 * explorer.exe with /select and lets TryBringToFront repeat the same lookup on a background task.
 * Any failure during a lookup is swallowed and reported as handle 0.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace SoldeVik.IxdaVan.Utilities
{
    public static class FileExplorerUtilities
    {
        private const string ProcessName = "explorer.exe";

        [DllImport("User32.dll")]
        private static extern int SetForegroundWindow(int hWnd);

        public static void Show(string path)
        {
            // A null or empty path does nothing, so no bare Explorer window is opened.
            if (string.IsNullOrEmpty(path))
                return;

            var windowHandle = GetWindowHandle(path);

            if (windowHandle > 0)
            {
                SetForegroundWindow(windowHandle);
                return;
            }

            Process.Start(new ProcessStartInfo
            {
                FileName = ProcessName,
                Arguments = "/select, \"" + path + "\"",
                UseShellExecute = true
            });

            // bring to foreground
            TryBringToFront(path);
        }

        private static void TryBringToFront(string path)
        {
            // This runs fire-and-forget, so Show returns at once. The new window can take time to
            // appear, so the loop tries up to 10 lookups one second apart, about ten seconds in
            // all, and stops at the first match.
            Task.Run(() =>
            {
                try
                {
                    for (var i = 0; i < 10; i++)
                    {
                        var handle = GetWindowHandle(path);
                        if (handle > 0)
                        {
                            SetForegroundWindow(handle);
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                }
                catch
                {
                    // ignore
                }
            });
        }

        private static int GetWindowHandle(string path)
        {
            dynamic shellApplication = null;

            try
            {
                shellApplication = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                var shellWindows = shellApplication.Windows();

                // find the explorer window whose focused item is the path
                for (var i = 0; i < shellWindows.Count; i++)
                {
                    var item = shellWindows.Item[i];

                    // Only entries whose host executable name, lowercased, is explorer.exe are
                    // checked; other hosts in the shell window list are skipped.
                    if (item != null && Path.GetFileName((string)item.FullName)?.ToLower() == ProcessName)
                    {
                        string focusedPath = item?.document?.focuseditem?.path;

                        // The comparison is exact and case-sensitive against the path as passed,
                        // so a path that differs from Explorer's focused item in case or form is
                        // not matched and Show opens another window.
                        if (focusedPath != null && focusedPath.Equals(path, StringComparison.InvariantCulture))
                        {
                            return (int)item.HWND;
                        }
                    }
                }
            }
            catch
            {
                // ignore
            }
            finally
            {
                if (shellApplication != null)
                {
                    // The COM object is released even when the scan throws or returns early.
                    Marshal.FinalReleaseComObject(shellApplication);
                }
            }

            return 0;
        }
    }
}
