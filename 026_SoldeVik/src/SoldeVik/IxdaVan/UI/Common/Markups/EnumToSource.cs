/*
 * Markup extension that exposes an enum type as a sequence of EnumUIItem<T> objects, one for each
 * value that Enum.GetValues returns, for binding as an items source.
 */
using System;
using System.Linq;
using System.Windows.Markup;

namespace SoldeVik.IxdaVan.UI.Common.Markups
{
    /// <summary>
    /// 枚举数据源.
    /// </summary>
    public class EnumToSource
        : MarkupExtension
    {
        private readonly Type _type;

        public EnumToSource(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            if (!type.IsEnum)
            {
                throw new ArgumentException(string.Format("{0} type is not enum", type), "type");
            }

            _type = type;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            Type t = typeof(EnumUIItem<>).MakeGenericType(_type);

            // Select is lazy, so new items are built each time the result is enumerated.
            return Enum.GetValues(_type).Cast<Enum>().Select(e => Activator.CreateInstance(t, e));
        }
    }
}
