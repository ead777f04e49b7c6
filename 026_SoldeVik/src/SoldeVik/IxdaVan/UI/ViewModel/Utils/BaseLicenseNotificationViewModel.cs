/*
 * Shared base for license notification view models and the command objects they expose. A subclass
 * sets _daysLeft and Commands in its constructor and supplies InformationHeader and
 * InformationText, calling FormatDaysLeft to build a header from a format string and a day count.
 * Each CommandViewModel carries a display name and builds its ICommand lazily through
 * CreateCommand. Most concrete commands open a HelpLinks target through OnlineResourceHelper.GoTo,
 * while the register command opens the license install dialog and closes the notification window
 * from its callback.
 */
using System;
using System.Globalization;
using System.Windows.Input;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.UI.Common;
using SoldeVik.IxdaVan.UI.Properties;
using SoldeVik.IxdaVan.UI.ViewModel.Utils;

namespace SoldeVik.IxdaVan.UI.ViewModel.Utils
{
    public abstract class BaseLicenseNotificationViewModel: XtBaseVM, IDisposable
    {
        /// <summary>
        /// Set by subclass constructors; it stays zero when a subclass never assigns it.
        /// </summary>
        protected int _daysLeft;

        public abstract string InformationHeader { get; }
        public abstract string InformationText { get; }

        /// <summary>
        /// Picks one of three day-phrase resources and passes it to formatString as the first
        /// format argument. Example: 1 uses Days1 as is, 3 formats Days24 with "3", and 12 formats
        /// Days with "12". Zero and negative counts also fall to the default branch, but the
        /// callers in these view models test for them before calling.
        /// </summary>
        protected string FormatDaysLeft(string formatString, int daysLeft)
        {
            string informationHeader = String.Empty;

            switch (daysLeft)
            {
                case 1:
                    informationHeader = String.Format(formatString, Resources.XtLicenseNotificationWindow_Days1);
                    break;
                case 2:
                case 3:
                case 4:
                    informationHeader = String.Format(formatString, String.Format(Resources.XtLicenseNotificationWindow_Days24, daysLeft.ToString(CultureInfo.CurrentCulture)));
                    break;
                default:
                {
                    informationHeader = String.Format(formatString, String.Format(Resources.XtLicenseNotificationWindow_Days, daysLeft.ToString(CultureInfo.CurrentCulture)));
                    break;
                }
            }
            return informationHeader;
        }

        /// <summary>
        /// The protected setter lets only subclasses assign the array.
        /// </summary>
        public CommandViewModel[] Commands { get; protected set; }

        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }
    }

    public abstract class CommandViewModel
    {
        private string _name;
        public string Name {
            get { return _name;  }
            set { _name = value;  }
        }

        private ICommand _command;
        public ICommand Command {
            // Created on first read and cached afterwards; if CreateCommand returns null, it is
            // called again on the next read.
            get { return _command ?? (_command = CreateCommand()); }
        }

        public abstract ICommand CreateCommand();    
    }
}

namespace IxdaVan
{
    internal sealed class PurchaseCommandViewModel : CommandViewModel
    {  
        public PurchaseCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_PurchaseButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {
            return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.PurchasePage));
        }
    }

    internal sealed class FreeCommandViewModel : CommandViewModel
    {
        public FreeCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_FreeButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {
            return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.FreePage));
        }
    }

    internal sealed class MySoldeVikCommandViewModel : CommandViewModel
    {
        public MySoldeVikCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_MySoldeVikButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {
            return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.AccountPage));
        }
    }

    internal sealed class GoToSiteCommandViewModel : CommandViewModel
    {
        public GoToSiteCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_GoToSite_DisplayName;
        }

        public override ICommand CreateCommand()
        {
            return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.OnlineResource));
        }
    }

    internal sealed class RegisterCommandViewModel : CommandViewModel
    {
        public RegisterCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_RegisterButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {            
            // The command parameter is expected to be the notification window. Any other value
            // leaves window null, in which case the dialog still opens but its callback does
            // nothing.
            return new RelayCommand(a => 
                {
                    var window = a as SoldeVik.IxdaVan.UI.View.XtLicenseNotificationWindow;
                    try
                    {
                        // The wait cursor covers only the synchronous part of OpenInstallDialog;
                        // the finally block restores it when that call returns or throws, not when
                        // the callback runs.
                        System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                        SoldeVik.Common.Licensing.License.TimeLimitedLicense.OpenInstallDialog(
                            (b) =>
                            {
                                if (window == null)
                                    return;
                                // The callback is checked against the window's dispatcher thread:
                                // CloseWindow is called directly there and otherwise queued to it
                                // with the same bool.
                                if (window.Dispatcher.CheckAccess())
                                    window.CloseWindow(b);
                                else
                                    window.Dispatcher.BeginInvoke(new Action<bool>(window.CloseWindow), b);
                                
                            });
                    }
                    catch (Exception e)
                    {
                        // Exceptions from opening the dialog are shown in an error box with the
                        // window as owner instead of being rethrown.
                        System.Windows.MessageBox.Show(window, e.Message, Resources.IxdaVan_Registration_ErrorCaption, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                    }
                    finally
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;
                    }
                });            
        }
    }

    internal sealed class RenewCommandViewModel : CommandViewModel
    {
        public RenewCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_RenewButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {
            // Opens the same AccountPage target as MySoldeVikCommandViewModel.
            return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.AccountPage));
        }
    }

    internal sealed class TrialCommandViewModel : CommandViewModel
    {
        public TrialCommandViewModel()
        {
            Name = Resources.XtLicenseNotificationWindow_TrialButton_DisplayName;
        }

        public override ICommand CreateCommand()
        {
             return new RelayCommand(_ => OnlineResourceHelper.GoTo(HelpLinks.TrialPage));
        }
    }
}
