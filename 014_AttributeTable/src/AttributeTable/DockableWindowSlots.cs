/*
 * Hands out up to five dockable window slots. A shared static list records which slots are taken.
 * OpenWindow claims the lowest free slot and resolves the window type whose full name is the
 * DockableTabbedWindow full name followed by the slot number. ReleaseSlot frees a slot by reading
 * that number back from the last character of the window's type name.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Framework;
using SoldeVik.AttributeInfo.UI.DockableWindow;

namespace AttributeTable {
	internal static class DockableWindowSlots {
		private static readonly List<bool> returnValues;

		static DockableWindowSlots() {
			returnValues = new List<bool>(5);
			for (int i = 0; i < 5; i++) {
				returnValues.Add(false);
			}
		}

		internal static IDockableWindow OpenWindow(IApplication app) {
			if (!returnValues.Contains(false)) {
				return null;
			}

			int index = 0;
			// The Contains check above guarantees a free slot exists, so this scan stops within
			// the five entries.
			while (returnValues[index]) {
				index++;
			}
			returnValues[index] = true;

			Type type = Type.GetType(typeof (DockableTabbedWindow).FullName + index);
			if (type == null) {
				throw new ApplicationException(ResourceLoader.LookupString(12446));
			}
			return GeoExtensions.GetDockableWindow(app, type.GUID.ToString("B"));
		}

		internal static void ReleaseSlot(DockableTabbedWindow window) {
			string type = window.GetType().FullName;
			if (type != null) {
				// Only the final character is parsed, which works because slot numbers run from 0
				// to 4, each a single digit.
				returnValues[int.Parse(type.Substring(type.Length - 1))] = false;
			}
		}
	}
}
