using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace IxdaVan {
    internal class EnumDescriptionConverter : EnumConverter {
        private readonly Type _type;

        public EnumDescriptionConverter(Type type) : base(type) {
            if (type == null)
                throw new ArgumentNullException("type");

            _type = type;
        }

        /// <summary>
        /// Возвращает признак, может ли данный преобразователь типов преобразовать объект данного типа в другой тип.
        /// </summary>
        /// <returns>
        /// Значение <see langword="true"/>, если данный преобразователь типов может создать объект указанного типа; в противном случае — <see langword="false"/>.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        /// <param name="destType">Тип сравниваемого объекта.</param>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType) {
            return destType == typeof(string) || base.CanConvertTo(context, destType);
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
            if (destType == typeof(string) && value != null) {
                var descriptionAttribute = Attribute.GetCustomAttribute(_type.GetField(Enum.GetName(_type, value)), typeof(DescriptionAttribute)) as DescriptionAttribute;
                return descriptionAttribute != null ? descriptionAttribute.Description : value.ToString();
            }
            return base.ConvertTo(context, culture, value, destType);
        }

        /// <summary>
        /// Определяет, может ли данный преобразователь типов преобразовывать объекты заданного типа в тип перечислителя.
        /// </summary>
        /// <returns>
        /// Значение <see langword="true"/>, если данный преобразователь типов может преобразовывать указанный тип объекта в объект типа перечислителя; в противном случае возвращает <see langword="false"/>.
        /// </returns>
        /// <param name="context">Поставщик служб форматов, используемый для получения дополнительных контекстных сведений.</param>
        /// <param name="srcType">Тип объекта для получения из данного класса перечислителя.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
            return srcType == typeof(string) || base.CanConvertFrom(context, srcType);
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
                object parsedValue;
                try {
                    FieldInfo[] fieldInfos = _type.GetFields();
                    FieldInfo foundFieldInfo = null;
                    for (int index = 0; index < fieldInfos.Length; index++) {
                        var descriptionAttribute = Attribute.GetCustomAttribute(fieldInfos[index], typeof(DescriptionAttribute)) as DescriptionAttribute;
                        if (descriptionAttribute != null && source == descriptionAttribute.Description) {
                            foundFieldInfo = fieldInfos[index];
                            break;
                        }
                    }
                    if (foundFieldInfo != null)
                        parsedValue = Enum.Parse(_type, foundFieldInfo.Name);
                    else
                        parsedValue = Enum.Parse(_type, source);
                } catch (Exception exception) {
                    throw new ArgumentException("Error in converting '" + source + "'.", exception);
                }

                return parsedValue;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
