using System;
using System.ComponentModel;
using System.Globalization;

namespace IxdaVan {
    internal sealed class EmptyStringConverter : ExpandableObjectConverter {
        /// <summary>
        /// Возвращает признак, может ли данный преобразователь типов преобразовать объект данного типа в другой тип.
        /// </summary>
        /// <returns>
        /// Значение <see langword="true"/>, если данный преобразователь типов может создать объект указанного типа; в противном случае — <see langword="false"/>.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        /// <param name="t">Тип сравниваемого объекта.</param>
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type t) {
            return false;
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
            return string.Empty;
        }
    }
}
