// Stand-in for the COM event interface IxdaVan._ICatalogTabEvents_Event of the host's type library (catalog tab events), which _ICatalogTabEvents_EventProvider implements; the suite subscribes to none of its events.
namespace IxdaVan
{
    public interface _ICatalogTabEvents_Event
    {
    }
}
