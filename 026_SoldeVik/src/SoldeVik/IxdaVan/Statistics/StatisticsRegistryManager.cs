/*
 * Decides when collected statistics are due to be sent, keeping the next due time (and, on reset,
 * the last check time) as 10-minute counts since 1970 local time in DWORD values under the current
 * user's SoldeVik\Statistics registry key. IsTimeToSend reads those values, seeding them on first
 * use, and the Update methods move the next due time forward after a send, a cancel or an error. A
 * testing-mode flag under SoldeVik\General shortens every period. All registry access takes the
 * same lock, which is re-entrant for the nested calls made while it is held.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32;
using SoldeVik.IxdaVan.Logging;

namespace SoldeVik.IxdaVan.Statistics
{
	[Serializable]
	public sealed class StatisticsRegistryManager
	{
		private const string LastCheckingTimeKey = "LastCheckingTime";
		private const string NextCheckingTimeKey = "NextCheckingTime";
		private const string EnableTestingModeKey = "EnableTestingMode";

		private readonly object _syncObject = new object();

		private readonly TimeSpan _sendingPeriod = new TimeSpan(30, 0, 0, 0); //TestingMode - true: 1 hour
		private readonly TimeSpan _sendingPeriodAfterError = new TimeSpan(3, 0, 0, 0); //TestingMode - true: 5 min

		private TimeSpan SendingPeriod
		{
			get
			{
				return IsTestingMode ? new TimeSpan(0, 1, 0, 0) : _sendingPeriod;
			}
		}

		private TimeSpan SendingPeriodAfterError
		{
			get
			{
				return IsTestingMode ? new TimeSpan(0, 0, 5, 0) : _sendingPeriodAfterError;
			}
		}

		internal bool IsTestingMode
		{
			get
			{
				try
				{
					lock (_syncObject)
					{
						// Any missing key or value, or any exception, yields false. A nonzero
						// DWORD converts to true.
						var key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoldeVik\\General", RegistryKeyPermissionCheck.ReadSubTree);
						try
						{
							if (key != null)
							{
								var rawValue = key.GetValue(EnableTestingModeKey);
								if (rawValue != null)
								{
									return Convert.ToBoolean(rawValue);
								}
							}
						}
						finally
						{
							key?.Dispose();
						}
					}
				}
				catch (Exception)
				{
					// ignored
				}

				return false;
			}
		}

		/// <summary>
		/// The next due time is always set to now plus the period. The last check time is written
		/// only when reset is true.
		/// </summary>
		private void SaveTimesToRegistry(TimeSpan time, bool reset = false)
		{
			lock (_syncObject)
			{
				var lrKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoldeVik\\Statistics", RegistryKeyPermissionCheck.ReadWriteSubTree);
				try
				{
					if (lrKey != null)
					{
						var now = DateTime.Now;

						if (reset)
						{
							lrKey.SetValue(LastCheckingTimeKey, ConvertToRegistryFormat(now), RegistryValueKind.DWord);
						}

						lrKey.SetValue(NextCheckingTimeKey, ConvertToRegistryFormat(now.Add(time)), RegistryValueKind.DWord);
					}
				}
				finally
				{
					lrKey?.Dispose();
				}
			}
		}

		/// <summary>
		/// The stored count is measured from a Local-kind epoch, so other kinds are converted
		/// first. An Unspecified value is treated as UTC here.
		/// </summary>
		public void WriteNextCheckingTimeToRegistry(DateTime nextDateTime)
		{
			lock (_syncObject)
			{
				if (nextDateTime.Kind != DateTimeKind.Local)
				{
					nextDateTime = nextDateTime.ToLocalTime();
				}

				var lrKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoldeVik\\Statistics", RegistryKeyPermissionCheck.ReadWriteSubTree);
				try
				{
					if (lrKey != null)
					{
						lrKey.SetValue(NextCheckingTimeKey, ConvertToRegistryFormat(nextDateTime), RegistryValueKind.DWord);
					}
				}
				finally
				{
					lrKey?.Dispose();
				}
			}
		}

		/// <summary>
		/// The cast binds to TotalSeconds before the integer division, so the result is whole
		/// 10-minute steps. For example, 01:25 on 1 Jan 1970 is 5100 s, which becomes 8 and reads
		/// back as 01:20.
		/// </summary>
		private int ConvertToRegistryFormat(DateTime dateTime)
		{
			return (int)(dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local)).TotalSeconds / 600;
		}

		private DateTime ConvertFromRegistryFormat(int registryValue)
		{
			return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Local).AddSeconds(registryValue*600);
		}

		public bool IsSendingEnabled
		{
			get
			{
				try
				{
					return true;
				}
				catch (Exception ex)
				{
					Logger.Error(ex, "StatisticsSettings.IsEnabled()");
				}

				return true;
			}
		}

		/// <summary>
		/// Returns false when the key cannot be opened or an exception is logged.
		/// </summary>
		public bool IsTimeToSend()
		{
			object lrParam1 = null;
			object lrParam2 = null;
			lock (_syncObject)
			{
				try
				{
					lock (_syncObject)
					{
						var key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\SoldeVik\\Statistics", RegistryKeyPermissionCheck.ReadWriteSubTree);
						try
						{
							if (key != null)
							{
								lrParam1 = key.GetValue(LastCheckingTimeKey);
								lrParam2 = key.GetValue(NextCheckingTimeKey);

								// On first use the next time is seeded one period ahead and read
								// back. The last time is written only if it is also absent.
								if (lrParam2 == null)
								{
									SaveTimesToRegistry(SendingPeriod, lrParam1 == null);
									lrParam2 = key.GetValue(NextCheckingTimeKey);
								}

								var nextSendingTime = 0;
								// An unparsable value leaves 0, the epoch, which lies in the past
								// and so reports sending as due.
								int.TryParse(Convert.ToString(lrParam2, System.Globalization.NumberFormatInfo.InvariantInfo), System.Globalization.NumberStyles.Integer, System.Globalization.NumberFormatInfo.InvariantInfo, out nextSendingTime);
								var nextDateTime = ConvertFromRegistryFormat(nextSendingTime);

								// A next time more than two months ahead is treated as due.
								if (nextDateTime > DateTime.Now.AddMonths(2))
								{
									return true;
								}

								if (IsTestingMode)
								{
									return true;
								}

								return DateTime.Now >= nextDateTime;
							}

							// Reached only when the key could not be opened. Sending is reported
							// as not due.
							SaveTimesToRegistry(SendingPeriod, true);
						}
						finally
						{
							key?.Dispose();
						}
					}
				}
				catch (Exception exception)
				{
					Logger.Error(exception, "StatisticsManager.IsTimeToSend(TimeSpan sendingPeriod)");
				}
			}

			return false;
		}

		public void UpdateAfterSending()
		{
			SaveTimesToRegistry(SendingPeriod, true);
		}

		public void UpdateAfterCancel()
		{
			// Pushes the next time out a full period but leaves the last check time unchanged.
			SaveTimesToRegistry(SendingPeriod, false);
		}

		public void UpdateAfterError()
		{
			SaveTimesToRegistry(SendingPeriodAfterError, false);
		}
	}
}
