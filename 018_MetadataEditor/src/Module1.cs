internal partial class Module1
{
    /// <summary>
    /// Returns the given int unchanged, so zero, negatives and extremes round-trip exactly.
    /// </summary>
    public static int PassThrough(int value)
    {
        return value;
    }
}
