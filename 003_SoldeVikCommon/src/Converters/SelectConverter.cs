/*
 * Converts rows of an attribute table into an output table, reading them through a cursor creator
 * whose type is the generic argument. SelectConverter builds that creator, gives it the table and
 * filter, and returns its cursor whenever the base run asks for input. TableRestructer fixes the
 * creator to the selection-aware kind and adds a per-field mapping and an evaluation row.
 * OutputTable and FieldMapping must be set before the run, because preparation reads both.
 */
using System;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;

namespace SoldeVik.Common.Converters
{
    public class SelectConverter<TInputCursorCreator> : SelectConverterBase 
        where TInputCursorCreator : InputCursorCreator, new()
    {
        private TInputCursorCreator _inCursorCreator;

        public SelectConverter(IAttributeTable table, bool skipEmptyLayers, IQueryFilter filter)
            : base(table, skipEmptyLayers)
        {
            // The new() constraint lets the creator be built here. This converter keeps that one
            // instance and uses it for every cursor request.
            var cc = new TInputCursorCreator();
            cc.Table = table;
            cc.Filter = filter;

            this.InCursorCreator = cc;
        }

        public TInputCursorCreator InCursorCreator
        {
            get { return this._inCursorCreator; }
            private set { this._inCursorCreator = value; }
        }

        protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            TInputCursorCreator creator = this.InCursorCreator;
            // The creator also reports the row count through count. Execute uses that count for
            // progress and to skip empty layers.
            return creator.CreateCursor(tracker, out count);
        }
    }

    public class TableRestructer : SelectConverter<SelectionInputCursorCreator>
    {
        private ConversionInfo[] _fieldMapping;
        private IRow _evalContext;

        public TableRestructer(IAttributeTable attributeTable, bool skipEmptyLayers, bool useSelection, IQueryFilter filter)
            : base(attributeTable, skipEmptyLayers, filter)
        {
            // UseSelection is set after the base constructor has built the creator, so it is in
            // place before any cursor is made.
            this.InCursorCreator.UseSelection = useSelection;
        }

        public ConversionInfo[] FieldMapping
        {
            get { return this._fieldMapping; }
            set { this._fieldMapping = value; }
        }

        public IRow EvalContext
        {
            get { return this._evalContext; }
            set { this._evalContext = value; }
        }

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            // Before any row is read, entries whose output field cannot be edited are set to Index
            // -1.
            this.ResetNoneditableFields(this.FieldMapping);
        }

        protected override TableConverter.Operator MakeOperator(ICursor inputCursor)
        {
            // The operator receives the whole converter rather than the input cursor.
            return new ConverterOperator(this);
        }
    }

    public class ConversionInfo
    {
        private int _index;
        private object _defaultValue = DBNull.Value;
        private CapitalizationType _capitalization;
        private ITRExpression2 _expression;

        public ConversionInfo()
        {
            // Index -1 marks an entry with no input field, the same value that
            // ResetNoneditableFields writes.
            this.Index = -1;
        }

        public ConversionInfo(int index)
        {
            this.Index = index;
        }

        public int Index
        {
            get { return this._index; }
            set { this._index = value; }
        }

        public CapitalizationType Capitalization
        {
            get { return this._capitalization; }
            set { this._capitalization = value; }
        }

        public ITRExpression2 Expression
        {
            get { return this._expression; }
            set { this._expression = value; }
        }

        public object DefaultValue
        {
            get { return this._defaultValue; }
            set { this._defaultValue = value; }
        }
    }
}
