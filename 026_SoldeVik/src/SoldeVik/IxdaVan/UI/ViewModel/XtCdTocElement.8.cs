/*
 * Three parameterless UI handlers on a tree view model, two of which gate a search behind a check
 * of the current time-limited license. Each search handler first checks that the license is bound
 * to this machine when binding is required. It then checks either a computed validity window or
 * the remaining subscription days. Any failed check throws before the statistic is counted or the
 * search starts. On success it counts a statistic and calls the three-argument Search overload,
 * differing only in its first argument. The third handler counts a statistic and hands its
 * argument to ApplyTo.
 */
using System;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;
using ObriNo.Licensing.Core;
using TimeLimitedLicense = SoldeVik.Common.Licensing.License.TimeLimitedLicense;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
	public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
	{
		/// <summary>
		/// Runs a search with first argument false after the license checks pass, counting it under
		/// the Fix statistic.
		/// </summary>
		private async void SearchOnce()
		{
			// When host binding is required, a missing HostID fails just like a mismatched one.
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostID = TimeLimitedLicense.Lic.HostID;
				if (!hostID.HasValue || hostID.Value != MachineIdentity.MachineCode)
				{
					throw new MemberAccessException();
				}
			}

			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
				{
					// A missing protection date becomes year 1, the same as DateTime.MinValue, so
					// it leaves validFrom unchanged. It does still serve as the base for DayLimit
					// below.
					DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
					DateTime date = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
					// The window starts fully open and is then narrowed. validFrom becomes the
					// latest of the protection, creation and activation dates, and validTo becomes
					// the earliest of the limits that apply.
					DateTime validFrom = DateTime.MinValue;
					DateTime validTo = DateTime.MaxValue;
					if (validFrom < date)
					{
						validFrom = date;
					}

					DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
					if (creationDate.HasValue && validFrom < creationDate.Value)
					{
						validFrom = creationDate.Value;
					}

					DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
					if (activationDate.HasValue)
					{
						if (validFrom < activationDate.Value)
						{
							validFrom = activationDate.Value;
						}
						int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
						if (activationLimit.HasValue && activationLimit.Value > 0)
						{
							// For example, an activation date A with ActivationLimit 30 caps
							// validTo at A plus 30 days, unless a later limit is earlier.
							DateTime activationEnd = activationDate.Value.AddDays((double)activationLimit.Value);
							if (validTo > activationEnd)
							{
								validTo = activationEnd;
							}
						}
					}

					DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
					// The expiration date counts only when UseExpirationDate is set.
					if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate && validTo > expirationDate.Value)
					{
						validTo = expirationDate.Value;
					}

					int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
					if (dayLimit.HasValue && dayLimit.Value > 0)
					{
						// DayLimit counts from the protection date, not from activation. With no
						// protection date, any positive DayLimit ends the window within the
						// calendar's first years, so the check below fails.
						DateTime dayLimitEnd = date.AddDays((double)dayLimit.Value);
						if (validTo > dayLimitEnd)
						{
							validTo = dayLimitEnd;
						}
					}

					// A one-day allowance lets a window that starts up to a day ahead of now still
					// pass. For example, validFrom twelve hours after now is accepted, but thirty
					// hours after is not.
					TimeSpan referenceTimeSpan = new TimeSpan(1, 0, 0, 0);
					DateTime utcNow = DateTime.Now.ToUniversalTime();
					if (validFrom > utcNow + referenceTimeSpan || utcNow > validTo)
					{
						throw new InvalidCastException();
					}
					if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
					{
						throw new GenericFailure();
					}
					break;
				}
				case LicenseUsageType.Subscription:
				{
					// A null day count passes. A count of zero or below passes only if the
					// extra-days grace period is present and positive.
					TimeSpan? daysLeftByUsageType = TimeLimitedLicense.Lic.DaysLeftByUsageType;
					if (daysLeftByUsageType.HasValue && daysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						TimeSpan? extraDaysLeftByUsageType = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
						if (!extraDaysLeftByUsageType.HasValue || extraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
						{
							throw new MissingReferenceError();
						}
					}
					break;
				}
				case LicenseUsageType.None:
					throw new MemberAccessDenied();
				default:
					throw new NotSupportedException();
			}

			StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Fix, 1);
			await Search(false, null, null);
		}

		/// <summary>
		/// Applies the same checks as SearchOnce, but throws different exception types, counts the
		/// Search statistic and passes true as the first argument.
		/// </summary>
		private async void Search()
		{
			if (TimeLimitedLicense.Lic.NeedHostID)
			{
				int? hostID = TimeLimitedLicense.Lic.HostID;
				if (!hostID.HasValue || hostID.Value != MachineIdentity.MachineCode)
				{
					throw new NotSupportedException();
				}
			}

			switch (TimeLimitedLicense.Lic.UsageType)
			{
				case LicenseUsageType.Perpetual:
				case LicenseUsageType.Trial:
				{
					DateTime? protectionDate = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate;
					DateTime date = protectionDate.HasValue ? protectionDate.Value : new DateTime(1, 1, 1);
					DateTime validFrom = DateTime.MinValue;
					DateTime validTo = DateTime.MaxValue;
					if (validFrom < date)
					{
						validFrom = date;
					}

					DateTime? creationDate = TimeLimitedLicense.Lic.CreationDate;
					if (creationDate.HasValue && validFrom < creationDate.Value)
					{
						validFrom = creationDate.Value;
					}

					DateTime? activationDate = TimeLimitedLicense.Lic.ActivationDate;
					if (activationDate.HasValue)
					{
						if (validFrom < activationDate.Value)
						{
							validFrom = activationDate.Value;
						}
						int? activationLimit = TimeLimitedLicense.Lic.ActivationLimit;
						if (activationLimit.HasValue && activationLimit.Value > 0)
						{
							DateTime activationEnd = activationDate.Value.AddDays((double)activationLimit.Value);
							if (validTo > activationEnd)
							{
								validTo = activationEnd;
							}
						}
					}

					DateTime? expirationDate = TimeLimitedLicense.Lic.ExpirationDate;
					if (expirationDate.HasValue && TimeLimitedLicense.Lic.UseExpirationDate && validTo > expirationDate.Value)
					{
						validTo = expirationDate.Value;
					}

					int? dayLimit = TimeLimitedLicense.Lic.DayLimit;
					if (dayLimit.HasValue && dayLimit.Value > 0)
					{
						DateTime dayLimitEnd = date.AddDays((double)dayLimit.Value);
						if (validTo > dayLimitEnd)
						{
							validTo = dayLimitEnd;
						}
					}

					TimeSpan referenceTimeSpan = new TimeSpan(1, 0, 0, 0);
					DateTime utcNow = DateTime.Now.ToUniversalTime();
					if (validFrom > utcNow + referenceTimeSpan || utcNow > validTo)
					{
						throw new InvalidStateError();
					}
					if (TimeLimitedLicense.Lic.UsageType == LicenseUsageType.None)
					{
						throw new NotSupportedException();
					}
					break;
				}
				case LicenseUsageType.Subscription:
				{
					TimeSpan? daysLeftByUsageType = TimeLimitedLicense.Lic.DaysLeftByUsageType;
					if (daysLeftByUsageType.HasValue && daysLeftByUsageType.Value.TotalSeconds <= 0.0)
					{
						TimeSpan? extraDaysLeftByUsageType = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType;
						if (!extraDaysLeftByUsageType.HasValue || extraDaysLeftByUsageType.Value.TotalSeconds <= 0.0)
						{
							throw new NotSupportedException();
						}
					}
					break;
				}
				case LicenseUsageType.None:
					throw new UnknownFailure();
				default:
					throw new NullValueError();
			}

			StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Search, 1);
			await Search(true, null, null);
		}

		/// <summary>
		/// The argument is cast with as, so anything other than an XtCdTocControlVM reaches ApplyTo
		/// as null.
		/// </summary>
		private async void OnLoaded(object d)
		{
			StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.ApplyTo, 1);
			await ApplyTo(d as XtCdTocControlVM);
		}
	}
}
