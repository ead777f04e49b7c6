/*
 * Exposes a list of KML features together with a title string.
 */
using System.Collections.Generic;
using IxdaVan;

namespace BriteTra.Executors.Kml
{
  interface IKmlContainer
  {
    List<KmlFeature> Features { get; }
    string Title { get; }
  }
}
