/*
 * Contract for a settable layer name that also exposes a change event.
 */
using System;

namespace BriteTra.LayerProperties.Interfaces
{
  public interface ILayerDisplayName
  {
    string Name { get; set; }
    event EventHandler<EventArgs> DisplayNameChanged;
  }
}
