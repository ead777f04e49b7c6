/*
 * Copies the rows of an attribute table into an output table in the order set by its sort fields,
 * and can write an id value into a named output field. FeatureSortCopier sets up the sorted cursor
 * creator and gives the base converter a CopyRowOperator. For each input row, the operator stores
 * an id, copies and projects the shape when the row is a feature, copies attribute values through
 * the SelectedOids ordinal list, and inserts the buffer. SelectedOids must be set before
 * execution, because both PrepareExecution and the operator read it.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geoprocessor;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

using SoldeVik.Common.Converters;

namespace IxdaVan {
  class FeatureSortCopier : CursorCreatorConverter<SortedCursorCreator> {
    #region 成员变量
    private string idFieldName;
    private List<Int32> selectedOids;

    #endregion

    #region ctor

    public FeatureSortCopier(IAttributeTable input, bool useSelection, IQueryFilter filter)
      : base(input, false, filter) {
      // The selection flag goes to the cursor creator, because the base constructor is always
      // given false here.
      this.Creator.UseSelection = useSelection;
      this.Creator.Recycling = true;
    }

    #endregion

    #region 公共成员

    /// <summary>
    /// Gets or sets the id field name.
    /// </summary>
    public string IdFieldName {
      get { return this.idFieldName; }
      set { this.idFieldName = value; }
    }

    /// <summary>
    /// Indexed by output field position, each entry is the input field ordinal to copy into that
    /// position; a negative entry leaves that output field untouched.
    /// </summary>
    public List<Int32> SelectedOids {
      get { return this.selectedOids; }
      set { this.selectedOids = value; }
    }

    public IList<FieldOrderInfo> FieldOrders {
      get { return this.Creator.SortFields; }
      set { this.Creator.SortFields = value; }
    }

    #endregion

    #region 保护的方法

    protected override void PrepareExecution(TrackCancelHelper tracker) {
      // index
      this.ResetUneditableIndexes((IList<int>)this.SelectedOids);
    }

    protected override AttributeTableProcessor.RowOperator MakeOperator(ICursor inputCursor) {
      return new CopyRowOperator(this);
    }
    #endregion

    class CopyRowOperator : AttributeTableOutput.RowWriter {
      #region 成员变量
      private readonly FeatureSortCopier owner;
      private readonly int idFieldIndex;
      private int currentId;
      private readonly bool hasOid;
      private readonly ISpatialReference spatialReference;
      private bool isSpatial;

      #endregion

      #region ctor

      public CopyRowOperator(FeatureSortCopier converter)
        : base(converter) {
        this.owner = converter;

        // prepare id
        if (!(string.IsNullOrEmpty(converter.IdFieldName))) {
          // The id field is looked up in the output table, and a missing or non-editable field
          // sets the index to -1, which turns id writing off.
          this.idFieldIndex = converter.OutputTable.FindField(converter.IdFieldName);
          // invalid
          if (this.idFieldIndex < 0 || !this.RowBuffer.Fields.Field[this.idFieldIndex].Editable) {
            this.idFieldIndex = -1;
          }
            // is table
          else {
            // hasOid is only decided when the id field is usable. When true, StoreID uses each
            // input row's OID; when false, it numbers the rows 1, 2, 3 in insertion order.
            this.hasOid = converter.Table.HasOID;
          }
        }

        var featureClass = this.owner.OutputTable as IGeoDataset;
        // spatial data
        if (featureClass != null) {
          this.isSpatial = true;
          // check spatial reference
          var existingSpatialReference = featureClass.SpatialReference;
          // skip unknown coordinate system
          if (!(existingSpatialReference is IUnknownCoordinateSystem)) {
            // If the output uses an unknown coordinate system, spatialReference stays null and
            // shapes are written without projection.
            this.spatialReference = existingSpatialReference;
          }
        }
      }

      #endregion

      #region 私有成员

      protected override void DoOperate(IRow row, TrackCancelHelper tracker) {
        // set id
        this.StoreID(row);

        // copy geometry is feature class
        var feature = row as IFeature;
        // ShapeCopy returns a separate geometry, so the in-place Project below does not change the
        // input feature.
        var shape = (feature != null) ? feature.ShapeCopy : null;
        // transform if needed
        if (shape != null) {
          if (this.spatialReference != null) {
            shape.Project(this.spatialReference);
          }
          this.WriteShape(shape);
        }

        // copy fields
        this.CopyFieldValues((IList<int>)this.owner.SelectedOids, row);

        // set id
        if (this.idFieldIndex >= 0) {
          // This is written after the field copy so the id replaces any value copied into the same
          // position.
          this.SetRowValue(this.idFieldIndex, this.currentId);
        }

        this.Cursor.InsertRow(this.RowBuffer);
      }

      protected override string DoDescription(long count) {
        return string.Format(this.isSpatial ? BriteTra.Resources.Resource.FeatureSortConverter_CopyingFeatures : BriteTra.Resources.Resource.FeatureSortConverter_CopyingRows, count);
      }

      protected void CopyFieldValues(IList<int> ordinals, IRow row) {
        // index
        for (int i = 0; i < ordinals.Count; i++) {
          var ordinal = ordinals[i];
          if (ordinal < 0) {
            continue;
          }
          object value = (row != null) ? row.get_Value(ordinal) : DBNull.Value;
          // Example: ordinals [3, -1, 0] puts input field 3 into output position 0, leaves
          // position 1 as it was, and puts input field 0 into position 2. A null row writes DBNull
          // instead.
          this.SetRowValue(i, value);
        }
      }

      private void StoreID(IRow row) {
        // store oid
        if (this.hasOid) {
          this.currentId = row.OID;
          return;
        }
        // The counter starts at zero, so the first inserted row gets 1.
        this.currentId++;
      }

      #endregion
    }
  }
}
