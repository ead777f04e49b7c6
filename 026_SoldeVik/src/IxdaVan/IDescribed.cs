/*
 * Contract for objects that carry a readable and replaceable ItemDescriptor.
 */
namespace IxdaVan
{
  internal interface IDescribed
  {
    ItemDescriptor Descriptor { get; set; }
  }
}
