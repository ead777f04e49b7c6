/*
 * Plain data types: a run-state enum, a value-kind tag, a tagged payload struct, and an integer
 * X/Y point.
 */
namespace IxdaVan
{
	internal enum Status2
	{
		Idle,
		Running,
		Paused,
		Stopped,
		Failed
	}

	internal enum ValueKind
	{
		Empty,
		Integer,
		Text,
		Reference
	}

	internal struct TaggedValue
	{
		public ValueKind Kind;

		public object Payload;
	}

	internal struct Point
	{
		public int X;

		public int Y;
	}
}
