using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace IxdaVan {
    internal sealed class EnumListConverter<TEnum> : EnumDescriptionConverter where TEnum : struct, IConvertible {
        private readonly ICollection<TEnum> _enumCollection;

        static EnumListConverter() {
            if (!typeof(TEnum).IsEnum)
                throw new ArgumentException("T0 must be an enum type.");
        }

        public EnumListConverter(Type type, ICollection<TEnum> enumCollection) : base(type) {
            if (enumCollection == null)
                throw new ArgumentNullException("enumCollection");
            _enumCollection = enumCollection;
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
            ICollection values = _enumCollection as ICollection;
            if (values == null)
                values = _enumCollection.ToArray();

            return new TypeConverter.StandardValuesCollection(values);
        }
    }
}
