/*
 * Names three field value sources, Value, Unique and Field, each with localizable display-name and
 * description keys. Those keys use the prefix XtFieldValuesSourceType, with an extra s, not the
 * enum's own name, so a search for the type name won't find them.
 */
using System;

using SoldeVik.Utils.Configurator;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.UI.Properties;

namespace SoldeVik.IxdaVan.UI.ViewModel.FindFeatures
{
    [Serializable]
    public enum XtFieldValueSourceType
    {
        [DisplayNameLocalizable(typeof(Resources), "XtFieldValuesSourceType_Value_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtFieldValuesSourceType_Value_Description")]
        Value,
        [DisplayNameLocalizable(typeof(Resources), "XtFieldValuesSourceType_Unique_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtFieldValuesSourceType_Unique_Description")]
        Unique,
        [DisplayNameLocalizable(typeof(Resources), "XtFieldValuesSourceType_Field_DisplayName"),
         DescriptionLocalizable(typeof(Resources), "XtFieldValuesSourceType_Field_Description")]
        Field
    }
}
