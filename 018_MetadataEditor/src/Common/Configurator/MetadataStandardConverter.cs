using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.IO;
using System.Globalization;

using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.PropertyDescriptors;

using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common.Configurator
{
    /// <summary>
    /// Custom <see cref="TypeConverter"/> for <see cref="MetadataAssembly"/>
    /// </summary>
    public sealed class MetadataStandardConverter : StringConverter
    {
        private readonly List<string> _maStandards;

        /// <summary>
        /// The constructor
        /// </summary>
        public MetadataStandardConverter()
        {
            var maAssemblies = AddInManager.GetMetadataPluginsAssemblies();

            _maStandards = new List<string>(maAssemblies.Select(assembly => Path.GetFileNameWithoutExtension(assembly.AssemblyName)).DefaultIfEmpty(""));
        }

        /// <summary>
        /// Returns whether this object supports a standard set of values that can be picked from a list.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        /// true if <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> should be called to find a common set of values the object supports; otherwise, false.
        /// </returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Returns a collection of standard values for the data type.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        /// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that holds a standard set of valid values, or null if the data type does not support a standard set of values.
        /// </returns>
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(_maStandards);
        }

        /// <summary>
        /// Returns whether the collection of standard values returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> is an exclusive list.
        /// </summary>
        /// <param name="context">An <see cref="T:System.ComponentModel.ITypeDescriptorContext" /> that provides a format context.</param>
        /// <returns>
        /// true if the collection returned from <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues(System.ComponentModel.ITypeDescriptorContext)" /> is an exhaustive list of valid values; otherwise, false. If no standard set of values is supported, the return value is false.
        /// </returns>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var strValue = value as string;

            if (strValue == null) return base.ConvertFrom(context, culture, value);

            string result = _maStandards.FirstOrDefault(e => e.Equals(strValue));

            return string.IsNullOrEmpty(result) ? _maStandards[0] : result;
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            var strValue = value as string;

            if (strValue == null) return base.ConvertTo(context, culture, value, destinationType);

            string result = _maStandards.FirstOrDefault(e => e.Equals(strValue));

            return string.IsNullOrEmpty(result) ? _maStandards[0] : result;
        }
    }
}
