/*
 * Holds a grid's per-column states and sort keys and moves them through an ArcGIS variant stream.
 * Save raises Changed, then writes a version marker, the column-state count and items, and the
 * sort-key count and items. Load reads that same sequence back, so the two must stay in step. Both
 * lists are created once in the constructor and refilled in place by Load.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SoldeVik;
using SoldeVik.AttributeInfo;

namespace IxdaVan
{
	class ColumnStateHolder
	{
		private EventHandler changed;

		private List<VariantState> columnStates;

		private List<SortOption> sortKeys;

		internal event EventHandler Changed
		{
			add
			{
				// The combined delegate is stored only if no other thread replaced the field since
				// it was read; otherwise the loop retries with the newer value.
				EventHandler obj = this.changed;
				EventHandler eventHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler = obj;
					eventHandler2 = (EventHandler)Delegate.Combine(eventHandler, value);
					obj = Interlocked.CompareExchange<EventHandler>(ref this.changed, eventHandler2, eventHandler);
				}
				while (obj != eventHandler);
			}
			remove
			{
				EventHandler obj = this.changed;
				EventHandler eventHandler;
				EventHandler eventHandler2;
				do
				{
					eventHandler = obj;
					eventHandler2 = (EventHandler)Delegate.Remove(eventHandler, value);
					obj = Interlocked.CompareExchange<EventHandler>(ref this.changed, eventHandler2, eventHandler);
				}
				while (obj != eventHandler);
			}
		}

		internal List<VariantState> ColumnStates
		{
			get
			{
				return this.columnStates;
			}
			private set
			{
				this.columnStates = value;
			}
		}

		internal List<SortOption> SortKeys
		{
			get
			{
				return this.sortKeys;
			}
			private set
			{
				this.sortKeys = value;
			}
		}

		internal ColumnStateHolder()
		{
			this.ColumnStates = new List<VariantState>();
			this.SortKeys = new List<SortOption>();
		}

		internal void Load(ESRI.ArcGIS.esriSystem.IVariantStream stream)
		{
			// A marker other than 1 ends loading with both lists untouched.
			if (Convert.ToInt32(stream.Read()) != 1)
			{
				return;
			}
			try
			{
				int num = Convert.ToInt32(stream.Read());
				// The lists are cleared only after the marker checks out. If a cast fails partway,
				// the error is shown and the lists keep only the items read before it.
				this.ColumnStates.Clear();
				for (int i = 0; i < num; i++)
				{
					this.ColumnStates.Add(VariantState.FromStream(stream));
				}
				this.SortKeys.Clear();
				int num2 = Convert.ToInt32(stream.Read()); int j = 0;
				while (j < num2)
				{
					this.SortKeys.Add(SortOption.Deserialize(stream));
					j++;
				}
			}
			catch (InvalidCastException ext)
			{
				MessageBoxHelper.Error(ext.ToString(), SoldeVik.AttributeInfo.Properties.Resources.PersistedInfo_Load_Error);
			}
		}

		internal void Save(ESRI.ArcGIS.esriSystem.IVariantStream stream)
		{
			// Handlers run before anything is written, so their edits to the lists reach the
			// stream. With two columns and one key, the stream holds 1, 2, two states, 1, one key.
			this.OnChanged(EventArgs.Empty);
			stream.Write(1);
			stream.Write(this.ColumnStates.Count);
			foreach (VariantState state in this.ColumnStates)
			{
				state.WriteTo(stream);
			}
			stream.Write(this.SortKeys.Count);
			foreach (SortOption option in this.SortKeys)
			{
				option.WriteTo(stream);
			}
		}

		protected virtual void OnChanged(EventArgs eventArgs)
		{
			// The local copy keeps a concurrent unsubscribe from nulling the field between the
			// check and the call.
			EventHandler eventHandler = this.changed;
			if (eventHandler != null)
			{
				eventHandler(this, eventArgs);
			}
		}
	}
}
