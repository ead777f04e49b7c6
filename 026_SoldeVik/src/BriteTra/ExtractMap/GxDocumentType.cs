/*
 * Three document-kind codes numbered zero to two; GxMXDDocumentType is default.
 */
namespace BriteTra.ExtractMap
{
  public enum GxDocumentType
  {
    GxMXDDocumentType = 0,
    GxGLDocumentType = 1,
    GxMPKDocumentType = 2,
  }
}
