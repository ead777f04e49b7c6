/*
 * Exposes status flags and commands for one table-of-contents element in a tree. A plain layer
 * judges its own data source, while a group layer reports true if any of its SourceChildren does,
 * which makes the check recursive through nested groups. Each command is built on first access and
 * cached in a field, so every later read returns the same instance. The change and stop-searching
 * commands first run an inline license check that throws on failure; only after it passes do they
 * add one to a statistics counter for the change-datasources tool and then run their action.
 */
using System;
using System.Linq;
using System.Windows.Input;
using static SoldeVik.Common.Licensing.License;
using SoldeVik.IxdaVan.Core.Utilities;
using SoldeVik.IxdaVan.Statistics;
using SoldeVik.IxdaVan.Tools;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.View;
using IxdaVan;

namespace SoldeVik.IxdaVan.UI.ViewModel
{
  /// <summary>
  /// TOC view model for element.
  /// </summary>
  public sealed partial class XtCdTocElement : XtBaseVM, IDisposable, ITreeModel, IDispatcherHolder
  {
    /// <summary>
    /// Gets a value indicating whether item needs fix or not.
    /// </summary>
    public bool NeedFix
    {
      get
      {
        // A leaf layer needs fixing only when its data source state is Invalid.
        if (!IsGroupLayer)
          return DataSourceState == XtDataSourceStateType.Invalid;

        // An empty group gives false, since Any over no children is false.
        return SourceChildren.Any(child => child.NeedFix);
      }
    }

    /// <summary>
    /// Gets a value indicating whether item needs reset or not.
    /// </summary>
    public bool NeedReset
    {
      get
      {
        if (!IsGroupLayer)
        {
          // Because && binds tighter than ||, the data source is flagged when its path differs
          // from the original recorded in ChangesHistory, or when _fullPath is set and differs
          // from it; a null DataSource always yields false.
          if (DataSource != null &&
              (DataSource.FullPath != ChangesHistory.OriginalDataSource.FullPath ||
               _fullPath != null &&
               DataSource.FullPath != _fullPath))
          {
            return true;
          }

          return false;
        }

        // As with NeedFix, a group asks each child in turn and stops at the first one that needs a
        // reset.
        return SourceChildren.Any(child => child.NeedReset);
      }
    }

    /// <summary>
    /// Gets fixing command.
    /// </summary>
    public ICommand FixCommand => _fixCommand ?? (_fixCommand = new RelayCommand(async _ => await FixAsync()));

