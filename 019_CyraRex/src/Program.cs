/*
 * The entry point loads the XML action list named on the command line, expands path macros in it
 * and hands it to a Windows Forms window to run. Without arguments it prints usage and the macro
 * table, then waits for a key. A missing config file is reported to the console and the event log.
 * Load or run failures go to the event log, one entry per inner exception when a MultipleException
 * is caught.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using CyraRex.Settings;
using System.Xml.Serialization;

namespace CyraRex
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // Created before the argument checks because the usage screen prints its table.
            var macroGenerator = new MacroGenerator();
            var configFileStr = string.Empty;
            if (args.Length == 0)
            {
                Console.WriteLine("The syntax of the command is incorrect.");
                Console.WriteLine(@"CyraRex.exe Config_file_name");

                Console.WriteLine("Macro generator templates:");
                Console.WriteLine(macroGenerator);
                Console.ReadKey();
                return;
            }
            // Joining with spaces rebuilds a path with spaces that was passed unquoted, e.g.
            // "C:\My" and "cfg.xml" become "C:\My cfg.xml".
            configFileStr = args.Length > 1 ? String.Join(" ", args) : args[0];
            if (!File.Exists(configFileStr))
            {
                string s = string.Format("Configuration file {0} doesn't exist.", configFileStr);
                Console.WriteLine(s);
                // Writing with source "IxdaVan" needs the source to exist or rights to create
                // it; otherwise this call throws, outside the try.
                EventLog.WriteEntry("IxdaVan", s, EventLogEntryType.Warning);
                return;
            }
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                var settingsSerializer = new XmlSerializer(typeof(CyraRexSettings));
                CyraRexSettings settings;
                using (var fs = File.OpenRead(configFileStr))
                {
                    settings = (CyraRexSettings)settingsSerializer.Deserialize(fs);
                }
                // Macros must be expanded before the form receives the settings.
                macroGenerator.UpdateSettings(settings);
                var executer = new ExecuterForm();
                executer.Init(settings);
                // Blocks until the window closes.
                Application.Run(executer);
            }
            catch (MultipleException ex)
            {
                // Each wrapped failure gets its own error entry instead of one entry for the
                // wrapper.
                foreach (var exception in ex.Exeptions)
                    WriteToEventLog(exception);
            }
            catch (Exception ex)
            {
                WriteToEventLog(ex);
            }
        }

        private static void WriteToEventLog(Exception ex)
        {
            EventLog.WriteEntry("IxdaVan", ex.Message + Environment.NewLine + ex.StackTrace, EventLogEntryType.Error);
        }
        /// <summary>
        /// The Conditional attribute removes calls to this overload from non-DEBUG builds.
        /// </summary>
        [Conditional("DEBUG")]
        private static void WriteToEventLog(MacroGenerator macroGenerator)
        {
            EventLog.WriteEntry("IxdaVan", macroGenerator.ToString(), EventLogEntryType.Information);
        }
    }
}
