/*
 * Serializable set of property value kinds, numbered implicitly from String at zero.
 */
using System;

namespace BriteTra.MxdInfo
{
  [Serializable]
  public enum MxdInfoPropertyType
  {
    String,
    Bool,
    Int,
    Double,
    DefinitionQuery,
    GeomtryType,
    Extent,
    EsriUnits,
    Custom,
    Scale
  }
}
