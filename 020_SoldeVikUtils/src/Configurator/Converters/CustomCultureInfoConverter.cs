using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace SoldeVik.Utils.Configurator.Converters {
    public class CustomCultureInfoConverter : CultureInfoConverter {
        private readonly Dictionary<CultureInfo, string> _cultureInfoMap;

        public CustomCultureInfoConverter() {
            _cultureInfoMap = new Dictionary<CultureInfo, string> { { CultureInfo.CreateSpecificCulture(@"en-US"), Resource.Converter_CultureInfo_English }, { CultureInfo.CreateSpecificCulture(@"ru-RU"), Resource.Converter_CultureInfo_Russian } };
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
        /// Возвращает, является ли коллекция стандартных значений исчерпывающим списком возможных значений или нет.
        /// </summary>
        /// <returns>
        /// Значение <see langword="true"/>, если коллекция стандартных значений исчерпывающая, в противном случае — значение <see langword="false"/>.
        /// </returns>
        /// <param name="context">Объект <see cref="T:System.ComponentModel.ITypeDescriptorContext"/>, представляющий контекст.</param>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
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
            return new TypeConverter.StandardValuesCollection(_cultureInfoMap.Select(keyValuePair => keyValuePair.Key).ToArray());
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
                CultureInfo typedValue = value as CultureInfo;
                if (typedValue == null)
                    return value.ToString();
                if (typedValue.IsNeutralCulture)
                    typedValue = CultureInfo.CreateSpecificCulture(culture.Name);

                if (_cultureInfoMap.ContainsKey(typedValue))
                    return _cultureInfoMap[typedValue];
                return typedValue.ToString();
            }
            return base.ConvertTo(context, culture, value, destType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType) {
            return srcType == typeof(string) || base.CanConvertFrom(context, srcType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) {
            string source = value as string;
            if (source != null) {
                try {
                    KeyValuePair<CultureInfo, string> valuePair = _cultureInfoMap.First(k => k.Value.Equals(source));
                    CultureInfo cultureInfo = valuePair.Key;
                    if (cultureInfo.IsNeutralCulture)
                        cultureInfo = CultureInfo.CreateSpecificCulture(culture.Name);
                    return cultureInfo;
                } catch (Exception exception) {
                    throw new ArgumentException(string.Format(Resource.Converter_ConvertFromError, source, "CultureInfo"), exception);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
