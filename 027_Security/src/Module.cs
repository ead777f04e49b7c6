/// <summary>
/// Holds a single method that returns its integer argument unchanged.
/// </summary>
class Module
{
    public static int Identity(int value)
    {
        return value;
    }
}
