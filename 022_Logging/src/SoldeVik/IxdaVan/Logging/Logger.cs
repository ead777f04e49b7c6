/*
 * Wraps log4net in a static facade whose writes go to one per-process rolling log file under the
 * user's AppData folder, with a per-user registry flag switching logging on or off. Initialize
 * stores the parameters, then calls Configure, then fetches the named logger; the other members
 * read `_parameters`, so Initialize must run first. Configure copies the registry flag into
 * `_isLoggingEnabled` and builds the appender at most once per process. Every write method checks
 * only that cached flag, so a change made through the IsLoggingEnabled setter takes effect at the
 * next Configure call. Debug output also needs the Debug parameter set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using Microsoft.Win32;

namespace SoldeVik.IxdaVan.Logging
{
    /// <summary>
    /// Contains the functions to log SoldeVik events.
    /// </summary>
    public sealed class Logger
    {
        /// <summary>
        /// Serves as both the log4net logger name fetched in Initialize and the appender name.
        /// </summary>
        private const string DefaultLoggerName = "[DefaultLogger]";
        /// <summary>
        /// Each entry holds the timestamp, the thread, the level padded to five characters, the
        /// message, a newline and any exception text.
        /// </summary>
        private const string DefaultConversionPattern = "%date{yyyy-dd-MM HH:mm:ss} [%thread] %-5level - %message%newline%exception";
        /// <summary>
        /// StaticLogFileName is false, so this pattern is added to the base file name: a base of
        /// "app_4120" becomes "app_4120_" followed by the eight date digits and ".log".
        /// </summary>
        private const string DefaultDatePattern = "_yyyyMMdd.'log'";

        #region Private Data

        private static ILog _defaultLogger;
        private static readonly object _syncRoot = new object();
        /// <summary>
        /// Set only after the appender is built and is never cleared, so a second successful setup
        /// cannot add a second appender.
        /// </summary>
        private static bool _configured;
        /// <summary>
        /// Cached registry flag read by every write method; only Configure refreshes it.
        /// </summary>
        private static bool _isLoggingEnabled;
        private static ILoggerParameters _parameters;

        #endregion

        #region Initialization

        /// <summary>
        /// Parameters are stored before Configure because Configure reads them. Calling this again
        /// replaces the parameters, but once the appender exists its file path and header stay
        /// unchanged.
        /// </summary>
        public static void Initialize(ILoggerParameters parameters)
        {
            _parameters = parameters;

            Configure();

            _defaultLogger = LogManager.GetLogger(DefaultLoggerName);
        }

        public static void Configure()
        {
            // The lock keeps two concurrent callers from both passing the `_configured` check and
            // attaching two appenders.
            lock (_syncRoot)
            {
                // Update logging state
                _isLoggingEnabled = IsLoggingEnabled;

                // When logging is disabled nothing is built, so a later call after enabling still
                // configures. Once configured, disabling only silences writes through the flag.
                if (!_isLoggingEnabled || _configured)
                    return;

                try
                {
                    var sqlPatternLayout = new PatternLayout
                    {
                        Header = GetLogFileHeader(),
                        ConversionPattern = DefaultConversionPattern
                    };
                    // log4net applies the layout's properties only after ActivateOptions, so it
                    // must follow the initializer.
                    sqlPatternLayout.ActivateOptions();

                    // The path is AppData\LogsFolder\LogFileName plus "_" and the process id, so
                    // each process writes its own file. Composite rolling starts a new file on
                    // each date change and at 10 × 1024 × 1024 = 10485760 bytes, and keeps up to
                    // 10 size backups. MinimalLock opens the file only for each write. Text is
                    // written as UTF-16.
                    var rollingAppender = new RollingFileAppender
                    {
                        AppendToFile = true,
                        DatePattern = DefaultDatePattern,
                        File = Path.Combine(
                                   Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                   _parameters.LogsFolder,
                                   _parameters.LogFileName) + "_" + Process.GetCurrentProcess().Id,
                        LockingModel = new FileAppender.MinimalLock(),
                        MaxFileSize = 10 * 1024 * 1024,
                        MaxSizeRollBackups = 10,
                        Name = DefaultLoggerName,
                        RollingStyle = RollingFileAppender.RollingMode.Composite,
                        StaticLogFileName = false,
                        Layout = sqlPatternLayout,
                        Encoding = Encoding.Unicode,
                    };

                    rollingAppender.ActivateOptions();
                    // Attaches the appender to the root of the default repository, so the logger
                    // fetched in Initialize writes through it.
                    BasicConfigurator.Configure(rollingAppender);

                    // Reached only on success; a failure leaves this false, so the next Configure
                    // call retries the setup.
                    _configured = true;
                }
                catch (Exception)
                {
                    // Ignore errors caused by invalid logging configuration
                }
            }
        }

        #endregion

        /// <summary>
        /// The flag is a DWORD under HKEY_CURRENT_USER at the configured key and value name.
        /// </summary>
        public static bool IsLoggingEnabled
        {
            get
            {
                try
                {
                    using (var key = Registry.CurrentUser.OpenSubKey(_parameters.RegistryKey))
                    {
                        if (key != null)
                        {
                            // A missing value defaults to 0, so an existing key with no value
                            // reads as disabled. Any nonzero number means enabled.
                            return Convert.ToInt32(key.GetValue(_parameters.EnabledValueName, 0)) != 0;
                        }
                    }
                }
                catch (Exception)
                {
                    // Ignore errors opening Registry
                }

                // Also reached when the key is missing or when any exception is swallowed, for
                // example before Initialize has set `_parameters`.
                return false;
            }
            set
            {
                try
                {
                    // CreateSubKey opens the key or creates it, so enabling works on a machine
                    // that has never had the key.
                    using (var key = Registry.CurrentUser.CreateSubKey(_parameters.RegistryKey))
                    {
                        if (key != null)
                        {
                            // Writes only the registry value; `_isLoggingEnabled` keeps its old
                            // value until Configure runs.
                            key.SetValue(_parameters.EnabledValueName, value ? 1 : 0, RegistryValueKind.DWord);
                        }
                    }
                }
                catch (Exception)
                {
                    // Ignore errors opening Registry
                }
            }
        }

        /// <summary>
        /// The Info, Warning, Error and Fatal groups each return early while the cached flag is
        /// false. This also covers calls made before Initialize, when `_defaultLogger` is still
        /// null.
        /// </summary>
        public static void Info(Exception ex)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Info(string.Empty, ex);
        }

        public static void Info(Exception ex, string title)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Info(title, ex);
        }

        /// <summary>
        /// The text always passes through string.Format, even when no args are given, so literal
        /// braces in it must be doubled.
        /// </summary>
        public static void Info(string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Info(string.Format(format, args));
        }

        public static void Info(Exception ex, string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Info(string.Format(format, args), ex);
        }

        /// <summary>
        /// This call, like the other public Debug overloads, resolves to a private Debug method.
        /// The private overloads are preferred over the params form, so formatting happens only
        /// once.
        /// </summary>
        public static void Debug(Exception ex)
        {
            Debug(string.Empty, ex);
        }

        public static void Debug(Exception ex, string title)
        {
            Debug(title, ex);
        }

        public static void Debug(string format, params object[] args)
        {
            Debug(string.Format(format, args));
        }

        public static void Debug(Exception ex, string format, params object[] args)
        {
            Debug(string.Format(format, args), ex);
        }

        private static void Debug(string message)
        {
            // Debug output needs both the registry flag and the Debug parameter.
            if (!_isLoggingEnabled || !_parameters.Debug)
                return;

            _defaultLogger.Debug(message);
        }

        private static void Debug(string message, Exception ex)
        {
            if (!_isLoggingEnabled || !_parameters.Debug)
                return;

            _defaultLogger.Debug(message, ex);
        }

        /// <summary>
        /// Same gating as Info, written at WARN level.
        /// </summary>
        public static void Warning(Exception ex)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Warn(string.Empty, ex);
        }

        public static void Warning(Exception ex, string title)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Warn(title, ex);
        }

        public static void Warning(string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Warn(string.Format(format, args));
        }

        public static void Warning(Exception ex, string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Warn(string.Format(format, args), ex);
        }

        /// <summary>
        /// Same gating as Info, written at ERROR level.
        /// </summary>
        public static void Error(Exception ex)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Error(string.Empty, ex);
        }

        public static void Error(Exception ex, string title)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Error(title, ex);
        }

        public static void Error(string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Error(string.Format(format, args));
        }

        public static void Error(Exception ex, string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Error(string.Format(format, args), ex);
        }

        /// <summary>
        /// Same gating as Info, written at FATAL level.
        /// </summary>
        public static void Fatal(Exception ex)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Fatal(string.Empty, ex);
        }

        public static void Fatal(Exception ex, string title)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Fatal(title, ex);
        }

        public static void Fatal(string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Fatal(string.Format(format, args));
        }

        public static void Fatal(Exception ex, string format, params object[] args)
        {
            if (!_isLoggingEnabled)
                return;

            _defaultLogger.Fatal(string.Format(format, args), ex);
        }

        /// <summary>
        /// Builds the header that the layout writes at the top of each new log file. Because it is
        /// built once in Configure, every file in this process gets the same text.
        /// </summary>
        private static string GetLogFileHeader()
        {
            var sb = new StringBuilder();
            sb.Append('*', 80).AppendLine();
            // The executing assembly here is this logging assembly, so both versions are its own,
            // not the caller's.
            sb.AppendFormat("{0} {1} (assembly version: {2})",
                _parameters.ModuleName,
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion,
                Assembly.GetExecutingAssembly().GetName().Version).AppendLine();
            sb.AppendFormat("Operating System: {0}", GetOSInfoString()).AppendLine();
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one, giving "64-bit" or
            // "32-bit".
            sb.AppendFormat("Process name: {0} ({1}-bit)", Process.GetCurrentProcess().ProcessName, IntPtr.Size * 8).AppendLine();
            sb.Append('*', 80).AppendLine();

            return sb.ToString();
        }

        /// <summary>
        /// With useShortVariant the result is the unexpanded text "%AppData%\" plus the logs
        /// folder, for display; otherwise it is the real path.
        /// </summary>
        public static string GetLogFolder(bool useShortVariant = false)
        {
            return Path.Combine(useShortVariant ? "%AppData%" : Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                _parameters.LogsFolder).ToString();
        }

        private static string GetOSInfoString()
        {
            // A null Instance or an empty Caption sends control to the Environment.OSVersion
            // fallback below.
            var str = OSInfo.Instance != null ? OSInfo.Instance.Caption : null; // like: "Microsoft Windows 10 Pro"
            if (!string.IsNullOrEmpty(str))
            {
                // Trace: caption "Microsoft Windows 7 Enterprise", service pack 1.0, version
                // 6.1.7601 and arch "64-bit" give "Microsoft Windows 7 Enterprise Service Pack 1
                // [6.1.7601] (64-bit)". A minor number of 0 is left out.
                if (OSInfo.Instance.ServicePackMajorVersion > 0)
                {
                    str += " Service Pack " + OSInfo.Instance.ServicePackMajorVersion;

                    if (OSInfo.Instance.ServicePackMinorVersion > 0)
                        str += "." + OSInfo.Instance.ServicePackMinorVersion;
                }

                str += " [" + OSInfo.Instance.Version + "]"; // like: 10.0.17134 or 6.1.7601

                var arch = OSInfo.Instance.OSArchitecture; // "64-bit", "32-bit" or NULL
                if (!string.IsNullOrEmpty(arch))
                {
                    str += " (" + arch + ")";
                }
                else
                {
                    // It turnes that there's no such info from WMI even on Win10 x64
                    // incapsulated by a 64-bit process.
                    str += " " + (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit");
                }

                return str;
            }

            // Just for a case
            try
            {
                // Fallback yields the runtime's version string, or null if even that fails.
                var os = Environment.OSVersion;

                if (os != null)
                {
                    return os.VersionString;
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Returns the text instead of logging it; on any exception the exception's message is
        /// returned. The assembly lines appear only when appDomainSetup is not null.
        /// </summary>
        public static string LogDomainInfo(AppDomainSetup appDomainSetup, string title)
        {
            try
            {
                var sb = new StringBuilder();

                if (!string.IsNullOrEmpty(title))
                    sb.AppendLine(title);

                if (appDomainSetup != null)
                {
                    if (appDomainSetup.ApplicationBase != null)
                    {
                        sb.Append("ApplicationBase = '");
                        sb.Append(appDomainSetup.ApplicationBase);
                        sb.AppendLine("'");
                    }
                    if (appDomainSetup.ApplicationName != null)
                    {
                        sb.Append("ApplicationName = '");
                        sb.Append(appDomainSetup.ApplicationName);
                        sb.AppendLine("'");
                    }
                    if (appDomainSetup.ConfigurationFile != null)
                    {
                        sb.Append("ConfigurationFile = '");
                        sb.Append(appDomainSetup.ConfigurationFile);
                        sb.AppendLine("'");
                    }

                    // GetCallingAssembly, called here, names the assembly whose code called
                    // LogDomainInfo.
                    var asm = Assembly.GetCallingAssembly();
                    if (asm != null)
                    {
                        sb.Append("CallingAssembly = ");
                        AppendAssemblyInfo(sb, asm);
                        sb.AppendLine();
                    }

                    // GetEntryAssembly can be null, for example when the process was started by
                    // unmanaged code; the line is then skipped.
                    asm = Assembly.GetEntryAssembly();
                    if (asm != null)
                    {
                        sb.Append("EntryAssembly = ");
                        AppendAssemblyInfo(sb, asm);
                        sb.AppendLine();
                    }
                }

                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Ignore exception
                return ex.Message;
            }
        }

        /// <summary>
        /// Appends text of the form [FullName = '…', Location='…'] with no trailing newline;
        /// callers add it.
        /// </summary>
        private static void AppendAssemblyInfo(StringBuilder sb, Assembly assembly)
        {
            sb.Append("[FullName = '");
            sb.Append(assembly.FullName);
            sb.Append("', Location='");
            sb.Append(assembly.Location);
            sb.Append("']");
        }
    }
}
