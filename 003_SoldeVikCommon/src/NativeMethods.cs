using System;
using System.Runtime.InteropServices;

using ObriNo.Licensing.Core;
using SoldeVik.Utils.Logging;


namespace SoldeVik.Common
{
	/// <summary>
	/// Provides access to IxdaVan native functions.
	/// </summary>
	public class NativeMethods
	{
		[DllImport("IxdaVan.dll")]
		private static extern IntPtr CountCommand(IntPtr command);

		[DllImport("IxdaVan.dll")]
		private static extern bool CheckTimeLimitedLicence();

		[DllImport("IxdaVan.dll")]
		private static extern bool CheckTimeLimitedLicenceSilent();

		[DllImport("gdi32.dll")]
		internal static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// The high-order word of a value.
		/// </summary>
		internal static int HiWord(int value)
		{
			return (value >> 16) & 0xFFFF;
		}

		/// <summary>
		/// The low-order word of a value.
		/// </summary>
		internal static int LoWord(int value)
		{
			return value & 0xFFFF;
		}

		/// <summary>
		/// Register the usage count of a command.
		/// </summary>
		/// <param name="name">The name of the command.</param>
		public static void CountCommandClick(string name)
		{
			// The BSTR is freed in the finally block whether or not the native call succeeds.
			IntPtr bstr = Marshal.StringToBSTR(name);
			try
			{
				// Failures are only logged, so counting never stops the command. The returned
				// pointer is ignored.
				CountCommand(bstr);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, "CountCommandClick - {0}", name);
			}
			finally
			{
				Marshal.FreeBSTR(bstr);
			}
		}

		/// <summary>
		/// Check current license and returns true if user is valid, otherwise return false.
		/// </summary>
		public static bool CheckLicense()
		{
			try
			{
				// Any exception, including a missing native library, counts as unlicensed.
				if (!CheckTimeLimitedLicence()) return false;
			}
			catch { return false; }

			return true;
		}

		/// <summary>
		/// Check current license silently and returns true if user is valid, otherwise return false.
		/// Silent checking dose not report errors to the user.
		/// </summary>
		public static bool CheckLicenseSilent()
		{
			try
			{
				// This is the same rule as CheckLicense: any exception counts as unlicensed.
				if (!CheckTimeLimitedLicenceSilent()) return false;
			}
			catch { return false; }

			return true;
		}
	}
}
