using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using log4net;
using log4net.Config;

namespace SoldeVik.Utils.Logging
{
  /// <remarks>
  /// <para>
  /// Static logger class.
  /// </para>
  /// </remarks>
  public sealed class Logger
  {
    #region Private members

    /// <summary>
    /// Set once per process, even when logging is off or setup failed; later registry changes take
    /// effect only in a new process.
    /// </summary>
    private static bool _configured;
    private static readonly ILog m_oLogger;
    private static readonly object _syncRoot = new object();

    #endregion

    #region Public constants

    /// <summary>
    /// Logger name.
    /// </summary>
    public const string DEFAULT_LOGGER_NAME = "[DefaultLogger]";

    #endregion

    #region Private constants

    private const string LOGGING_ENABLED_VALUE_NAME = "EnableLog";
    private const string LOGGING_ROOT = "IxdaVan";

    #endregion

    #region Constructor

    /// <summary>
    /// Runs once before the first use of Logger, so the registry setting read here decides logging
    /// for the whole process.
    /// </summary>
    static Logger()
    {
      Configure();
      m_oLogger = LogManager.GetLogger(DEFAULT_LOGGER_NAME);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Configure logger.
    /// </summary>
    public static void Configure()
    {
      // Checked outside the lock to skip locking after setup, and again inside so only one thread
      // builds the appender.
      if (!_configured)
      {
        lock (_syncRoot)
        {
          if (!_configured)
          {
            // When off, no appender is added, so the log calls write nothing.
            if (IsLoggingEnabled)
            {
              try
              {
                log4net.Layout.PatternLayout pattern =
                  new log4net.Layout.PatternLayout
                  {
                    ConversionPattern = "%date [%-5thread] %-5level %-40logger - %message%newline%exception"
                  };
                // log4net applies property values only after ActivateOptions; without it the
                // conversion pattern is not used.
                pattern.ActivateOptions();

                // Composite rolls both by date and by size: a file grows to 10 MB (10 × 1024 ×
                // 1024 = 10,485,760 bytes) before rolling, with up to 10 size backups. MinimalLock
                // opens the file only while writing, so several processes can share it.
                log4net.Appender.RollingFileAppender appender = new log4net.Appender.RollingFileAppender
                {
                  AppendToFile = true,
                  DatePattern = ".yyyMMdd'-SoldeVik.txt'",
                  File = Path.Combine(Path.GetTempPath(), ".SoldeVik-log.txt"),
                  LockingModel = new log4net.Appender.FileAppender.MinimalLock(),
                  MaxFileSize = 10 * 1024 * 1024,
                  MaxSizeRollBackups = 10,
                  Name = DEFAULT_LOGGER_NAME,
                  RollingStyle = log4net.Appender.RollingFileAppender.RollingMode.Composite,
                  StaticLogFileName = false,
                  Layout = pattern
                };
                // The appender opens its file here; a failure is caught below, leaving logging
                // without output.
                appender.ActivateOptions();

                // Attaches the appender to the root, so every logger in the process writes to this
                // file, not only the default one.
                BasicConfigurator.Configure(appender);
              }
              catch (Exception)
              {
              }
            }
            // Also reached when setup threw, so Configure never retries.
            _configured = true;
          }
        }
      }
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Info level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    public static void Info(Exception ex)
    {
      // The empty message leaves the exception, printed through %exception, as the only content.
      m_oLogger.Info(String.Empty, ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Info level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="title">A title for the exception.</param>
    public static void Info(Exception ex, string title)
    {
      m_oLogger.Info(title, ex);
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Info level.
    /// </summary>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Info(string format, params object[] args)
    {
      // Formatting runs before log4net checks the level, so it costs time even when Info is off; a
      // format string whose placeholders do not match args throws FormatException to the caller.
      m_oLogger.Info(String.Format(format, args));
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Info level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Info(Exception ex, string format, params object[] args)
    {
      m_oLogger.Info(String.Format(format, args), ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Debug level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    public static void Debug(Exception ex)
    {
      m_oLogger.Debug(String.Empty, ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Debug level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="title">A title for the exception.</param>
    public static void Debug(Exception ex, string title)
    {
      m_oLogger.Debug(title, ex);
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Debug level.
    /// </summary>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Debug(string format, params object[] args)
    {
      m_oLogger.Debug(String.Format(format, args));
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Debug level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Debug(Exception ex, string format, params object[] args)
    {
      m_oLogger.Debug(String.Format(format, args), ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Warn level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    public static void Warning(Exception ex)
    {
      m_oLogger.Warn(String.Empty, ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Warn level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="title">A title for the exception.</param>
    public static void Warning(Exception ex, string title)
    {
      m_oLogger.Warn(title, ex);
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Warn level.
    /// </summary>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Warning(string format, params object[] args)
    {
      m_oLogger.Warn(String.Format(format, args));
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Warn level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Warning(Exception ex, string format, params object[] args)
    {
      m_oLogger.Warn(String.Format(format, args), ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Error level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    public static void Error(Exception ex)
    {
      m_oLogger.Error(String.Empty, ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Error level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="title">A title for the exception.</param>
    public static void Error(Exception ex, string title)
    {
      m_oLogger.Error(title, ex);
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Error level.
    /// </summary>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Error(string format, params object[] args)
    {
      m_oLogger.Error(String.Format(format, args));
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Error level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Error(Exception ex, string format, params object[] args)
    {
      m_oLogger.Error(String.Format(format, args), ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Fatal level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    public static void Fatal(Exception ex)
    {
      m_oLogger.Fatal(String.Empty, ex);
    }

    /// <summary>
    /// Writes a non-formatted string message to the log with the Fatal level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="title">A title for the exception.</param>
    public static void Fatal(Exception ex, string title)
    {
      m_oLogger.Fatal(title, ex);
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Fatal level.
    /// </summary>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Fatal(string format, params object[] args)
    {
      m_oLogger.Fatal(String.Format(format, args));
    }

    /// <summary>
    /// Writes a formatted string message to the log with the Fatal level.
    /// </summary>
    /// <param name="ex">The exception used to log.</param>
    /// <param name="format">A composite format string.</param>
    /// <param name="args">Format arguments.</param>
    public static void Fatal(Exception ex, string format, params object[] args)
    {
      m_oLogger.Fatal(String.Format(format, args), ex);
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Flag indicating if logging is enabled or not.
    /// </summary>
    public static bool IsLoggingEnabled
    {
      get
      {
        try
        {
          // Opened read-only; a missing key means logging is off.
          using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AL.ConfigurationManager.SOLDEVIK_GENERAL))
          {
            if (key != null)
            {
              // A missing value defaults to 0, which means off.
              object value = key.GetValue(LOGGING_ENABLED_VALUE_NAME, 0);
              // Any nonzero number enables logging; a value Convert cannot turn into an integer
              // throws and ends in false.
              return Convert.ToInt32(value) != 0;
            }
          }
        }
        catch (Exception)
        {
        }
        return false;
      }
      set
      {
        try
        {
          // Creates the key when missing so the first write succeeds.
          using (RegistryKey key = Registry.CurrentUser.CreateSubKey(AL.ConfigurationManager.SOLDEVIK_GENERAL))
          {
            if (key != null)
            {
              // Stored as DWORD 1 or 0, the form the getter reads. Not applied to the running
              // process, which was configured once.
              key.SetValue(LOGGING_ENABLED_VALUE_NAME, value ? 0x1 : 0x0, RegistryValueKind.DWord);
            }
          }
        }
        catch (Exception)
        {
        }
      }
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Writes assembly and domain internal informations.
    /// </summary>
    /// <param name="appDomainSetup">The <see cref="AppDomainSetup"/>.</param>
    /// <param name="title">Title for the log block.</param>
    public static string LogDomainInfo(AppDomainSetup appDomainSetup, string title)
    {
      // Returns the text for the caller to write; any failure returns the exception message
      // instead of throwing.
      try
      {
        var builder = new System.Text.StringBuilder();
        if (!string.IsNullOrEmpty(title))
        {
          builder.AppendLine(title);
        }
        // Assembly details are added only when a setup is given.
        if (appDomainSetup != null)
        {
          if (appDomainSetup.ApplicationBase != null)
          {
            builder.Append("App base path: ");
            builder.Append(appDomainSetup.ApplicationBase);
            builder.AppendLine();
          }
          if (appDomainSetup.ApplicationName != null)
          {
            builder.Append("App name: ");
            builder.Append(appDomainSetup.ApplicationName);
            builder.AppendLine();
          }
          if (appDomainSetup.ConfigurationFile != null)
          {
            builder.Append("Config file: ");
            builder.Append(appDomainSetup.ConfigurationFile);
            builder.AppendLine();
          }

          Assembly callingAssembly = Assembly.GetCallingAssembly();
          if (callingAssembly != null)
          {
            builder.Append("Calling assembly: ");
            LogAssemblyInfo(builder, callingAssembly);
            builder.AppendLine();
          }
          // GetEntryAssembly is null when the process was started by unmanaged code, as in a
          // native host.
          Assembly entryAssembly = Assembly.GetEntryAssembly();
          if (entryAssembly != null)
          {
            builder.Append("Entry assembly: ");
            LogAssemblyInfo(builder, entryAssembly);
            builder.AppendLine();
          }
        }
        return builder.ToString();
      }
      catch (Exception ex)
      {
        return ex.Message;
      }
    }

    /// <summary>
    /// Writes assembly information to the log.
    /// </summary>
    /// <param name="builder">Text builder.</param>
    /// <param name="assembly">Assembly.</param>
    private static void LogAssemblyInfo(System.Text.StringBuilder builder, Assembly assembly)
    {
      builder.Append("{").Append(assembly.FullName).Append("} [").Append(assembly.Location).Append("]");
    }

    #endregion
  }
}
