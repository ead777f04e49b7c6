/*
 * Rewrites the features of a layer's own table in place, either all of them or only the selected
 * ones. PrepareExecution gets the subclass's FeatureCalculator from CreateCalculator.
 * CreateInputCursor opens an update cursor and counts its rows, and MakeOperator pairs the two so
 * that each row is processed and then written back through UpdateRow. Each feature's shape is
 * copied, projected when a target spatial reference is set, simplified and passed to the
 * subclass's StoreGeometry. GetFieldIndex finds or creates the attribute field a subclass writes
 * to, using the workspace's field validation to choose its name.
 */
using System;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Core;
using IxdaVan;
using BriteTra.Resources;

namespace SoldeVik.IxdaVan.Tools
{
    public abstract class InplaceCalculator : AttributeTableProcessor
    {
        // ------------------------------------------------------------------------------------------
        //  operator
        // ------------------------------------------------------------------------------------------
        internal class CalculatorOperator : RowOperator
        {
            #region fields: ICursor

            private readonly FeatureCalculator _recipe;
            private ICursor _cursor;

            #endregion fields

            #region constructors

            /// <summary>
            /// The cursor given here must be the update cursor that supplied the rows, because
            /// DoOperate writes each row back through it.
            /// </summary>
            public CalculatorOperator(FeatureCalculator recipe, ICursor cursor)
            {
                _recipe = recipe;
                inputCursor = cursor;
            }

            #endregion constructors

            #region methods: protected

            /// <summary>
            /// The cast to IFeature means the source table must be a feature class. StoreGeometry
            /// changes the row in memory, and UpdateRow then saves it.
            /// </summary>
            protected override void DoOperate(IRow row, TrackCancelHelper tracker)
            {
                _recipe.ProcessFeature((IFeature) row);
                inputCursor.UpdateRow(row);
            }

            protected override string DoDescription(long count)
            {
                return _recipe.GetDescription(count);
            }

            #endregion methods

            #region properties

            private ICursor inputCursor
            {
                get { return _cursor; }
                set { _cursor = value; }
            }

            #endregion properties
        }

        // ------------------------------------------------------------------------------------------
        //  recipe
        // ------------------------------------------------------------------------------------------
        internal abstract class FeatureCalculator
        {
            /// <summary>
            /// Read once in the constructor, so SpatialReference on the processor must be set
            /// before CreateCalculator runs, and later changes are not seen. It is null when no
            /// processor is passed.
            /// </summary>
            protected readonly ISpatialReference TargetSpatialReference;

            /// <summary>
            /// Gets the projected and simplified copy of the feature's shape along with its OID.
            /// ProcessFeature ignores the return value.
            /// </summary>
            public abstract bool StoreGeometry(IFeature feature, int oid, IGeometry shape);


            protected FeatureCalculator(InplaceCalculator converter)
            {
                TargetSpatialReference = converter == null ? null : converter.SpatialReference;
            }

            /// <summary>
            /// A null copy from CopyShape skips the feature, so StoreGeometry is not called and the
            /// operator still saves the row unchanged.
            /// </summary>
            public void ProcessFeature(IFeature row)
            {
                IGeometry shape = CopyShape(row);

                if (shape == null) return;

                if (TargetSpatialReference != null)
                    shape.Project(TargetSpatialReference);

                // Geometries that are not topological operators reach this helper as null after
                // the as cast.
                AttributeTableProcessor.SimplifyGeometry(shape as ITopologicalOperator, true);

                StoreGeometry(row, row.OID, shape);
            }

            public string GetDescription(long count)
            {
                return BuildDescription(count);
            }

            #region methods: overridable

            protected virtual string BuildDescription(long count)
            {
                return string.Format(Resource.AttributeCalculator_Description_CalculatingAttributes, count);
            }

            /// <summary>
            /// ShapeCopy gives a separate geometry, so projecting and simplifying it do not touch
            /// the stored shape before StoreGeometry decides what to write.
            /// </summary>
            protected virtual IGeometry CopyShape(IFeature row)
            {
                return row.ShapeCopy;
            }

            #endregion //methods
        }

        #region fields

