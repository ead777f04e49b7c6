namespace SoldeVik.MultipleLayouts.Events
{
    /// <summary>Defines the prototype of the event handler that manages the ActiveViewChanged event</summary>
    /// <param name="sender">The sender of the event.</param>
    public delegate void ActiveViewChangedEventHandler(object sender);
}
