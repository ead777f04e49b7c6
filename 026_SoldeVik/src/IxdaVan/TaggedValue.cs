/*
 * Pairs a ValueKind tag with a boxed object value in one struct.
 */
namespace IxdaVan
{
  internal struct TaggedValue
  {
    public ValueKind Kind;
    public object Value;
  }
}
