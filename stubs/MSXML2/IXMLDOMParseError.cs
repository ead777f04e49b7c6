// Stand-in for the MSXML 3.0 COM library's IXMLDOMParseError (MSXML2): the last load's error, 0 when it parsed.
namespace MSXML2
{
    public interface IXMLDOMParseError
    {
        int errorCode { get; }
        string reason { get; }
    }
}
