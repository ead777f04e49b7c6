// Stand-in for the MSXML 3.0 COM library's IXMLDOMNode (MSXML2), which cannot be had here: the node a template
// takes its stylesheet from, kept as a System.Xml document.
namespace MSXML2
{
    public interface IXMLDOMNode
    {
        System.Xml.XmlDocument Document { get; }
    }
}
