/*
 * Delegate that tests any object and answers true or false.
 */
namespace IxdaVan
{
    public delegate bool ObjectPredicate(object item);
}
