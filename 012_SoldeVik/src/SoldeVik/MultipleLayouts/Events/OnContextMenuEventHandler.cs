namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the OnContextMenu event</summary>
    /// <param name="sender">The object that sent this event.</param>
    /// <param name="x">X coordinate of the mouse down event.</param>
    /// <param name="y">Y coordinate of the mouse down event.</param>
    /// <param name="handled">true if the event was handled.</param>
    public delegate void OnContextMenuEventHandler(object sender, int x, int y, out bool handled);
}
