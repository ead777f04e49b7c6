namespace IxdaVan
{
    // Declared in Interfaces.cs too, which waits (its other interfaces need trees not yet built);
    // this file goes when Interfaces.cs comes in.
    public interface IValueHolder
    {
        void SetValue(object value);
        object Value { get; }
    }
}
