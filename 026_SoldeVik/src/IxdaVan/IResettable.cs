/*
 * Anything that can be returned to its initial state through a single Reset call.
 */
namespace IxdaVan
{
    public interface IResettable
    {
        void Reset();
    }
}
