/*
 * Offers a chosen set of members of the enum TEnum as the choices of a geoprocessing collection
 * parameter and exposes the selection as a typed value. ReInitialize is the one path that fills
 * the choice list: it clears the underlying parameter, adds each member name as both label and
 * value, raises a Values change and then picks a selection. Value is kept as the member name in
 * ValueAsText and parsed back on each read.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using SoldeVik.IxdaVan.Core.Geoprocessing;
using SoldeVik.IxdaVan.Core.Properties;
using SoldeVik.IxdaVan.Utilities;
using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.AL;

namespace SoldeVik.IxdaVan.Core
{
    public class XtEnumValueParameter<TEnum> :
         XtBaseParameter<SoldeVikGPCollectionParameter>
        where TEnum : struct
    {
        #region Fields

        /// <summary>
        /// Current choice set, or null when no choices were given; it is compared by sequence, so
        /// applying an equal array again does nothing.
        /// </summary>
        private TEnum[] _values;
        #endregion
        #region ctors
        public XtEnumValueParameter(string toolName,
                                    string paramName,
                                    XtParameterType paramType = XtParameterType.Required,
                                    XtParameterDirection paramDirection = XtParameterDirection.Input,
                                    Predicate<TEnum> filter = null)
            : base(toolName, paramName, paramType, paramDirection)
        {
            // A null filter keeps every member, and the first selection is default(TEnum) if it
            // passes the filter, otherwise the first member kept.
            ReInitialize(Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Where(b => (filter == null) || (filter(b))).ToArray());
        }
        #endregion

        public void ReInitialize(Predicate<TEnum> filter = null, TEnum defaultValue = default(TEnum))
        { ReInitialize(Enum.GetValues(typeof(TEnum)).Cast<TEnum>().Where(b => (filter == null) || (filter(b))).ToArray(), defaultValue); }

        public void ReInitialize(TEnum[] values, TEnum defaultValue = default(TEnum))
        {
            // All work and all notifications are skipped when the array is the same instance or
            // holds the same members in the same order.
            if (!((_values == values) || ((values != null) && (_values != null) && values.SequenceEqual(_values))))
            {
                GpParameter.Clear();
                _values = values;
                if (_values != null)
                {
                    foreach (var value in _values.Select(x => Enum.GetName(typeof(TEnum), x)))
                        GpParameter.AddValue(value, value);
                }
                OnPropertyChanged(PropertyNames.Values);

                // Example: values {B, C} with defaultValue A selects B, and with defaultValue C
                // selects C; a null array leaves the selection text as it was.
                if (_values != null)
                    Value = _values.Any(b => Equals(b, defaultValue)) ? defaultValue : _values.FirstOrDefault();
            }
        }

        public TEnum Value
        {
            get
            {
                TEnum val;
                // The parse ignores case; for empty text or text that is not a member name,
                // TryParse leaves val as default(TEnum).
                Enum.TryParse(ValueAsText, true, out val);
                return val;
            }
            set
            {
                string newValue = Enum.GetName(typeof(TEnum), value);
                if (ValueAsText != newValue)
                {
                    ValueAsText = newValue;
                    OnPropertyChanged(PropertyNames.Value);
                }
            }
        }

        public TEnum[] Values
        {
            get { return _values; }
            // Passing the current Value keeps the selection when it is still among the new values;
            // otherwise the first new value is selected.
            protected set { ReInitialize(value, Value); }
        }

        public override string DisplayValue
        {
            // The resource key is the enum type name, an underscore and the member name, e.g.
            // "Mode_Fast" for Mode.Fast, looked up for the configured UI culture.
            get { return EnumRes.ResourceManager.GetString(typeof(TEnum).Name + '_' + Enum.GetName(typeof(TEnum), Value), ConfigurationManager.CurrentUiCulture); }
        }

        public static class PropertyNames
        {
            public static readonly string Values;
            public static readonly string Value;

            static PropertyNames()
            {
                // Builds x => x.Value and x => x.Values from their getter methods and lets
                // ReflectionUtils read the property names, once for each closed TEnum type.
                var xt = Expression.Parameter(typeof(XtEnumValueParameter<TEnum>), "x");
                Value = ReflectionUtils.GetPropertyName((Expression<Func<XtEnumValueParameter<TEnum>, TEnum>>)Expression.Lambda(Expression.Property(xt, typeof(XtEnumValueParameter<TEnum>).GetMethod("get_Value")), xt));
                xt = Expression.Parameter(typeof(XtEnumValueParameter<TEnum>), "x");
                Values = ReflectionUtils.GetPropertyName((Expression<Func<XtEnumValueParameter<TEnum>, TEnum[]>>)Expression.Lambda(Expression.Property(xt, typeof(XtEnumValueParameter<TEnum>).GetMethod("get_Values")), xt));
            }
        }
    }
}
