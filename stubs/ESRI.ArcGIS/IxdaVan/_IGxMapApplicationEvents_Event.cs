// Stand-in for the COM event interface IxdaVan._IGxMapApplicationEvents_Event of the host's type library (map application events), which _IGxMapApplicationEvents_EventProvider implements; the suite subscribes to none of its events.
namespace IxdaVan
{
    public interface _IGxMapApplicationEvents_Event
    {
    }
}
