/*
 * Defines two settings types with change notification, value equality and cloning. LayerParams
 * bundles a feature layer, a use-selected flag, a list of field names and an IdField, and IdField
 * pairs an Add flag with a name. Each setter raises PropertyChanged only when the new value
 * differs under the rule Equals uses, so listeners see no event for a case-only name change or an
 * equal field sequence. Fields and IdField are created lazily, so their getters never return null.
 * Clone gives a copy whose list and IdField are separate instances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using ESRI.ArcGIS.Carto;
using SoldeVik.Utils.Configurator;

namespace SoldeVik.IxdaVan.Tools.Identity
{
    /// <summary>
    /// Two IdField instances are equal when Add matches and Name matches ignoring case; GetHashCode
    /// follows the same rule, so the type can serve as a set or dictionary key.
    /// </summary>
    public sealed class IdField : INotifyPropertyChanged, ICloneable, IEquatable<IdField>
    {
        /// <summary>
        /// Names passed in PropertyChanged events, taken from property-access lambdas through
        /// ReflectionUtils.GetName rather than written as string literals.
        /// </summary>
        internal static readonly string AddPropertyName = ReflectionUtils.GetName(() => new IdField().Add);
        internal static readonly string NamePropertyName = ReflectionUtils.GetName(() => new IdField().Name);

        private bool add;
        private string name;

        public bool Add
        {
            get
            {
                return this.add;
            }
            set
            {
                if (add != value)
                {
                    this.add = value;
                    this.OnPropertyChanged(AddPropertyName);
                }
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                // The comparison ignores case, so assigning "id" over "ID" keeps "ID" stored and
                // raises no event.
                if (!string.Equals(this.name, value, StringComparison.InvariantCultureIgnoreCase))
                {
                    this.name = value;
                    this.OnPropertyChanged(NamePropertyName);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool Equals(IdField other)
        {
            return this.Add == other.Add && string.Equals(this.Name, other.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            IdField other = obj as IdField;
            if (other == null)
            {
                return false;
            }
            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            // Name is hashed with the same case-insensitive comparer Equals uses, so "ID" and "id"
            // hash alike; a null Name contributes 0.
            return this.Add.GetHashCode() ^ (this.Name == null ? 0 : StringComparer.InvariantCultureIgnoreCase.GetHashCode(this.Name));
        }

        public object Clone()
        {
            // Setting properties in the initializer raises no events, because the new object has
            // no subscribers yet.
            return new IdField
            {
                Add = this.Add,
                Name = this.Name
            };
        }
    }

    public sealed class LayerParams : INotifyPropertyChanged, ICloneable, IEquatable<LayerParams>
    {
        internal static readonly string LayerPropertyName = ReflectionUtils.GetName(() => new LayerParams().Layer);
        internal static readonly string UseSelectedPropertyName = ReflectionUtils.GetName(() => new LayerParams().UseSelected);
        internal static readonly string FieldsPropertyName = ReflectionUtils.GetName(() => new LayerParams().Fields);
        internal static readonly string IdFieldPropertyName = ReflectionUtils.GetName(() => new LayerParams().IdField);

        private IFeatureLayer layer;
        private bool useSelected;

        private List<string> fields;

        private IdField idField;

        public IFeatureLayer Layer
        {
            get
            {
                return this.layer;
            }
            set
            {
                // Assigns only when the old layer neither Equals the new one nor is the same
                // reference; the reference check keeps a null-to-null assignment from counting as
                // a change.
                if ((this.layer != null && this.layer.Equals(value)) == false && (this.layer) != (value))
                {
                    this.layer = value;
                    this.OnPropertyChanged(LayerPropertyName);
                }
            }
        }

        public bool UseSelected
        {
            get
            {
                return this.useSelected;
            }
            set
            {
                if (this.useSelected != value)
                {
                    this.useSelected = value;
                    this.OnPropertyChanged(UseSelectedPropertyName);
                }
            }
        }

        public List<string> Fields
        {
            get
            {
                // Creating the list lazily lets callers add to it directly, but such in-place
                // edits raise no PropertyChanged.
                return this.fields ?? (this.fields = new List<string>());
            }
            set
            {
                // A null value is ignored, and a list that is element-wise equal is not stored, so
                // the existing list instance is kept.
                if (value != null && (this.fields == null || !this.fields.SequenceEqual(value)))
                {
                    this.fields = value;
                    this.OnPropertyChanged(FieldsPropertyName);
                }
            }
        }

        public IdField IdField
        {
            get
            {
                // A null IdField, including one assigned through the setter, is replaced on the
                // next read by a new default instance.
                return this.idField ?? (this.idField = new IdField());
            }
            set
            {
                // Static object.Equals handles null on either side and otherwise calls
                // IdField.Equals(object).
                if (!Equals(this.idField, value))
                {
                    this.idField = value;
                    this.OnPropertyChanged(IdFieldPropertyName);
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public bool Equals(LayerParams other)
        {
            // Fields must match element by element in order, and the IdField comparison ignores
            // the case of Name.
            return this.Layer.Equals(other.Layer) && this.UseSelected.Equals(other.UseSelected) && Fields.SequenceEqual(other.Fields) && this.IdField.Equals(other.IdField);
        }

        public override bool Equals(object obj)
        {
            LayerParams other = obj as LayerParams;
            if (other == null)
            {
                return false;
            }
            return this.Equals(other);
        }

        public override int GetHashCode()
        {
            int a = this.Layer.Name.GetHashCode() ^ this.UseSelected.GetHashCode();
            // XOR of the field-name hashes ignores order and cancels duplicates, so ["A","B"] and
            // ["B","A"] hash alike and ["A","A"] contributes 0. Equal objects still hash alike
            // because Equals requires identical sequences.
            int b = (from c in this.Fields select c.GetHashCode()).Aggregate(0, (c1, c2) => c1 ^ c2);
            return a ^ b ^ this.IdField.GetHashCode();
        }

        public object Clone()
        {
            // The copy gets its own Fields list and a cloned IdField, so editing either leaves the
            // source intact; Layer is the same object reference.
            return new LayerParams
            {
                Layer = this.Layer,
                UseSelected = this.UseSelected,
                Fields = this.Fields != null ? new List<string>(this.Fields) : new List<string>(),
                IdField = (IdField) this.IdField.Clone()
            };
        }
    }
}
