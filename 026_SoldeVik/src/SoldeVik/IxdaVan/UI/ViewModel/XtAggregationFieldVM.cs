/*
 * Tracks, for one field, whether each aggregation type is added and which output field name it
 * uses, limited to the types applicable to the field's type. The dictionary is built once in the
 * constructor and no keys are added later, so every change is copied into the existing records.
 * The Aggregation setter, the AllAggregationAdded setter and SetAddAgregation notify about
 * AllAggregationAdded and Aggregation, then raise AggregationChanged with the affected types.
 * SetFieldName only notifies about Aggregation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core;
using SoldeVik.IxdaVan.Core.Enums;
using SoldeVik.IxdaVan.Tools.Aggregate;

namespace SoldeVik.IxdaVan.UI.ViewModel {
  public sealed class XtAggregationFieldVM : XtFieldViewModelSimple {
    internal abstract new class PropertyNames : XtFieldViewModelSimple.PropertyNames {
      public static readonly String AllAggregationAddedPropertyName = ReflectionUtils.GetPropertyName<XtAggregationFieldVM, Boolean?>(o => o.AllAggregationAdded);
      public static readonly String AggregationPropertyName = ReflectionUtils.GetPropertyName<XtAggregationFieldVM, IDictionary<AggregationType, XtAggregationFieldVM.SingleAggregationInfo>>(o => o.Aggregation);
      protected PropertyNames() { }
    }

    public sealed class SingleAggregationInfo {
      public SingleAggregationInfo() {
        FieldName = String.Empty;
      }
      public Boolean Add { get; set; }
      public String FieldName { get; set; }

      /// <summary>
      /// Value equality over both properties, so equal records also share a hash code from the XOR
      /// below.
      /// </summary>
      public override Boolean Equals(Object obj) {
        var other = obj as XtAggregationFieldVM.SingleAggregationInfo;
        if (other is null) {
          return false;
        }
        return other.Add == this.Add && other.FieldName == this.FieldName;
      }
      public override Int32 GetHashCode() {
        return this.Add.GetHashCode() ^ this.FieldName.GetHashCode();
      }
    }

    #region Events
    public event EventHandler<AggregationType[]> AggregationChanged;
    #endregion

    public XtAggregationFieldVM(IXtField field)
      : base(field) {
      // Each enum value is tested against the field's type, and every applicable one starts with
      // Add false and an empty field name.
      _aggregation = Enum.GetValues(typeof(AggregationType)).Cast<AggregationType>()
        .Where(f => AggregateExecutor.IsAggregationTypeApplicable(field.Type, f))
        .ToDictionary(aggregationType => aggregationType, aggregationType => new SingleAggregationInfo());
    }

    public IDictionary<AggregationType, SingleAggregationInfo> Aggregation {
      get { return _aggregation; }
      set {
        var updatedAgregation = new List<AggregationType>();
        foreach (var item in value) {
          SingleAggregationInfo singleAggregation;
          // The inequality test compares references, because the class overrides Equals but
          // defines no operator, so passing back the stored instances changes nothing. Keys that
          // are not applicable to the field are ignored.
          if (_aggregation.TryGetValue(item.Key, out singleAggregation) && (_aggregation[item.Key] != item.Value)) {
            if (singleAggregation.Add != item.Value.Add) {
              singleAggregation.Add = item.Value.Add;
            }
            if (singleAggregation.FieldName != item.Value.FieldName) {
              singleAggregation.FieldName = item.Value.FieldName;
            }
            updatedAgregation.Add(item.Key);
          }
        }
        // When no key matched, no notification or event is raised.
        if (updatedAgregation is null || !updatedAgregation.Any()) { return; }

        OnPropertyChanged(PropertyNames.AllAggregationAddedPropertyName);
        OnAggregationChanged(updatedAgregation.ToArray());
      }
    }

    public Boolean? AllAggregationAdded {
      get {
        // Returns true when every type is added, false when none is, and null when they are mixed.
        // An empty dictionary yields true, because All is true for no elements.
        if (_aggregation.All(a => a.Value.Add)) {
          return true;
        }
        else if (_aggregation.All(a => !a.Value.Add)) {
        }
        else {
          return null;
        }
        return false;
      }
      set {
        // A null value, such as an indeterminate checkbox state, leaves every record unchanged.
        if (!value.HasValue) { return; }

        var updated = false;
        foreach (var singleAggregationInfo in _aggregation) {
          if (singleAggregationInfo.Value.Add != value.Value) {
            singleAggregationInfo.Value.Add = value.Value;
            updated = true;
          }
        }

        if (!updated) { return; }

        OnPropertyChanged(PropertyNames.AllAggregationAddedPropertyName);
        // The event lists every applicable type, including those that already had the requested
        // value.
        OnAggregationChanged(_aggregation.Keys.ToArray());
      }
    }
    public void SetAddAgregation(AggregationType aggregation, Boolean add) {
      // Types outside the dictionary, or a value equal to the current one, are ignored with no
      // notification.
      if (_aggregation.ContainsKey(aggregation) && _aggregation[aggregation].Add != add) {
        _aggregation[aggregation].Add = add;
        OnPropertyChanged(() => AllAggregationAdded);
        OnAggregationChanged(aggregation);
      }
    }
    public void SetFieldName(IDictionary<AggregationType, String> fieldNames) {
      var updated = false;
      foreach (var item in fieldNames) {
        SingleAggregationInfo singleAggregation;
        // The name is assigned even when it is unchanged, so any matching key counts as an update.
        // AggregationChanged is not raised here.
        if (_aggregation.TryGetValue(item.Key, out singleAggregation)) {
          singleAggregation.FieldName = item.Value;
          updated = true;
        }
      }
      if (!updated) { return; }

      OnPropertyChanged(() => Aggregation);
    }
    /// <summary>
    /// Notifies about Aggregation first, then passes the changed types to AggregationChanged
    /// subscribers.
    /// </summary>
    private void OnAggregationChanged(params AggregationType[] aggregation) {
      Expression<Func<IDictionary<AggregationType, SingleAggregationInfo>>> aggregationSelector = (() => Aggregation);
      // Raise the Property Changed event
      OnPropertyChanged(aggregationSelector);

      // Raise the event from this level because the type of this property is not the same as we expect in the ViewModel
      if (AggregationChanged != null) { AggregationChanged(this, aggregation); }
    }

    private readonly Dictionary<AggregationType, SingleAggregationInfo> _aggregation;
  }
}
