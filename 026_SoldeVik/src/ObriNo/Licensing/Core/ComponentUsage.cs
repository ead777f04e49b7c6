/*
 * Whether a component is tied to a license, to maintenance, or to neither.
 */
namespace ObriNo.Licensing.Core;

public enum ComponentUsage
{
    None,
    License,
    Maintenance
}
