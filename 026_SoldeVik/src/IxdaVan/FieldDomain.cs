namespace IxdaVan
{
    // Written (in no file): the common type of a field's domain as the identify attributes keep it, a RangeDomain or a
    // CodedValueDictionary (SubtypeCatalog, SubtypeFieldInfo).
    public interface FieldDomain
    {
    }

    // Written (in no file): the label of a coded-value domain's null entry (CodedValueDictionary), the grid's null text.
    internal static class DomainUtilities
    {
        internal static string GetNullValueLabel()
        {
            return global::AttributeTable.DisplayDefaults.NullText;
        }
    }
}
