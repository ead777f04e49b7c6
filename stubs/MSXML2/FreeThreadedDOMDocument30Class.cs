// Stand-in for the MSXML 3.0 COM library's FreeThreadedDOMDocument30 (MSXML2): the same document as DOMDocument30Class.
namespace MSXML2
{
    public class FreeThreadedDOMDocument30Class : DOMDocument30Class
    {
    }
}
