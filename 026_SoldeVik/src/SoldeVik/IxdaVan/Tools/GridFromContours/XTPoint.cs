/*
 * Pair of doubles with sequential layout packed to eight bytes, made visible to COM for interop.
 */
using System.Runtime.InteropServices;

namespace SoldeVik.IxdaVan.Tools.GridFromContours
{
	[ComVisible(true),
	 Guid("4AF172A4-C112-40F0-9F36-601EBE6DF492"),
	 StructLayout(LayoutKind.Sequential, Pack = 8)]
	public struct XTPoint
	{
		public double X;
		public double Y;
	}
}
