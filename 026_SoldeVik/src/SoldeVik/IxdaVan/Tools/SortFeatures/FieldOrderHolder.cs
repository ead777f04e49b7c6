/*
 * Holds a table's sort field settings and lets callers read and edit them. SetFieldSortOrders
 * rebuilds the list from name/order pairs, keeping only named, existing, sortable fields with an
 * ascending or descending order, each field once. A geometry field gets a spatial entry that also
 * carries the spatial sort method. The indexer and SpatialSortMethod only read or change entries
 * already in the list and never add new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using SoldeVik.Common.Converters;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Configurator.Configs;

namespace SoldeVik.IxdaVan.Tools.SortFeatures {
  public class FieldOrderHolder {

    private readonly List<FieldOrderInfo> fieldOrders = new List<FieldOrderInfo>();

    public int Count {
      get { return this.fieldOrders.Count; }
    }

    public void SetFieldSortOrders(
      ITable table,
      IEnumerable<KeyValuePair<string, SortOrder>> fieldSortOrders,
      SpatialSortOrder sortMethod = SpatialSortOrder.NoneSpatial) {

      if (table == null)
        throw new ArgumentNullException("table");

      if (fieldSortOrders == null)
        throw new ArgumentNullException("fieldSortOrders");

      var fieldOrderInfos = this.fieldOrders;
      // The list is cleared before any other check, so an empty input leaves the holder empty
      // instead of keeping the old entries.
      fieldOrderInfos.Clear();

      // A collection known to be empty returns early; a plain enumerable falls through to the
      // loop, which then adds nothing.
      var fieldSortOrdersCol = fieldSortOrders as ICollection;
      if (fieldSortOrdersCol != null && fieldSortOrdersCol.Count <= 0) {
        return;
      }

      var fieldSortOrdersGenCol =
        fieldSortOrders as ICollection<KeyValuePair<string, SortOrder>>;
      if (fieldSortOrdersGenCol != null && fieldSortOrdersGenCol.Count <= 0) {
        return;
      }

      bool honorCase = false;
      var dataset = table as IDataset;
      if (dataset != null) {
        var syntax = dataset.Workspace as ISQLSyntax;
        if (syntax != null) {
          // Duplicate detection follows the workspace: when delimited identifiers are case
          // sensitive, names compare ordinally; otherwise "Name" and "NAME" count as the same
          // field.
          honorCase = syntax.GetDelimitedIdentifierCase();
        }
      }

      // tracking
      HashSet<string> tracker = new HashSet<string>((honorCase) ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);

      foreach (var fieldSort in fieldSortOrders) {
        // check empty
        if (string.IsNullOrEmpty(fieldSort.Key))
          continue;

        // check if sorted
        if (fieldSort.Value != SortOrder.Ascending && fieldSort.Value != SortOrder.Descending)
          continue;

        // get index
        int index = table.FindField(fieldSort.Key);

        IField field;
        // check not found
        if (index < 0)
          // skip
          continue;
        field = table.Fields.Field[index];

        // only sortable fields
        if (!this.IsSortableField(field)) {
          continue;
        }

        // check duplicates
        if (tracker.Contains(fieldSort.Key)) {
          // repeated
          continue;
        }

        // Geometry fields become SpatialSortInfo entries that also carry sortMethod, while all
        // other fields get a plain FieldOrderInfo.
        if (field.Type == esriFieldType.esriFieldTypeGeometry) {
          fieldOrderInfos.Add(new global::IxdaVan.SpatialSortInfo {
            FieldName = fieldSort.Key,
            SortOrder = fieldSort.Value,
            SortOrder2 = sortMethod
          });
        }
        else {
          fieldOrderInfos.Add(new FieldOrderInfo() {
            FieldName = fieldSort.Key,
            SortOrder = fieldSort.Value
          });
        }
        // A name is recorded only after its entry is added, so the first pair wins. For example,
        // (Name, Ascending) followed by (NAME, Descending) in a case-insensitive workspace keeps
        // Ascending.
        tracker.Add(fieldSort.Key);
      }
    }

    public IList<FieldOrderInfo> GetFieldSortOrders() {
      // Returns a new list, so adding or removing items leaves the holder unchanged. Its entries
      // are the same objects, though, so changing their orders does change the holder.
      return this.fieldOrders.ToList();
    }

    public SortOrder this[string fieldName] {
      get {
        // Lookup uses case-sensitive ordinal comparison against the stored name, unlike the
        // duplicate check in SetFieldSortOrders. A field not in the list reads as NotSorted.
        var info = this.fieldOrders.Find(delegate(FieldOrderInfo orderInfo) {
          return string.Equals(orderInfo.FieldName, fieldName);
        });

        if (info != null)
          return info.SortOrder;

        return SortOrder.NotSorted;
      }
      set {
        // Undefined enum values are rejected before any search.
        if (!Enum.IsDefined(typeof(SortOrder), value)) {
          throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.Decrypt("", 58860), (int)value, typeof(SortOrder));
        }

        var info = this.fieldOrders.Find(delegate(FieldOrderInfo orderInfo) {
          return string.Equals(orderInfo.FieldName, fieldName);
        });

        // Setting a field that is not in the list does nothing; fields are only added through
        // SetFieldSortOrders.
        if (info != null)
          info.SortOrder = value;
      }
    }

    public SpatialSortOrder SpatialSortMethod {
      get {
        // Only the first spatial entry is used. With no geometry field in the list, this reads as
        // NoneSpatial and setting it has no effect.
        var info = this.fieldOrders.OfType<global::IxdaVan.SpatialSortInfo>().FirstOrDefault();

        if (info != null)
          return info.SortOrder2;

        return SpatialSortOrder.NoneSpatial;
      }
      set {
        if (!Enum.IsDefined(typeof(SpatialSortOrder), value)) {
          throw new InvalidEnumArgumentException(global::IxdaVan.StringLookup.Decrypt("", 58860), (int)value, typeof(SpatialSortOrder));
        }

        var info = this.fieldOrders.OfType<global::IxdaVan.SpatialSortInfo>().FirstOrDefault();

        if (info != null)
          info.SortOrder2 = value;
      }
    }

    public void Clear() {
      this.fieldOrders.Clear();
    }

    internal virtual bool IsSortableField(IField field) {
      // A null field counts as not sortable; otherwise the IsSortable extension decides. The
      // method is virtual, so subclasses can change which fields pass.
      return field != null && field.IsSortable();
    }
  }
}
