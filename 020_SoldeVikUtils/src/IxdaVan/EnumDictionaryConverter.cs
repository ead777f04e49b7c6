using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace IxdaVan {
    internal sealed class EnumDictionaryConverter<TEnum> : EnumDescriptionConverter where TEnum : struct, IConvertible {
        private readonly IDictionary<TEnum, string> _enumValueDictionary;

        static EnumDictionaryConverter() {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("T0 must be an enum type.");
        }

        public EnumDictionaryConverter(Type type, IDictionary<TEnum, string> enumValueDictionary) : base(type) {
            if (enumValueDictionary == null)
                throw new ArgumentNullException("enumValueDictionary");
            _enumValueDictionary = enumValueDictionary;
        }

        /// <summary>
        /// Определяет, должен ли вызывающий объект использовать стандартный набор значений для перечислимого типа, отличного от возвращаемого из GetStandardValues.
        /// </summary>
        /// 
        /// <returns>
        /// Значение <see langword="true"/>, если свойство <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues"/> вызываемого объекта должно возвращать значение <see langword="true"/>, а класс, производный от <see cref="T:System.ComponentModel.TypeConverter"/>, предоставляет нестандартный набор возможных значений; в противном случае — значение <see langword="false"/>.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
            return true;
        }

        /// <summary>
        /// Возвращает стандартный список значений для типа данных, в котором поддерживаема этот преобразователь.
        /// </summary>
        /// <returns>
        /// Объект <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection"/>, содержащий набор стандартных значений для типа данных. Может быть равной <see langword="null"/>.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
            return new TypeConverter.StandardValuesCollection(_enumValueDictionary.Keys.ToArray());
        }

        /// <summary>
        /// Преобразует указанное значение в объект заданного типа.
        /// </summary>
        /// <returns>
        /// Объект, представляющий преобразованное значение.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        /// <param name="culture">Объект <see cref="T:System.Globalization.CultureInfo"/>, представляющий региональные параметры, используемые в качестве текущей региональной параметры (сведения о формате).</param>
        /// <param name="value">Преобразованное значение.</param>
        /// <param name="destType">Тип конвертируемого объекта.</param>
        /// <exception cref="T:System.ArgumentNullException">Параметр <paramref name="destType"/> имеет значение NULL.</exception>
        /// <exception cref="T:System.NotSupportedException">Это преобразование не может быть выполнено.</exception>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType) {
            if (destType == typeof(string) && value != null && context != null) {
                string description;
                if (_enumValueDictionary.TryGetValue((TEnum)value, out description))
                    return description;
            }
            return base.ConvertTo(context, culture, value, destType);
        }

        /// <summary>
        /// Преобразует заданный объект в значение нужного типа.
        /// </summary>
        /// <returns>
        /// Преобразованное значение указанного объекта.
        /// </returns>
        /// <param name="context">Контекст форматирования.</param>
        /// <param name="culture">Культура, которая будет использоваться при преобразовании.</param>
        /// <param name="value">Объект, значение которого должно быть преобразовано в тип перечислителя.</param>
        /// <exception cref="T:System.Exception">В преобразовании заданного значения в тип перечислителя возникает ошибка.</exception>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            string source = value as string;
            if (source != null) {
                try {
                    KeyValuePair<TEnum, string> keyValuePair = _enumValueDictionary.First(k => source.Equals(k.Value));
                    return keyValuePair.Key;

                } catch (Exception exception) {
                    throw new ArgumentException("Error in converting '" + source + "'.", exception);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
