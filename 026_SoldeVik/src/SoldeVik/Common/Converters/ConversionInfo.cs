/*
 * Holds settings for converting one value, keyed by a position index that defaults to -1. The
 * default value starts as DBNull and sits in a protected field, so subclasses can replace it
 * directly.
 */
using SoldeVik.IxdaVan.Core;

namespace SoldeVik.Common.Converters
{
    public class ConversionInfo
    {    
		protected object _defaultValue = System.DBNull.Value;

        public ConversionInfo() : this(-1)
        {
        }

        public ConversionInfo(int index)
        {
            Index = index;
        }

        public int Index { get; set; }

        public CapitalizationType Capitalization { get; set; }

        public XtExpression Expression { get; set; }

        public bool WriteDomainDescription { get; set; }

        public object DefaultValue { get => _defaultValue;  set => _defaultValue = value; }
    }
}
