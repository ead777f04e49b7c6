using System.Collections.Generic;
using System.Linq;
using SoldeVik.Utils.Configurator;
using SoldeVik.IxdaVan.Core.Geoprocessing;

namespace SoldeVik.IxdaVan.Core
{
    /// <summary>
    /// параметр xt_collection_parameter
    /// </summary>
    public class XtCollectionParameter : 
        XtBaseParameter<SoldeVikGPCollectionParameter>,
        IXtStringValueParameter
    {
        #region ctor

        public XtCollectionParameter(string toolName, string paramName,
            XtParameterType paramType = XtParameterType.Required,
            XtParameterDirection paramDirection = XtParameterDirection.Input)
            : base(toolName, paramName, paramType, paramDirection)
        {
            
        }

        #endregion
        #region IXtStringValueParameter

        public string Value
        {
            get { return GpParameter.Value; }
            set
            {
                GpParameter.Value = value;
                OnPropertyChanged(PropertyNames.Value);
            }
        }

        public IEnumerable<string> Values
        {
            get { return GpParameter.Values.Keys.ToList(); }
        }

        public IDictionary<string, string> CodedValues
        {
            get { return GpParameter.Values; }
        }

        public void AddValues(IEnumerable<string> values)
        {
            if (values == null || !values.Any()) return;
            foreach (var value in values)
            {
                GpParameter.AddValue(value, value);
            }
            OnPropertyChanged(PropertyNames.Values);
        }

        public void RemoveValues(IEnumerable<string> values)
        {
            if (values == null || !values.Any()) return;
            foreach (var value in values)
            {
                GpParameter.RemoveValue(value);
            }
            OnPropertyChanged(PropertyNames.Values);
        }

        public void Clear()
        {
            Value = string.Empty;
            GpParameter.Clear();
            OnPropertyChanged(PropertyNames.Values);
        }

        #endregion
        #region Specific

        public void AddValue(string name, string value)
        {
            GpParameter.AddValue(name, value);
        }

        #endregion
        #region Property paths

        public static class PropertyNames
        {
            public static readonly string Value;
            public static readonly string Values;

            static PropertyNames()
            {
                Value = ReflectionUtils.GetPropertyName((XtCollectionParameter p) => p.Value);
                Values = ReflectionUtils.GetPropertyName((XtCollectionParameter p) => p.Values);
            }
        }

        #endregion
    }
}
