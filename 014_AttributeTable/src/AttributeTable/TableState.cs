/*
 * Holds the grid's saved column states and sort keys and writes them to and reads them from an
 * IVariantStream under version 1. The layout is a count followed by each column, then a count
 * followed by each SortSpec. WriteState raises Changed before writing, so any change handlers make
 * to the lists is included in what is written.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using Resources = SoldeVik.AttributeInfo.Properties.Resources;

namespace AttributeTable
{
	internal class TableState
	{
		internal event EventHandler Changed;

		private List<FieldState> _columns;
		private List<SortSpec> _sortSpecs;

		internal TableState()
		{
			Columns = new List<FieldState>();
			SortSpecs = new List<SortSpec>();
		}

		internal List<FieldState> Columns
		{
			get => _columns;
			private set => _columns = value;
		}

		internal List<SortSpec> SortSpecs
		{
			get => _sortSpecs;
			private set => _sortSpecs = value;
		}

		internal void ReadState(IVariantStream stream)
		{
			int version = Convert.ToInt32(stream.Read());
			// Any other version is ignored, and the current lists stay untouched.
			if (version != 1)
				return;

			try
			{
				var columnCount = Convert.ToInt32(stream.Read());

				Columns.Clear();
				for (var i = 0; i < columnCount; i++)
				{
					Columns.Add(FieldState.Load(stream));
				}

				var sortCount = Convert.ToInt32(stream.Read());
				SortSpecs.Clear();
				for (var i = 0; i < sortCount; i++)
				{
					SortSpecs.Add(SortSpec.Read(stream));
				}
			}
			catch (InvalidCastException ex)
			{
				MessageBoxes.ShowError(ex.ToString(), Resources.StringResource151);
			}
		}

		internal void WriteState(IVariantStream stream)
		{
			OnChanged(EventArgs.Empty);
			stream.Write(1);

			stream.Write(Columns.Count);
			foreach (var column in Columns)
			{
				column.WriteState(stream);
			}

			stream.Write(SortSpecs.Count);
			foreach (var spec in SortSpecs)
			{
				spec.WriteTo(stream);
			}
		}

		protected virtual void OnChanged(EventArgs e)
		{
			var handler = Changed;
			if (handler != null)
				handler(this, e);
		}
	}
}
