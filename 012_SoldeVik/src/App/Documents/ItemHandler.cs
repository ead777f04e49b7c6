/*
 * Handler signature taking a sender and typed collection-changed event arguments.
 */
namespace App.Documents
{
    internal delegate void ItemHandler<T>(object sender, CollectionChangedEventArgs<T> e);
}
