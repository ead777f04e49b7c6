/*
 * Kinds of token the HTML tokenizer reports, including end of stream.
 */
namespace IxdaVan
{
    internal enum ColumnKind
    {
        TagStart,
        EndTagStart,
        TagEnd,
        EmptyTagEnd,
        EqualSign,
        Name,
        AttributeValue,
        Text,
        Comment,
        EndOfStream,
    }
}
