namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the FocusMapChanged event</summary>
    /// <param name="sender">The sender of the event.</param>
    public delegate void FocusMapChangedEventHandler(object sender);
}
