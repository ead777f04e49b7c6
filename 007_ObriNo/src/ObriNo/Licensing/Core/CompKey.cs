/*
 * Holds a byte array key, exposed read-only.
 */
namespace ObriNo.Licensing.Core

{
    public class CompKey

    {

public byte[] Key { get; }

    }

}