        /// <summary>
        /// Created fresh in PrepareExecution from the caller's TrackCancel, so it is null before
        /// execution starts.
        /// </summary>
        protected TrackCancelHelper _cancelTracker;
        private ISpatialReference _spatialReference;
        /// <summary>
        /// Set by PrepareExecution and read by MakeOperator, so the calculator exists only after
        /// preparation.
        /// </summary>
        internal FeatureCalculator Calculator;

        private bool _useSelected;

        #endregion

        #region constructors

        protected InplaceCalculator(IAttributeTable table, bool useSelected)
            : base(table, false)
        {
            UseSelectedItems = useSelected;
        }

        #endregion constructors

        #region properties

        /// <summary>
        /// Null when the source table is not a feature class.
        /// </summary>
        public IFeatureClass FeatureClass
        {
            get { return SourceTable.AttributeTable as IFeatureClass; }
        }

        public ISpatialReference SpatialReference
        {
            get { return _spatialReference; }
            set { _spatialReference = value; }
        }

        public bool UseSelectedItems
        {
            get { return _useSelected; }
            private set { _useSelected = value; }
        }

        #endregion properties

        #region methods: public

        /// <summary>
        /// Returns -1 for a null or empty name. Otherwise it returns the index of a usable existing
        /// field or adds a new one and returns its index. The field may end up under a different
        /// name than the one requested when validation changes it.
        /// </summary>
        public int GetFieldIndex(string name, esriFieldType type = esriFieldType.esriFieldTypeDouble, int length = 0)
        {
            // Required non-empty parameters are not provided
            if (string.IsNullOrEmpty(name))
                return -1;

            var table = SourceTable.AttributeTable;

            // Prepare the new/existing field

            IFieldEdit edit = new FieldClass();
            edit.Editable = true;
            edit.Name = name;
            edit.Type = type;
            edit.Length = length;

            XtFieldValidationResult validationResult;
            {
                // The new field is added to a cloned copy of the current field list, so the
                // table's own fields are not changed during validation.
                var originalFields = XtAoFactory.Instance.ConstructXtFields(table.Fields).Clone();

                int originalFieldsLength = originalFields.Count;
                IXtField extraField = XtAoFactory.Instance.ConstructXtField((IField) edit);
                originalFields.Add(extraField);

                var validationFields = originalFields;
                var validationTargetWorkspace = XtAoFactory.Instance.ConstructXtWorkspace(((IDataset) table).Workspace);
                // Checks the whole list against the target workspace's naming rules, starting from
                // the added field at position originalFieldsLength.
                var validationResults = validationFields.Validate(validationTargetWorkspace, null, originalFieldsLength, null, null);

                // Skip leaves only the result for the appended field. Example: with 7 existing
                // fields it skips 7 and takes the eighth result.
                validationResult = validationResults.Skip(originalFieldsLength).FirstOrDefault();
            }

            // Existing fields

            if (!validationResult.IsFieldNew && validationResult.IsExistingFieldTypeCompatible && validationResult.ExistingField.Editable)
            {
                // it's the same field after all

                return table.FindField(name);
            }

            // When the field is new, or the existing one has an incompatible type or is not
            // editable, the validated name is used. The same name is used for AddField and
            // FindField, so the lookup finds the field just added.
            edit.Name = name = validationResult.ValidField.Name;

            // Add a new field

            TableUtils.AddField(table, (IField) edit);

            return table.FindField(name);
        }

        #endregion methods

        // base overrides /////////////////////////////////////////////////////////////////////////////////

        #region methods: protected

        protected override void PrepareExecution(TrackCancelHelper tracker)
        {
            // A new helper wraps the caller's TrackCancel, or null when there is no tracker, so
            // progress and cancellation go through the same source.
            _cancelTracker = new TrackCancelHelper(tracker == null ? null : tracker.TrackCancel);

            Calculator = CreateCalculator();
        }

        internal abstract FeatureCalculator CreateCalculator();

        /// <summary>
        /// The output is the source table itself, since results are written back into the rows
        /// being read.
        /// </summary>
        protected override IDataset GetOutputDataset()
        {
            return (IDataset) SourceTable.AttributeTable;
        }

