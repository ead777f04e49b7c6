/*
 * Defines small internal flag and state enumerations plus two plain structs, with no behavior.
 */
namespace IxdaVan
{
    /// <summary>
    /// Values are distinct powers of two, so they combine with bitwise OR; None (zero) means no
    /// flag set.
    /// </summary>
    internal enum FilterFlags
    {
        None = 0,
        Primary = 1,
        Secondary = 2,
        Tertiary = 4
    }
    internal enum PlaybackState
    {
        Idle,
        Starting,
        Running,
        Stopping,
        Stopped
    }
    internal enum SlotState
    {
        Empty,
        Loaded,
        Pending,
        Failed
    }
    /// <summary>
    /// A default instance has State Empty, the zero value, and a null Value.
    /// </summary>
    internal struct SlotEntry
    {
        public SlotState State;
        public object Value;
    }
    internal struct Position
    {
        public int X, Y;
    }
}