    /// <summary>
    /// Gets change command.
    /// </summary>
    public ICommand ChangeCommand => _changeCommand ?? (_changeCommand = new RelayCommand(_ =>
    {
      #region Protection

      // When the license is bound to a host, a missing host ID or one that differs from this
      // machine's code throws before any date checks run.
      if (TimeLimitedLicense.Lic.NeedHostID)
      {
        if (!TimeLimitedLicense.Lic.HostID.HasValue ||
                TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
          throw new CastMismatchError();
      }

      switch (TimeLimitedLicense.Lic.UsageType)
      {
        case ObriNo.Licensing.Core.LicenseUsageType.None:
          throw new NullTargetError();

        case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
        case ObriNo.Licensing.Core.LicenseUsageType.Trial:
          // A window of valid use is built here: activation starts at the protection date, or at
          // the earliest DateTime if there is none, and only moves later, while expiration starts
          // at the latest DateTime and only moves earlier.
          DateTime creation = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
          DateTime activation = DateTime.MinValue;
          DateTime expiration = DateTime.MaxValue;

          if (activation < creation)
            activation = creation;

          if (TimeLimitedLicense.Lic.CreationDate != null)
          {
            if (activation < (DateTime)TimeLimitedLicense.Lic.CreationDate)
              activation = (DateTime)TimeLimitedLicense.Lic.CreationDate;
          }

          // For example, with an activation date on day 5 and an activation limit of 10,
          // expiration drops to day 15, and activation moves up to day 5 if it was earlier.
          if (TimeLimitedLicense.Lic.ActivationDate != null)
          {
            if (activation < (DateTime)TimeLimitedLicense.Lic.ActivationDate)
              activation = (DateTime)TimeLimitedLicense.Lic.ActivationDate;

            if (TimeLimitedLicense.Lic.ActivationLimit != null)
            {
              if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
              {
                if (expiration > ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                  expiration = ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
              }
            }
          }

          // The fixed expiration date only counts when the license also has UseExpirationDate set.
          if (TimeLimitedLicense.Lic.ExpirationDate != null &&
              TimeLimitedLicense.Lic.UseExpirationDate)
          {
            if (expiration > (DateTime)TimeLimitedLicense.Lic.ExpirationDate)
              expiration = (DateTime)TimeLimitedLicense.Lic.ExpirationDate;
          }

          // A day limit counts from the creation value computed above, not from activation:
          // creation on day 0 with a limit of 30 caps expiration at day 30, so with the example
          // above day 15 is kept as the earlier cap.
          if (TimeLimitedLicense.Lic.DayLimit != null)
          {
            if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
            {
              if (expiration > creation.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                expiration = creation.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
            }
          }

          // The one-day margin accepts an activation time up to 24 hours after the current UTC
          // time, while any moment after expiration fails.
          TimeSpan margin = new TimeSpan(1, 0, 0, 0);
          DateTime now = DateTime.Now;
          DateTime utc = now.ToUniversalTime();
          if (activation > utc + margin || utc > expiration)
            throw new AllocationFailure();

          if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
            throw new UnsupportedOperation();
          break;

        // A subscription with no days-left value passes unchecked; otherwise, once regular time
        // has run out, the extra days decide, and the check throws only when both are used up or
        // the extra value is absent.
        case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
          if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
            break;

          TimeSpan daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
          if (daysLeft.TotalSeconds <= 0)
          {
            if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
              throw new NullReferenceException();

            daysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
            if (daysLeft.TotalSeconds <= 0)
              throw new NullReferenceException();
          }
          break;

        default:
          throw new MemberLookupError();
      }
      #endregion

      // The counter is raised only after every license check has passed, so refused attempts are
      // not counted.
      StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.Change, 1);

      // The change action runs last, once per accepted invocation.
      Change();
    }));

    /// <summary>
    /// Gets stop searching command.
    /// </summary>
    public ICommand StopSearchingCommand => _stopSearchingCommand ??
                                            (_stopSearchingCommand = new RelayCommand(_ =>
    {
      #region Protection

      // This is the same host binding check as in the change command, with different exception
      // types thrown.
      if (TimeLimitedLicense.Lic.NeedHostID)
      {
        if (!TimeLimitedLicense.Lic.HostID.HasValue ||
                TimeLimitedLicense.Lic.HostID.Value != MachineIdentity.MachineCode)
          throw new SystemFault();
      }

      // The usage-type switch repeats the change command's window and subscription rules step for
      // step; a change to one copy has to be made in the other as well.
      switch (TimeLimitedLicense.Lic.UsageType)
      {
        case ObriNo.Licensing.Core.LicenseUsageType.None:
          throw new MemberAccessException();

        case ObriNo.Licensing.Core.LicenseUsageType.Perpetual:
        case ObriNo.Licensing.Core.LicenseUsageType.Trial:
          DateTime creation = TimeLimitedLicense.Lic.ProtectionData.ProtectionDate ?? new DateTime(1, 1, 1);
          DateTime activation = DateTime.MinValue;
          DateTime expiration = DateTime.MaxValue;

          if (activation < creation)
            activation = creation;

          if (TimeLimitedLicense.Lic.CreationDate != null)
          {
            if (activation < (DateTime)TimeLimitedLicense.Lic.CreationDate)
              activation = (DateTime)TimeLimitedLicense.Lic.CreationDate;
          }

          if (TimeLimitedLicense.Lic.ActivationDate != null)
          {
            if (activation < (DateTime)TimeLimitedLicense.Lic.ActivationDate)
              activation = (DateTime)TimeLimitedLicense.Lic.ActivationDate;

            if (TimeLimitedLicense.Lic.ActivationLimit != null)
            {
              if (TimeLimitedLicense.Lic.ActivationLimit.Value > 0)
              {
                if (expiration > ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value))
                  expiration = ((DateTime)TimeLimitedLicense.Lic.ActivationDate).AddDays(TimeLimitedLicense.Lic.ActivationLimit.Value);
              }
            }
          }

          if (TimeLimitedLicense.Lic.ExpirationDate != null &&
              TimeLimitedLicense.Lic.UseExpirationDate)
          {
            if (expiration > (DateTime)TimeLimitedLicense.Lic.ExpirationDate)
              expiration = (DateTime)TimeLimitedLicense.Lic.ExpirationDate;
          }

          if (TimeLimitedLicense.Lic.DayLimit != null)
          {
            if (TimeLimitedLicense.Lic.DayLimit.Value > 0)
            {
              if (expiration > creation.AddDays(TimeLimitedLicense.Lic.DayLimit.Value))
                expiration = creation.AddDays(TimeLimitedLicense.Lic.DayLimit.Value);
            }
          }

          TimeSpan margin = new TimeSpan(1, 0, 0, 0);
          DateTime now = DateTime.Now;
          DateTime utc = now.ToUniversalTime();
          // Same test as before: fail if activation lies more than a day after now in UTC or now
          // is past expiration.
          if (activation > utc + margin || utc > expiration)
            throw new OutOfMemoryException();

          if (TimeLimitedLicense.Lic.UsageType == ObriNo.Licensing.Core.LicenseUsageType.None)
            throw new Exception();
          break;

        case ObriNo.Licensing.Core.LicenseUsageType.Subscription:
          if (TimeLimitedLicense.Lic.DaysLeftByUsageType == null)
            break;

          TimeSpan daysLeft = TimeLimitedLicense.Lic.DaysLeftByUsageType.Value;
          if (daysLeft.TotalSeconds <= 0)
          {
            if (TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType == null)
              throw new MemberAccessException();

            daysLeft = TimeLimitedLicense.Lic.ExtraDaysLeftByUsageType.Value;
            if (daysLeft.TotalSeconds <= 0)
              throw new MemberAccessException();
          }
          break;

        default:
          throw new OutOfMemoryException();
      }


      // Unlike the change command, the counter is raised inside the protection region, but it
      // still follows every check and comes before the action.
      StatisticsRegistry.IncrementValue(XtSingleton<XtChangeDatasourcesTool>.Instance.Name, StatisticsPropertyType.StopSearch, 1);
      #endregion
      // Stopping the search runs only when the checks above have not thrown.
      StopSearching();
    }));

    /// <summary>
    /// Gets search command.
    /// </summary>
    public ICommand SearchCommand => _searchCommand ?? (_searchCommand = new RelayCommand(async _ => await SearchAsync()));

    /// <summary>
    /// Gets apply-to command.
    /// </summary>
    public ICommand ApplyToCommand => _applyToCommand ?? (_applyToCommand = new RelayCommand(async toc => await ApplyDataSourceAsync((XtCdTocElement)toc)));
  }
}
