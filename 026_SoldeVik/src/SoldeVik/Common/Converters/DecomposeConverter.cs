/*
 * Base for decompose converters, holding the output feature class, an optional ID field name and a
 * field mapping. Its nested row writer runs a fixed sequence for each input row: PreprocessRow
 * once, ProcessRow repeatedly with one inserted output row for each true result, and
 * PostprocessRow once.
 */
using System.Collections;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using IxdaVan;

namespace SoldeVik.Common.Converters
{
	public abstract class DecomposeConverter : CursorCreatorConverter<SelectionInputCursorCreator>
	{
		private string idFieldName;
		private IList<int> fieldMapping;

		protected DecomposeConverter(IAttributeTable attribTable, bool useSelection, IQueryFilter filter)
			: base(attribTable, false, filter)
		{
			// The base receives false for selection, and the selection choice is set on the cursor
			// creator afterwards.
			this.Creator.UseSelection = useSelection;
		}

		public IFeatureClass OutputFeatureClass
		{
			get { return OutputTable as IFeatureClass; }
			set { OutputTable = value as ITable; }
		}

		public string IdFieldName
		{
			get { return this.idFieldName; }
			set { this.idFieldName = value; }
		}

		public IList<int> FieldMapping
		{
			get { return this.fieldMapping; }
			set { this.fieldMapping = value; }
		}

		protected override void PrepareExecution(TrackCancelHelper tracker)
		{
			// The field mapping is passed to ResetUneditableIndexes before any rows are processed.
			ResetUneditableIndexes(fieldMapping);
		}

		public class DecomposeConverterOper : AttributeTableOutput.RowWriter
		{
			/// <summary>
			/// Stays -1 when no ID field name is set, the field is not found, or it is not
			/// editable; in those cases no ID value is written.
			/// </summary>
			private readonly int mIdFieldIndex = -1;
			private readonly bool mOIDFixedOrder;
			private int lastId;

			protected DecomposeConverterOper(DecomposeConverter dc)
				: base(dc)
			{
				if (!string.IsNullOrEmpty(dc.IdFieldName))
				{
					mIdFieldIndex = dc.OutputTable.Fields.FindField(dc.IdFieldName);
					if (mIdFieldIndex >= 0)
					{
						bool idFieldIsEditable = this.RowBuffer.Fields.get_Field(mIdFieldIndex).Editable;
						if (!idFieldIsEditable)
							mIdFieldIndex = -1;
						else
							mOIDFixedOrder = dc.Table.HasOID;
					}
				}
			}

			protected override void DoOperate(IRow row, TrackCancelHelper tracker)
			{
				// The ID is computed once per input row, so every output row split from the same
				// input row gets the same value.
				IncrementID(row);
				PreprocessRow(row, tracker);
				while (ProcessRow(row, tracker))
				{
					AttributeTableProcessor.ThrowIfCancelled(tracker);
					if (mIdFieldIndex >= 0)
						RowBuffer.set_Value(mIdFieldIndex, lastId);
					// The same row buffer is inserted each time, carrying whatever ProcessRow last
					// wrote into it.
					Cursor.InsertRow(RowBuffer);
				}
				PostprocessRow(row, tracker);
			}

			protected override string DoDescription(long count)
			{
				return string.Format(SoldeVik.Common.Properties.Resources.TextResource28, count);
			}

			protected virtual void PreprocessRow(IRow row, TrackCancelHelper tracker) { }
			/// <summary>
			/// Operates on a row.
			/// </summary>
			/// <returns>true to repeat operation on the same row.</returns>
			protected virtual bool ProcessRow(IRow row, TrackCancelHelper tracker) { return false; }
			protected virtual void PostprocessRow(IRow row, TrackCancelHelper tracker) { }

			protected void FillAttributes(IList<int> fieldMapping, IRow row)
			{
				RowBufferExtensions.CopyFieldValues(RowBuffer, fieldMapping, row);
			}

			/// <summary>
			/// Without OIDs the counter starts at 1: the third input row's outputs all get 3.
			/// </summary>
			private void IncrementID(IRow row)
			{
				if (mOIDFixedOrder)
					lastId = row.OID;
				else
					++lastId;
			}
		}
	}
}