        /// <summary>
        /// Throws if the table is read-only. In selection mode it returns null with count 0 when
        /// there is no usable or non-empty selection, rather than processing every row. Otherwise
        /// it returns an update cursor over the display table's rows, or over the whole table.
        /// </summary>
        protected override ICursor CreateInputCursor(TrackCancelHelper tracker, out int count)
        {
            var displayTable = SourceTable as IDisplayTable;
            var table = SourceTable.AttributeTable;

            // Ensure the table is not read-only
            if (DatasetUtils.IsReadOnly((IDataset) table))
                throw new Exception(Resource.InplaceCalculator_Error_LayerIsReadOnly);

            // The filter has no where clause, so it restricts nothing, and every cursor built
            // below covers all rows of its selection or table.
            IQueryFilter filter = new QueryFilterClass();

            {
                count = 0;
                ICursor cursor;

                if (UseSelectedItems)
                {
                    var tableSelection = SourceTable as ITableSelection;

                    if (tableSelection != null)
                    {
                        // Display table selection

                        ISelectionSet2 selection = ((displayTable == null ? tableSelection.SelectionSet : displayTable.DisplaySelectionSet)) as ISelectionSet2;

                        // A relationship-query selection is replaced by its base table selection,
                        // so the update cursor runs on the real table rather than on the joined
                        // view.
                        if (selection is IRelQueryTableSelectionSet)
                        {
                            selection = ((IRelQueryTableSelectionSet) selection).BaseTableSelectionSet as ISelectionSet2;
                        }

                        if (selection != null)
                        {
                            count = selection.Count;

                            if (count > 0)
                            {
                                // Cadastral fabric sublayers get their cursor from a dedicated
                                // helper instead of the selection's own Update.
                                if (SourceTable is ICadastralFabricSubLayer)
                                {
                                    cursor = TableUtils.GetParcelTableUpdateCursor(table, selection, filter);
                                }
                                else
                                {
                                    selection.Update(filter, false, out cursor);
                                }

                                if (cursor == null)
                                    throw new Exception(Resource.InplaceCalculator_Error_NoRowsMatchTheFilter);
                                return cursor;
                            }
                        }
                    }

                    // Reached when the source has no table selection, the selection is unusable,
                    // or it holds no rows.
                    return null;
                }

                // Selection of rows from display table (feature layer, topology, video, etc)
                if (displayTable != null)
                {
                    // Selects every row through the display table into an ID set, so the update
                    // cursor is built from a selection as in the selected-items case.
                    ISelectionSet selectionSet = displayTable.SelectDisplayTable(filter, esriSelectionType.esriSelectionTypeIDSet, esriSelectionOption.esriSelectionOptionNormal, null);

                    if (selectionSet is IRelQueryTableSelectionSet)
                    {
                        selectionSet = ((IRelQueryTableSelectionSet) selectionSet).BaseTableSelectionSet;
                    }

                    ISelectionSet2 selection = selectionSet as ISelectionSet2;

                    if (selection != null)
                    {
                        if (SourceTable is ICadastralFabricSubLayer)
                        {
                            cursor = TableUtils.GetParcelTableUpdateCursor(table, selection, filter);
                        }
                        else
                            selection.Update(filter, false, out cursor);

                        if (cursor != null)
                        {
                            // The count is taken from the selection only after a cursor was
                            // obtained. Otherwise the code falls back to the whole table.
                            count = selection.Count;

                            return cursor;
                        }
                    }
                }

                // Straight selection of rows on table.
                cursor = table.Update(filter, false);

                if (cursor == null)
                    throw new Exception(Resource.InplaceCalculator_Error_NoRowsMatchTheFilter);
                
                // The count uses the same empty filter as the cursor, so it covers every row in
                // the table.
                count = table.RowCount(filter);

                return cursor;
            }
        }

        /// <summary>
        /// Passes the same Calculator built in PrepareExecution, so PrepareExecution must run
        /// before this.
        /// </summary>
        protected override RowOperator MakeOperator(ICursor inputCursor)
        {
            return new CalculatorOperator(Calculator, inputCursor);
        }

        #endregion methods
    }
}
