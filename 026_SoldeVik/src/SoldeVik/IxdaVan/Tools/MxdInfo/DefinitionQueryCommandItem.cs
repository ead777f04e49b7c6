/*
 * Command item that passes the same localized resource string as both of its base constructor
 * arguments.
 */
namespace SoldeVik.IxdaVan.Tools.MxdInfo
{
    using SoldeVik.IxdaVan.Tools.Properties;

    internal class DefinitionQueryCommandItem : DefinitionQueryItem
    {
        public DefinitionQueryCommandItem() : base(Resources.LocalizedText2512, Resources.LocalizedText2512)
        {
        }
    }
}
