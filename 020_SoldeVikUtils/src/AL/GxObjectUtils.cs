// Description: extension methods to ArcGIS Catalog interfaces
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using SoldeVik.IxdaVan;
using ESRI.ArcGIS.CatalogUI;
using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.esriSystem;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.Utils.AL
{
    public static class GxObjectUtils
    {
        private const StringComparison COMPARE = StringComparison.InvariantCultureIgnoreCase;
        /// <summary>
        /// Newline acts as the path separator: CreatePath joins names with it and the catalog
        /// FindChild overload splits on it, so their outputs and inputs match.
        /// </summary>
        private static readonly string SEP = Environment.NewLine;

        /// <summary>
        /// Returns 1 only when this call switched message display off, and 0 when the container is
        /// not a database, lacks the report interface, or already had messages off. Callers then
        /// re-enable only what they disabled.
        /// </summary>
        public static int DisableShowMessage(IGxObjectContainer gxObjectContainer)
        {
            var ws = gxObjectContainer as IGxDatabase;
            if (ws is IGxDatabase && ws is IGxErrorMessageReportImpl impl && impl.ShowMessage)
            {
                impl.ShowMessage = false;
                return 1;
            }
            return 0;
        }
        
        /// <summary>
        /// Turns message display on for any database container that has the report interface,
        /// whatever its earlier state.
        /// </summary>
        public static void EnableShowMessage(IGxObjectContainer gxObjectContainer)
        {
            var ws = gxObjectContainer as IGxDatabase;
            if (ws != null)
            {
                var impl = ws as IGxErrorMessageReportImpl;
                if (impl != null)
                    impl.ShowMessage = true;
            }
        }

        /// <summary>
        /// Returns selected items from the Catalog window, or the selected object
        /// when nothing is selected
        /// </summary>
        public static IEnumerable<IGxObject> GetSelection(this IGxApplication gxApplication)
        {
            // A null application or null selection yields nothing.
            var gxSelection = gxApplication?.Selection;
            if (gxSelection == null)
                yield break;

            // With an empty selection, the single SelectedObject is used, if there is one.
            if (gxSelection.Count == 0)
            {
                var selectedObject = gxApplication.SelectedObject;
                if (selectedObject == null)
                    yield break;
                else
                    yield return selectedObject;
            }
            else if (gxSelection.SelectedObjects is IEnumGxObject selectedObjects)
            {
                // Rewinds the COM enumerator so that items are yielded from the first one, even if
                // something already advanced it.
                selectedObjects.Reset();
                IGxObject gxObject;
                while ((gxObject = selectedObjects.Next()) != null)
                    yield return gxObject;
            }
        }

        /// <summary>
        /// Returns an empty sequence, never null, when the object is not a container, has no
        /// children, or its Children call fails in one of the tolerated ways.
        /// </summary>
        public static IEnumerable<IGxObject> GetChildren(this IGxObject root)
        {
            // Set by DisableShowMessage, so the finally block restores messages only when this
            // call turned them off.
            int disabled = 0;
            try
            {
                // enumerating features a connected to an SDE database results in
                // an error dialog when we endlessly enumerate, which happens when using
                // the general ArcGIS enumeration code. To avoid the error we enable and
                // disable errors when enumerating the objects

                if (root is IGxObjectContainer container && container is IGxDatabase)
                {
                    disabled = DisableShowMessage(container);
                }

                // This may connect a remote connection before asking whether it has children.
                if (root.UnsafeContainsChildren())
                {
                    var objects = TryEnumerateChildren(root as IGxObjectContainer);
                    if (objects != null)
                        return objects.AsEnumerable();
                }
                return Enumerable.Empty<IGxObject>();
            }
            finally
            {
                // Runs whether the method returns or throws, so message display is restored before
                // control leaves GetChildren.
                if (disabled != 0)
                    EnableShowMessage(root as IGxObjectContainer);
            }
        }

        /// <summary>
        /// Returns null when Children is not implemented or fails with the one COM error code
        /// below; any other COM error propagates.
        /// </summary>
        private static IEnumGxObject TryEnumerateChildren(IGxObjectContainer container)
        {
            try
            {
                return container.Children;
            }
            catch (System.NotImplementedException)
            {
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // unchecked is needed because the hexadecimal literal is larger than int.MaxValue.
                if (e.ErrorCode != unchecked ((int)0x80004005))
                    throw;
            }
            return null;
        }

        /// <summary>
        /// On .NET Framework this attribute lets the catch block below also receive corrupted-state
        /// exceptions such as access violations.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public static bool UnsafeContainsChildren(this IGxObject root)
        {
            if (!(root is IGxObjectContainer))
                return false;
            if (root is IGxRemoteConnection connection)
            {
                try
                {
                    // A failed connect is logged and ignored, and HasChildren is still queried
                    // afterwards.
                    connection.Connect();
                }
                catch (Exception unhandledException)
                {
                    Logger.Error(unhandledException);
                }

            }
            return ((IGxObjectContainer)root).HasChildren;
        }
        public static bool ContainsChild(this IGxObject root, string childName)
        {
            return root.FindChild(childName) != null;
        }
        /// <summary>
        /// Returns the first child whose Name matches case-insensitively. Children come from
        /// GetChildren, so its message suppression applies.
        /// </summary>
        public static IGxObject FindChild(this IGxObject root, string childName)
        {
            foreach (var child in root.GetChildren())
            {
                if (string.Equals(child.Name, childName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return child;
                }
            }
            return null;
        }
        /// <summary>
        /// For each child the Name is checked before the display name, so the first child that
        /// matches either one wins.
        /// </summary>
        public static IGxObject FindChild(this IGxObject root, string childName, bool useDisplayName)
        {
            foreach (var child in root.GetChildren())
            {
                if (string.Equals(child.Name, childName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return child;
                }
                if (useDisplayName)
                    if (child is IGxDisplayName gxDisplayName)
                        if(string.Equals(gxDisplayName.DisplayName, childName, StringComparison.InvariantCultureIgnoreCase))
                            return child;
            }
            return null;
        }
        /// <summary>
        /// The path is split on newlines, and its first element must match the catalog's own name.
        /// For "Catalog\nFolder\nFile" the catalog name is compared with "Catalog", then "Folder"
        /// and "File" are looked up in turn.
        /// </summary>
        public static IGxObject FindChild(this IGxCatalog catalog, string path)
        {
            // first node must be start of path
            if (catalog == null)
                throw new ArgumentNullException(nameof(catalog));
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            // RemoveEmptyEntries means that doubled or trailing separators are ignored, and an
            // empty path gives zero elements and a null result.
            string[] elements = path.Split(new string[] { SEP }, StringSplitOptions.RemoveEmptyEntries);
            if (elements.Length == 0)
                return null;
            IGxObject gxObj = (IGxObject)catalog;
            if (!string.Equals(gxObj.Name, elements[0], StringComparison.InvariantCultureIgnoreCase))
                return null;

            // rest of path built out of children

            int i = 1;
            while (true)
            {
                if (i >= elements.Length)
                    break;
                // Each step uses the name-only overload, so display names are never matched here.
                gxObj = FindChild(gxObj, elements[i]);
                if (gxObj == null)
                    return null;
                i++;
            }
            return gxObj;
        }

        // reconstruct a path
        public static string CreatePath(this IGxObject child)
        {
            // Uses the newline separator, so the result can be passed back to the catalog
            // FindChild overload.
            return CreatePath(child, SEP);
        }
        /// <summary>
        /// Walks up the Parent chain and prepends each name followed by the separator, then strips
        /// the trailing one. For File under Folder under Catalog with "/", the text builds to
        /// "Catalog/Folder/File/" and becomes "Catalog/Folder/File". A null child gives an empty
        /// string.
        /// </summary>
        public static string CreatePath(this IGxObject child, string separator)
        {
            string path = string.Empty;
            for (IGxObject g = child; g != null; g = g.Parent)
                path = g.Name + separator + path;

            // With a null separator the names are simply concatenated, and nothing is trimmed.
            if (separator != null)
                if (path.Length > separator.Length)
                    return path.Substring(0, path.Length - separator.Length);
                else
                    return path;
            else
                return path;
        }

        /// <summary>
        /// Because this is an iterator, the null checks run only when enumeration starts, not at
        /// the call.
        /// </summary>
        public static IEnumerable<IGxObject> GetDifference(
            IEnumGxObject oldData,
            IEnumGxObject newData,
            ObjectStatus status)
        {
            if(oldData == null) throw new ArgumentNullException(nameof(oldData));
            if (newData == null) throw new ArgumentNullException(nameof(newData));

            // The dictionaries use the default case-sensitive comparer, so two items whose names
            // match exactly make ToDictionary throw.
            var dictOldData = oldData.AsEnumerable().ToDictionary(x => x.Name, x => x);
            var dictNewData = newData.AsEnumerable().ToDictionary(x => x.Name, x => x);

            // Names are compared case-insensitively. Added returns new names absent from the old
            // data, and Deleted returns old names absent from the new data; any other value yields
            // nothing.
            IEnumerable<string> diffs = status == ObjectStatus.Added ? dictNewData.Keys.Except(dictOldData.Keys, StringComparer.OrdinalIgnoreCase) :
                status == ObjectStatus.Deleted ? dictOldData.Keys.Except(dictNewData.Keys, StringComparer.OrdinalIgnoreCase) :
                Enumerable.Empty<string>();

            foreach (var diff in diffs)
            {
                // Except returns keys taken from its first sequence, so the lookup uses the
                // dictionary those keys came from.
                yield return status == ObjectStatus.Deleted ? dictOldData[diff] : dictNewData[diff];
            }
        }
        [HandleProcessCorruptedStateExceptions]
        public static void RefreshStatusSafe(this IGxDiskConnection2 diskConnection2)
        {
            try
            {
                // Every exception is swallowed, including the corrupted-state ones the attribute
                // admits.
                diskConnection2.RefreshStatus();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false after an exception only when throwExceptions is false; otherwise the
        /// exception is rethrown.
        /// </summary>
        public static bool IsValid(IGxObject gxObject, bool throwExceptions = true)
        {
            try
            {
                return gxObject.IsValid;  // can also throw exceptions that prevent us form continuing working
            }
            catch (Exception)
            {
                if (throwExceptions)
                    throw;
            }
            return false;
        }
        /// <summary>
        /// Chooses which direction GetDifference compares the two sets.
        /// </summary>
        public enum ObjectStatus
        {
            Added, Deleted
        }
    }
}
