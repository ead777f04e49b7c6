/*
 * Delegate that maps any item to a string label for it.
 */
namespace IxdaVan
{
    public delegate string LabelProvider(object item);
}
