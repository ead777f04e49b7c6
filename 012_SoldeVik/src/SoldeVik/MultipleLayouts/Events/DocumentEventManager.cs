/*
 * Relays the host's document events to its own events of the same names, always passing the
 * current event source as the sender. A derived manager attaches its handlers to the source in
 * WireEvents and detaches them in UnwireEvents. Each relay reads the event field into a local
 * before calling it, so a subscriber removed at the same moment won't cause a null call.
 * Before-close is the only event whose subscribers are called one at a time, so that one can
 * cancel it.
 */
namespace SoldeVik.MultipleLayouts.Events
{
	using System;
	using ESRI.ArcGIS.ArcMapUI;
	using ESRI.ArcGIS.Framework;

	public sealed class DocumentEventManager : EventManager<IDocumentEvents_Event>
	{
		/// <summary>
		/// The attribute applies to each event's backing field, so subscribers are never serialized
		/// with the manager.
		/// </summary>
		[field: NonSerialized]
		public event ActiveViewChangedEventHandler ActiveViewChanged;

		[field: NonSerialized]
		public event BeforeCloseDocumentEventHandler BeforeCloseDocument;

		[field: NonSerialized]
		public event CloseDocumentEventHandler CloseDocument;

		[field: NonSerialized]
		public event MapsChangedEventHandler MapsChanged;

		[field: NonSerialized]
		public event NewDocumentEventHandler NewDocument;

		[field: NonSerialized]
		public event OnContextMenuEventHandler OnContextMenu;

		[field: NonSerialized]
		public event OpenDocumentEventHandler OpenDocument;

		/// <summary>
		/// No source is set here, so wiring does nothing until a source is supplied.
		/// </summary>
		public DocumentEventManager()
		{
		}

		public DocumentEventManager(IDocument document)
		{
			if (document == null)
			{
				throw new ArgumentNullException("document");
			}
			// A document that doesn't expose document events becomes a null source, which
			// WireEvents skips.
			ChangeEventSource(document as IDocumentEvents_Event);
		}

		protected override void WireEvents()
		{
			// Nothing is wired without a source; the host's document events reach the Handle methods below.
			IDocumentEvents_Event source = EventSource;
			if (source == null)
			{
				return;
			}
			source.ActiveViewChanged += HandleActiveViewChanged;
			source.BeforeCloseDocument += HandleBeforeCloseDocument;
			source.CloseDocument += HandleCloseDocument;
			source.MapsChanged += HandleMapsChanged;
			source.NewDocument += HandleNewDocument;
			source.OnContextMenu += HandleOnContextMenu;
			source.OpenDocument += HandleOpenDocument;
		}

		/// <summary>
		/// This must detach exactly the handlers WireEvents attached, from the same source.
		/// </summary>
		protected override void UnwireEvents()
		{
			IDocumentEvents_Event source = EventSource;
			if (source == null)
			{
				return;
			}
			source.ActiveViewChanged -= HandleActiveViewChanged;
			source.BeforeCloseDocument -= HandleBeforeCloseDocument;
			source.CloseDocument -= HandleCloseDocument;
			source.MapsChanged -= HandleMapsChanged;
			source.NewDocument -= HandleNewDocument;
			source.OnContextMenu -= HandleOnContextMenu;
			source.OpenDocument -= HandleOpenDocument;
		}

		/// <summary>
		/// Without subscribers the menu counts as unhandled; with several, the last one's out value
		/// wins.
		/// </summary>
		private void HandleOnContextMenu(int x, int y, out bool handled)
		{
			handled = false;
			OnContextMenuEventHandler handler = OnContextMenu;
			if (handler != null)
			{
				handler(EventSource, x, y, out handled);
			}
		}

		private void HandleMapsChanged()
		{
			MapsChangedEventHandler handler = MapsChanged;
			if (handler != null)
			{
				handler(EventSource);
			}
		}

		private void HandleOpenDocument()
		{
			OpenDocumentEventHandler handler = OpenDocument;
			if (handler != null)
			{
				handler(EventSource);
			}
		}

		private void HandleNewDocument()
		{
			NewDocumentEventHandler handler = NewDocument;
			if (handler != null)
			{
				handler(EventSource);
			}
		}

		private void HandleCloseDocument()
		{
			CloseDocumentEventHandler handler = CloseDocument;
			if (handler != null)
			{
				handler(EventSource);
			}
		}

		/// <summary>
		/// Subscribers run in order until one returns true; the rest are then skipped. For example,
		/// subscribers returning false and then true give true, and a third subscriber is never
		/// called.
		/// </summary>
		private bool HandleBeforeCloseDocument()
		{
			BeforeCloseDocumentEventHandler handler = BeforeCloseDocument;
			if (handler == null)
			{
				return false;
			}
			bool result;
			try
			{
				bool cancel = false;
				Delegate[] invocationList = handler.GetInvocationList();
				foreach (Delegate subscriber in invocationList)
				{
					try
					{
						if (!cancel)
						{
							cancel = (bool)subscriber.DynamicInvoke(new object[] { EventSource });
						}
					}
					catch
					{
					}
				}
				result = cancel;
			}
			catch
			{
				// If walking the list fails, the whole multicast is invoked at once and the last
				// subscriber's value is returned.
				result = handler(EventSource);
			}
			return result;
		}

		private void HandleActiveViewChanged()
		{
			ActiveViewChangedEventHandler handler = ActiveViewChanged;
			if (handler != null)
			{
				handler(EventSource);
			}
		}
	}
}
