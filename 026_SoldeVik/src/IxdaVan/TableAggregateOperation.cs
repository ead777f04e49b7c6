/*
 * Aggregates rows read from an attribute table into an output table. Each row goes through a
 * pre-hook, the aggregator collection and a post-hook; when reading finishes, the aggregate values
 * are written as new rows through the cursor and row buffer, together with fixed values keyed by
 * input row index.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Common.Properties;

namespace IxdaVan
{
	internal abstract partial class TableAggregateOperation : CursorCreatorConverter<SortedCursorCreator2>
	{
		protected TableAggregateOperation( IAttributeTable attributeTable, bool useSelection, IQueryFilter filter, IFeatureClass outputClass )
			: this( attributeTable, useSelection, filter, outputClass as ITable )
		{
		}

		protected TableAggregateOperation( IAttributeTable attributeTable, bool useSelection, IQueryFilter filter, ITable outputTable )
			: base( attributeTable, false, filter )
		{
			Creator.UseSelection = useSelection;
			OutputTable = outputTable;
		}

		protected partial class AggregateRowOperation : AttributeTableOutput.RowWriter
		{
			private readonly TableAggregateOperation m_owner;
			private readonly AggregatorCollection m_aggregators;
			private readonly Dictionary<int, List<Tuple<int, object>>> m_fixedValues;

			public AggregateRowOperation( TableAggregateOperation owner, List<Aggregator> aggregators, Dictionary<int, List<Tuple<int, object>>> fixedValues )
				: base( owner )
			{
				m_owner = owner;
				m_aggregators = new AggregatorCollection( aggregators );
				m_fixedValues = fixedValues;
			}

			protected override void DoOperate( IRow row, TrackCancelHelper tracker )
			{
				PreprocessRow( row );
				m_aggregators.Add( row );
				PostprocessRow( row );
			}

			protected override string DoDescription( long count )
			{
				return string.Format( Resources.TextResource28, count );
			}

			protected virtual void PreprocessRow( IRow row )
			{
			}

			/// <summary>
			/// Groups aggregators that have an output field (index not -1) by InputRowIndex and
			/// inserts one row per group. E.g. aggregators (in 0, out 2), (in 0, out 3), (in 1, out
			/// 2) and one with out -1 give two rows. A group's fixed values are applied after its
			/// aggregates, so they win on a shared field; fixed keys without a group are skipped.
			/// </summary>
			protected virtual void FlushAggregates()
			{
				Dictionary<int, List<Aggregator>> byInputRow = new Dictionary<int, List<Aggregator>>();

				foreach ( Aggregator aggregator in m_aggregators.Aggregators )
				{
					if ( aggregator.OutputRowIndex == -1 )
						continue;

					List<Aggregator> list;
					if ( !byInputRow.TryGetValue( aggregator.InputRowIndex, out list ) )
						byInputRow[ aggregator.InputRowIndex ] = list = new List<Aggregator>();

					list.Add( aggregator );
				}

				if ( byInputRow.Count > 0 )
				{
					foreach ( KeyValuePair<int, List<Aggregator>> pair in byInputRow )
					{
						// The row buffer is reused for each insert, so the previous row's values
						// are cleared first.
						ClearRowValues();

						foreach ( Aggregator aggregator in pair.Value )
						{
							// Null aggregates become DBNull, and booleans become one of two
							// resource strings.
							object value = aggregator.Value ?? DBNull.Value;
							if ( value is bool )
								value = (bool)aggregator.Value ? Resources.TextResource37 : Resources.TextResource22;

							SetRowValue( aggregator.OutputRowIndex, value );
						}

						List<Tuple<int, object>> fixedValues;
						if ( m_fixedValues.TryGetValue( pair.Key, out fixedValues ) )
							ApplyRowValues( fixedValues );

						Cursor.InsertRow( RowBuffer );
					}
				}
				else
				{
					// With no aggregator to output, one row is inserted per fixed-value key.
					foreach ( int key in m_fixedValues.Keys )
					{
						ClearRowValues();
						ApplyRowValues( m_fixedValues[ key ] );
						Cursor.InsertRow( RowBuffer );
					}
				}
			}

			private void ClearRowValues()
			{
				IFields fields = m_owner.OutputTable.Fields;

				for ( int i = 0; i < fields.FieldCount; i++ )
				{
					// Object ID fields are skipped, since the table assigns them on insert.
					if ( fields.get_Field( i ).Type != esriFieldType.esriFieldTypeOID )
						base.SetRowValue( i, null );
				}
			}

			protected virtual void PostprocessRow( IRow row )
			{
			}

			protected override void DoFinish( TrackCancelHelper tracker )
			{
				FlushAggregates();
			}
		}
	}
}
