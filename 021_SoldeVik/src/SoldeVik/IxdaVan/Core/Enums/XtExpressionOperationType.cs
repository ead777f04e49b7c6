/*
 * Names the logical operator, And or Or, that joins expression parts. Each member is tagged with
 * localized display and description keys.
 */
using System;
using SoldeVik.Utils.Configurator.Attributes;
using SoldeVik.IxdaVan.Core.Properties;
namespace SoldeVik.IxdaVan.Core.Enums
{
    [Serializable]
    public enum XtExpressionOperationType
    {
        /// <summary>
        /// And is value 0, so an unset operation falls back to And.
        /// </summary>
        [DisplayNameLocalizable(typeof(EnumRes), "XtExpressionOperationType_And_DisplayName"),DescriptionLocalizable(typeof(EnumRes), "XtExpressionOperationType_And_Description")]
        And,
        [DisplayNameLocalizable(typeof(EnumRes), "XtExpressionOperationType_Or_DisplayName"),DescriptionLocalizable(typeof(EnumRes), "XtExpressionOperationType_Or_Description")]
        Or
    }
}
