namespace BriteTra.UI.Controls
{
	using System.Collections.Generic;
	using System.Drawing;

	using ESRI.ArcGIS.Carto;

	using SoldeVik.Utils.AL;

	/// <summary>
	/// Selector of the valid standalone tables of the map.
	/// </summary>
	public sealed class StandaloneTableSelector : ObjectSelector<IStandaloneTable>
	{
		sealed class TableItem:ObjectItem
		{
			TableItem(){}

			internal TableItem(IStandaloneTable table):base(table){}

			protected override Image GetImage()
			{
				if(this==Empty)return null;
				// Every table gets the same embedded icon rather than one derived from the table.
				return BriteTra.Properties.Resources.ddf;
			}

			public override string ToString()
			{
				if(this==Empty)return string.Empty;
				return ActualObject.Name;
			}

			/// <summary>
			/// A single shared sentinel, identified by reference, that holds no table.
			/// </summary>
			internal static readonly TableItem Empty=new TableItem();
		}

		/// <summary>
		/// Create instance.
		/// </summary>
		public StandaloneTableSelector(){}

		/// <summary>
		/// Get empty item for <see cref="P:BriteTra.UI.Controls.StandaloneTableSelector.Items" />.
		/// </summary>
		protected override ObjectItem EmptyObjectItem{get{return TableItem.Empty;}}

		/// <summary>
		/// Get objects to show in <see cref="P:BriteTra.UI.Controls.StandaloneTableSelector.Items" />.
		/// </summary>
		protected override IEnumerable<IStandaloneTable> Objects
		{
			get
			{
				// The iterator is lazy, so the map is read only when the sequence is enumerated. A
				// map without a table collection yields nothing.
				var tables=Map as IStandaloneTableCollection;
				if(tables==null)yield break;
				// StandaloneTableCount is re-read on every pass of the loop.
				for(int i=0;i<tables.StandaloneTableCount;i++)
				{
					var table=tables.get_StandaloneTable(i);
					// Tables rejected by TableChecker are skipped silently.
					if(TableChecker.IsValidTable(table))yield return table;
				}
			}
		}

		/// <summary>
		/// Create <see cref="P:BriteTra.UI.Controls.StandaloneTableSelector.Items" />'s item.
		/// </summary>
		protected override ObjectItem CreateItemWrapperInstance(IStandaloneTable obj){return new TableItem(obj);}
	}
}
