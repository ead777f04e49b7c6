/*
 * Finds one toolbar among the ArcGIS application's command bars by GUID and builds show, hide,
 * reset, add, insert, remove, clear and position operations on it. Each of these goes through the
 * parameterless GetSoldeVikToolbar, which logs any lookup exception and returns null instead.
 * Every caller checks for null and then does nothing, or returns an empty result. Commands are
 * named by their GUID in "B" format and located with Find before being added or deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;

using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;
using System.Drawing;

namespace SoldeVik.Utils
{
    /// <summary>
    /// A utility class for working with the SoldeVik Toolbar
    /// </summary>
    public static class SoldeVikToolBarManager
    {
        /// <summary>
        /// Gets the SoldeVik tool bar.
        /// </summary>
        public static ICommandBar GetSoldeVikToolbar()
        {
            try
            {
                IUID id = new UIDClass() { Value = "B543A477-E828-4f4b-9B25-4976F80ED344" };
                // Any exception from the application, document or Find is logged and turned into a
                // null result rather than rethrown.
                return (ICommandBar)ArcGisUtils.Application.Document.CommandBars.Find(id, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, "Error retrieving the SoldeVik toolbar");
                return null;
            }
        }

        public static ICommandBar GetSoldeVikToolbar(Guid toolBarGuid)
        {
            // An empty GUID returns null at once, without querying the command bars or logging
            // anything.
            if (toolBarGuid == Guid.Empty)
            {
                return null;
            }

            try
            {
                // The "B" format puts braces around the GUID, the same form every other method
                // here uses for UID values.
                IUID id = new UIDClass() { Value = toolBarGuid.ToString("B") };
                return (ICommandBar)ArcGisUtils.Application.Document.CommandBars.Find(id, false, false);
            }
            catch (Exception ex)
            {
                Logger.Error(ex, string.Format("Error retrieving a toolbar with GUID ({0})", toolBarGuid));
                return null;
            }
        }

        /// <summary>
        /// Resets the SoldeVik tool bar.
        /// </summary>
        public static void ResetToolBar()
        {
            // A missing toolbar, or one that is not an ICommandItem, gives null and the reset is
            // skipped.
            var toolbar = GetSoldeVikToolbar() as ICommandItem;
            if (toolbar == null)
                return;
            toolbar.Reset();
        }

        /// <summary>
        /// Gets the items in the SoldeVik tool bar.
        /// </summary>
        public static IEnumerable<ICommandItem> GetToolBarItems()
        {
            var toolbar = GetSoldeVikToolbar();
            if (toolbar != null)
            {
                // The items are copied into an array, so callers get a snapshot taken at call time
                // rather than a view of the live toolbar.
                return Enumerable.Range(0, toolbar.Count)
                                 .Select((i) => toolbar[i])
                                 .ToArray();
            }
            else
            {
                return Enumerable.Empty<ICommandItem>();
            }
        }

        public static void ShowToolbar()
        {
            var toolbar = GetSoldeVikToolbar();
            // Docking with esriDockShow happens only when the toolbar is currently hidden, so
            // calling this again does nothing.
            if (toolbar != null && !toolbar.IsVisible())
            {
                toolbar.Dock(esriDockFlags.esriDockShow, null);
            }
        }

        public static void HideToolbar()
        {
            var toolbar = GetSoldeVikToolbar();
            // Hiding deletes the toolbar as a command item instead of undocking it.
            if (toolbar != null && toolbar.IsVisible())
            {
                ((ICommandItem)(toolbar)).Delete();
            }
        }

        public static void Add(Guid cmdGuid)
        {
            var toolbar = GetSoldeVikToolbar();
            // The command is added only when Find returns null, so repeated calls with the same
            // GUID never add it twice.
            if (toolbar != null && toolbar.Find(new UIDClass { Value = cmdGuid.ToString("B") }, true) == null)
            {
                toolbar.Add(new UIDClass { Value = cmdGuid.ToString("B") }, Type.Missing);
            }
        }

        public static ICommandItem Insert(Guid cmdGuid)
        {
            ICommandItem cmd = null;
            var toolbar = GetSoldeVikToolbar();
            if (toolbar != null)
            {
                // Unlike Add, there is no existence check, so the same command can be inserted
                // more than once; the result is null when the toolbar is missing.
                cmd = toolbar.Add(new UIDClass { Value = cmdGuid.ToString("B") }, Type.Missing);
            }
            return cmd;
        }

        public static void Clear()
        {
            var toolbar = GetSoldeVikToolbar();
            if (toolbar == null)
                return;
            // Items are snapshotted before deleting because deleting while indexing up to
            // toolbar.Count would shift positions and skip items.
            var items = Enumerable.Range(0, toolbar.Count)
                                  .Select((i) => toolbar[i])
                                  .ToArray();
            for (int i = 0; i < items.Length; i++)
            {
                items[i].Delete();
            }
        }

        public static List<ICommandItem> AddRange(Guid[] guids)
        {
            var toolbar = GetSoldeVikToolbar();

            var items = new List<ICommandItem>();

            if (toolbar == null)
                return items;

            // The toolbar is emptied first, so the result follows the given GUIDs in order, and a
            // GUID repeated in the array is found by Find and reused rather than added twice.
            Clear();

            for (int i = 0; i < guids.Length; i++)
            {
                var guid = guids[i];
                // An exception for one GUID is swallowed, so that command is left out of the
                // returned list and the remaining GUIDs are still processed.
                try
                {
                    ICommandItem item = toolbar.Find(new UIDClass { Value = guid.ToString("B") }, true);
                    if (item == null)
                    {
                        item = toolbar.Add(new UIDClass { Value = guid.ToString("B") }, Type.Missing);
                    }
                    items.Add(item);
                }
                catch (Exception) { }
            }

            return items;
        }

        public static void Remove(Guid cmdGuid)
        {

            var toolbar = GetSoldeVikToolbar();

            if (toolbar != null)
            {
                ICommandItem item = toolbar.Find(new UIDClass { Value = cmdGuid.ToString("B") }, true);

                if (item != null)
                {
                    item.Delete();
                }
            }
        }

        public static Rectangle GetToolBarPosition()
        {
            // Rectangle.Empty is returned when the toolbar is missing or does not expose
            // IWindowPosition.
            var window = GetSoldeVikToolbar() as IWindowPosition;
            if (window != null)
                return new Rectangle(window.Left, window.Top, window.Width, window.Height);
            return Rectangle.Empty;
        }

        public static void Refresh(this ICommandBar toolbar, bool force)
        {
            try
            {
                // Forcing deletes the last item and appends its ID again; with 5 items, index 4 is
                // removed and re-added. Any exception is swallowed, which also skips the refresh.
                if (force)
                {
                    int i = toolbar.Count;
                    ICommandItem item = toolbar[i - 1];
                    item.Delete();
                    toolbar.Add(item.ID, Type.Missing);
                }
                ((ICommandItem)toolbar).Refresh();
            }
            catch (Exception)
            {
            }
        }
    }
}
