// Stand-in for the MSXML 3.0 COM library's IXSLProcessor (MSXML2): runs its template on the input document;
// the output is the result as text.
namespace MSXML2
{
    public interface IXSLProcessor
    {
        object input { get; set; }
        object output { get; }
        bool transform();
    }
}
