namespace App.Holders
{
	/// <summary>
	/// A node of a native call description: ParseState points at its target, NativeCallInfo holds
	/// one per parameter and one for the return type. Nothing reads a member of it.
	/// </summary>
	internal sealed class ResourceNode
	{
	}
}
