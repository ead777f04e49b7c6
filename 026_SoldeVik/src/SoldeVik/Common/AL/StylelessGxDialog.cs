/*
 * Wraps an ArcGIS GxDialog catalog dialog. The inner dialog is created on first access, and
 * property reads and writes are passed straight to it. DoModalOpen and DoModalSave show the dialog
 * on the calling thread. When the static check finds ArcGIS major version 9 or lower on Windows
 * major version 5 or lower, they instead show it on a new STA thread and block until it returns.
 * Filter calls reach the inner dialog through a cast to IGxObjectFilterCollection.
 */
using System;
using System.Threading;

using ESRI.ArcGIS.Catalog;
using ESRI.ArcGIS.CatalogUI;

using SoldeVik.Utils.AL;

namespace SoldeVik.Common.AL
{
	/// <summary>Decorator for <see cref="IGxDialog"/> without the Styles and Layout page.</summary>
	public sealed class StylelessGxDialog : IGxObjectFilterCollection, IGxDialog
	{
		/// <summary>
		/// Evaluated once, when the type is initialized; for example, ArcGIS 9.3 on Windows 5.1
		/// gives true, while ArcGIS 10 gives false.
		/// </summary>
		private static readonly bool NeedOwnThread = ArcGisUtils.ArcGisVersion.Major <= 9 && Environment.OSVersion.Version.Major <= 5;

		private readonly object _sync = new object();
		private IGxDialog _innerDialog;
		public IGxDialog InnerDialog
		{
			get
			{
				if (_innerDialog == null)
				{
					lock (_sync)
					{
						// The check is repeated inside the lock because another thread may have
						// created the dialog while this one waited.
						if (_innerDialog == null)
							_innerDialog = new GxDialogClass();
					}
				}
				return _innerDialog;
			}
		}
		public bool DoModalOpen(int parentWindow, out IEnumGxObject selection)
		{
			bool result = false;
			if (!NeedOwnThread)
				result = InnerDialog.DoModalOpen(parentWindow, out selection);
			else
			{
				// An out parameter cannot be used inside an anonymous method, so the worker writes
				// to this local, which is copied to selection after Join.
				IEnumGxObject internalSelection = null;
				Thread t = new Thread(delegate()
					{
						// If InnerDialog has not been touched yet, the dialog is created here on
						// the worker thread.
						result = InnerDialog.DoModalOpen(parentWindow, out internalSelection);
					}) { Name = "OpenItemsDlg" };
				// The apartment state must be set before Start; the dialog then runs in a
				// single-threaded apartment.
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				// Join blocks the caller until the dialog closes, so result and internalSelection
				// are assigned before they are read.
				t.Join();
				selection = internalSelection;
			}
			return result;
		}
		public bool DoModalSave(int parentWindow)
		{
			bool result = false;
			if (!NeedOwnThread)
				result = InnerDialog.DoModalSave(parentWindow);
			else
			{
				// Same pattern as DoModalOpen: the captured result is written by the worker and
				// read after Join.
				Thread t = new Thread(delegate()
					{
						result = InnerDialog.DoModalSave(parentWindow);
					}) { Name = "SaveItemsDlg" };
				t.SetApartmentState(ApartmentState.STA);
				t.Start();
				t.Join();
			}
			return result;
		}

		/// <summary>Undocumented.</summary>
		/// <value><c>true</c> to allow multiselect; otherwise, <c>false</c>.</value>
		public bool AllowMultiSelect
		{
			// Like the other members below, this forwards to InnerDialog and so creates the inner
			// dialog on first use.
			set { InnerDialog.AllowMultiSelect = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The title.</value>
		public string Title
		{
			set { InnerDialog.Title = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The button caption.</value>
		public string ButtonCaption
		{
			set { InnerDialog.ButtonCaption = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The name.</value>
		public string Name
		{
			get { return InnerDialog.Name; }
			set { InnerDialog.Name = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>true if [replacing object]; otherwise, false.</value>
		public bool ReplacingObject
		{
			get { return InnerDialog.ReplacingObject; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The final location.</value>
		public IGxObject FinalLocation
		{
			get { return InnerDialog.FinalLocation; }
		}
		/// <summary>Undocumented.</summary>
		/// <value><c>true</c> to remember location; otherwise, <c>false</c>.</value>
		public bool RememberLocation
		{
			set { InnerDialog.RememberLocation = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The object filter.</value>
		public IGxObjectFilter ObjectFilter
		{
			get { return InnerDialog.ObjectFilter; }
			set { InnerDialog.ObjectFilter = value; }
		}
		/// <summary>Undocumented.</summary>
		/// <value>The internal catalog.</value>
		public IGxCatalog InternalCatalog
		{
			get { return InnerDialog.InternalCatalog; }
		}
		/// <summary>Undocumented.</summary>
		/// <param name="filter">The filter.</param>
		/// <param name="defaultFilter">if set to <c>true</c> [default filter].</param>
		public void AddFilter(IGxObjectFilter filter, bool defaultFilter)
		{
			((IGxObjectFilterCollection)InnerDialog).AddFilter(filter, defaultFilter);
		}
		/// <summary>Undocumented.</summary>
		public void RemoveAllFilters()
		{
			((IGxObjectFilterCollection)InnerDialog).RemoveAllFilters();
		}
	}
}
