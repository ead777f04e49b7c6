/*
 * Gathers tool usage statistics from StatisticsRegistry, keeps them in a storage object created
 * inside a separate sandboxed application domain, and periodically packages them for a
 * caller-supplied sender. Initialize or InitializeAsync creates the storage and subscribes to
 * StatisticsRegistry.Changed. Each change runs StoreData, which flattens active properties into
 * StatisticsValue items and adds them to storage, then SendStatistics, which checks the enable
 * delegates and the registry manager's timing before calling SendData. SendData splits the time
 * since the last sent month into intervals and builds one JSON package per interval and product
 * version. It removes stored rows only when SendStatisticsFunc reports success.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.esriSystem;
using System.Threading.Tasks;
using System;
using System.IO;
using SoldeVik.IxdaVan.Logging;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;
using System.Reflection;
using SoldeVik.IxdaVan.Utilities;
using System.Security;
using System.Security.Policy;
using System.Diagnostics.CodeAnalysis;
using IxdaVan;

// ReSharper disable once CheckNamespace
namespace SoldeVik.IxdaVan.Statistics
{
    /// <summary>
    /// Single shared instance reached through Instance; the private constructor prevents any other
    /// instance, so all state below is process-wide.
    /// </summary>
    [Serializable]
    public sealed class StatisticsModule
    {
        public static StatisticsModule Instance { get; } = new StatisticsModule();
        /// <summary>
        /// When set and returning true, it overrides StatisticsSendEnabled, so SendStatistics goes
        /// on to the timing check even while sending is disabled.
        /// </summary>
        public Func<bool> SendStatisticsAnyway { get; set; }

		/// <summary>
		/// Decides through IsTimeToSend whether a send is due, records each send attempt through
		/// UpdateAfterSending, and supplies the IsTestingMode flag that switches SendData to daily
		/// intervals.
		/// </summary>
		private readonly StatisticsRegistryManager _statisticsRegistryManager = new StatisticsRegistryManager();
		private bool _isInitialized;
        /// <summary>
        /// Held for the whole body of SendStatistics, so concurrent change events run their checks
        /// and SendData one after another rather than reading and removing the same stored
        /// intervals at once.
        /// </summary>
        private readonly object _syncLock = new object();

        /// <summary>
        /// Both strings go unchanged into every package built by SendData; they stay null until
        /// SetEnvironment is called.
        /// </summary>
        private string _osVersion;
        private string _arcGisVersion;

        private StatisticsModule()
        {
        }

        /// <summary>
        /// Set by CreateStorage, which returns null on failure; every later Storage call then
        /// throws inside the caller's try block and is only logged.
        /// </summary>
        private IStatisticsStorage Storage { get; set; }

        public void SetEnvironment(string osVersion, string arcGisVersion) {
            _osVersion = osVersion;
            _arcGisVersion = arcGisVersion;
        }

        /// <summary>
        /// Performs the same storage creation and subscription as Initialize, but on a pool thread;
        /// an exception inside the task surfaces at the await and is logged rather than rethrown.
        /// </summary>
        public async Task InitializeAsync()
        {
            try
            {
                Logger.Info($"{nameof(StatisticsModule)}.is {nameof(Initialize)}");
                await Task.Run(() =>
                {
                    Storage = CreateStorage();
                    Storage.Initialize();
                    // Subscribing after Storage.Initialize means the handler never runs before
                    // storage is ready; if creation or initialization throws, the subscription is
                    // skipped.
                    StatisticsRegistry.Changed += OnPropertiesCommitted;
                });
                Logger.Info($"Finish {nameof(Initialize)} {nameof(StatisticsModule)}");
			}
            catch (Exception ex)
            {
                Logger.Error(ex, $"{nameof(InitializeAsync)} unexpected error was occurred");
            }
        }

        public void Initialize()
        {
		    try
		    {
			    Logger.Info($"{nameof(StatisticsModule)}.is {nameof(Initialize)}");
			    // A repeat call returns here, so the Changed handler stays subscribed only once
			    // through this path.
			    if (_isInitialized)
			    {
				    return;
			    }

                Storage = CreateStorage();

			    Storage.Initialize();

                StatisticsRegistry.Changed += OnPropertiesCommitted;

                // Set only after every step succeeds; if any step throws, the flag stays false and
                // the next call retries all of them.
                _isInitialized = true;
                Logger.Info($"Finish {nameof(Initialize)} {nameof(StatisticsModule)}");
		    }
		    catch (Exception ex)
		    {
			    Logger.Error(ex, $"{nameof(Initialize)} unexpected error was occurred");
		    }
        }

        public void UnInitialize()
        {
            try
            {
                // Clearing the flag lets a later Initialize create a fresh storage and subscribe
                // again.
                _isInitialized = false;
                StatisticsRegistry.Changed -= OnPropertiesCommitted;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"{nameof(UnInitialize)} unexpected error was occurred");
            }
        }

        /// <summary>
        /// StoreData runs to completion first, so freshly committed values are already in storage
        /// when the send reads it; both callees catch their own exceptions, which matters in an
        /// async void handler.
        /// </summary>
        private async void OnPropertiesCommitted(object sender, EventArgs e)
        {
            await Task.Run(StoreData);
            await SendStatistics();
        }
        
		public Func<bool> StatisticsSendEnabled { get; set; }

        public Task SendStatistics()
		{
			return Task.Run(() =>
			{
				lock (_syncLock)
				{
                    try
                    {
                        Logger.Info($"{nameof(SendStatistics)} was invoked");
                        bool sendAnyway = false;
                        if (SendStatisticsAnyway != null)
                        {
                            sendAnyway = SendStatisticsAnyway();
                        }
                        
                        // With both delegates null, or SendStatisticsAnyway false and
                        // StatisticsSendEnabled false, the method returns without sending; either
                        // delegate returning true lets it continue.
                        if (!sendAnyway && (StatisticsSendEnabled == null || !StatisticsSendEnabled()))
						{
							return;
						}

						// Even when sending is enabled, data goes out only when the registry
						// manager reports that the send interval has elapsed.
						var isTimeBySendingAllowed = _statisticsRegistryManager.IsTimeToSend();
						if (isTimeBySendingAllowed)
						{
							SendData();
						}
					}
					catch (Exception e)
					{
						Logger.Error($"{nameof(SendStatistics)} error was occurred", e);
					}
				}
			});
		}

        /// <summary>
        /// Each registry entry pairs a tool name with its property sets; every non-null property
        /// value becomes one StatisticsValue, tagged with the enum names of the property and of its
        /// group.
        /// </summary>
        private void StoreData()
        {
            try
            {
                Logger.Info($"{nameof(StoreData)} was invoked");
                var statistics = new List<IStatisticsValue>();
                foreach (var propertyPair in StatisticsRegistry.GetAllActiveProperties())
                {
                    var command = propertyPair.Key;
                    foreach (var properties in propertyPair.Value)
                    {
                        foreach (var property in properties.GetProperties())
                        {
                            var value = property.Value.Value;
                            // A null value is skipped and its Write is not called.
                            if (value == null) continue;
                            var group = StatisticsPropertiesGroup.GetGroup(property.Key);
                            var item = new StatisticsValue()
                            {
                                ToolName = command,
                                PropertyName = Enum.GetName(typeof(StatisticsPropertyType), property.Key),
                                PropertyGroup = Enum.GetName(typeof(StatisticsPropertiesGroupType), group)
                            };
                            // Integers, longs, booleans and doubles keep their type; every other
                            // value is stored as its ToString text.
                            if (value is int || value is long || value is bool || value is double)
                            {
                                item.Value = value;
                            }
                            else
                            {
                                item.Value = value.ToString();
                            }

                            statistics.Add(item);
                            // Write is called on each copied property and on each property set
                            // before the batch reaches storage; PurgeEmptyComponents runs only
                            // after the Add.
                            property.Value.Write();
                        }
                        properties.Write();
                    }
                }

                // Instance is this same singleton, so the batch goes to this object's Storage.
                Instance.Add(statistics);
                StatisticsRegistry.PurgeEmptyComponents();
                Logger.Info($"Finish {nameof(StoreData)}");
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(StoreData)} unexpected error was occurred");
            }
        }

        private void SendData()
        {
            try
            {
                Logger.Info("Data sending has started");

                DateTime startFrom;
                IEnumerable<Tuple<DateTime, DateTime>> dates;

                // if last sended date is "xx/30/xxx" - start sending data from 
                // firts day of month to prevent lost data
                startFrom = DateTimeUtilities.StartOfMonth(Storage.GetLastSentTime());
                // Intervals run month by month from the start of the last sent month up to the
                // start of the current month. For example, if the last send was mid-month M and
                // now falls in month M+2, the intervals are M to M+1 and M+1 to M+2, and the
                // current partial month is left for later.
                var startHistoryDate = DateTimeUtilities.StartOfMonth(DateTime.UtcNow);
                dates = ConstractIntervals(startFrom, startHistoryDate, 1);

                // Testing mode replaces the monthly intervals with one-day intervals ending at the
                // start of today.
                if (_statisticsRegistryManager.IsTestingMode)
                {
                    var endDate = DateTimeUtilities.StartOfDay(DateTime.UtcNow);
                    dates = ConstractIntervals(startFrom, endDate, new TimeSpan(1, 0, 0, 0));
                }

				StatisticsExporter sender = new StatisticsExporter();
				foreach (var interval in dates)
                {
                    var intervalStatistics = Storage.GetStatistics(interval.Item1, interval.Item2).ToArray();
                    // Intervals with no stored rows produce no package.
                    if (!intervalStatistics.Any()) continue;

                    // Rows are grouped by ProductVersion, so each interval yields one package per
                    // version.
                    var groupByVersions = intervalStatistics.GroupBy(x => x.ProductVersion);
                    foreach (var groupByVersion in groupByVersions)
                    {
						string json = sender.BuildPackageJson(interval.Item1, interval.Item2, groupByVersion.Key, _osVersion, _arcGisVersion, groupByVersion);
						if (string.IsNullOrWhiteSpace(json))
						{
							Logger.Error("Error with serializing for statistics " + groupByVersion.Key);
							continue;
						}

						// Rows are removed only after a successful send, so failed or unsent
						// packages are sent again on the next attempt; with no SendStatisticsFunc
						// set, nothing is removed.
						if (SendStatisticsFunc != null && SendStatisticsFunc(json))
						{
							Storage.RemoveSendedData(interval.Item1, interval.Item2, groupByVersion.Key);
						}
                    }
                }

                _statisticsRegistryManager.UpdateAfterSending();
                Logger.Info($"Finish {nameof(SendData)}");
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(SendData)} error was occurred");
                // Called on the error path as well, so the send timing still advances after a
                // failure.
                _statisticsRegistryManager.UpdateAfterSending();
            }
        }

        public Func<string, bool> SendStatisticsFunc { get; set; }
        
        /// <summary>
        /// Builds back-to-back intervals of a fixed length whose ends do not pass endDate. For
        /// example, day 1 at midnight to day 4 at midnight with a one-day period gives three
        /// intervals. The period must be positive for the end to advance.
        /// </summary>
        private IEnumerable<Tuple<DateTime, DateTime>> ConstractIntervals(DateTime startDate, DateTime endDate, TimeSpan period)
        {
            DateTime start = startDate;
            DateTime end;
            var result = new List<Tuple<DateTime, DateTime>>();

            while (true)
            {
                end = start.Add(period);
                if (end > endDate) break;

                result.Add(new Tuple<DateTime, DateTime>(start, end));
                start = end;
            }

            return result;
        }

        /// <summary>
        /// Each interval spans monthCount months plus weeksCount weeks, and a trailing interval
        /// that would pass endDate is dropped. For example, with 1 and 0, a start at month M and an
        /// end at month M+3 give three intervals.
        /// </summary>
        private IEnumerable<Tuple<DateTime, DateTime>> ConstractIntervals(DateTime startDate, DateTime endDate,
            int monthCount, int weeksCount = 0)
        {
            var result = new List<Tuple<DateTime, DateTime>>();
            DateTime start = startDate;
            while (true)
            {
                var nextStartDate = start.AddMonths(monthCount);
                var end = nextStartDate.AddDays(7 * weeksCount);

                if (end > endDate) break;

                result.Add(new Tuple<DateTime, DateTime>(start, end));
                start = end;
            }

            return result;
        }
        
        /// <summary>
        /// Writes a package to a folder named Usage plus the user name, relative to the current
        /// directory. The JSON is parsed back into a StatisticsPackage only to build the file name
        /// from its dates and product version. It returns false after logging any exception.
        /// </summary>
        private static bool SendJsonToFile(string json)
        {
            try
            {
                var path = "Usage" + Environment.UserName;

                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                DataContractJsonSerializerSettings settings = new DataContractJsonSerializerSettings()
                {
                    EmitTypeInformation = EmitTypeInformation.Never,
                    DateTimeFormat = new System.Runtime.Serialization.DateTimeFormat("yyyy-MM-ddTHH:mm:ss"),

                };
                var package = JsonExtensions.FromJson<StatisticsPackage>(json, settings);
                var name = $"{package.StartDate:yyyy-MM-dd} - {package.EndDate:yyyy-MM-dd} {package.ProductVersion}";

                // Colons cannot appear in Windows file names, so they are replaced.
                name = name.Replace(':', '-');
                var fileName = Path.Combine(path, name);

                // temporary allow two packages with different date but equals other data
                if (File.Exists(fileName))
                {
                    // A second package with the same name goes to a file with the _2 suffix,
                    // replacing any earlier _2 file.
                    File.WriteAllText(fileName + "_2", json, Encoding.Unicode);
                }
                else
                {
                    File.WriteAllText(fileName, json, Encoding.Unicode);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Forwards values to Storage; on failure the exception is logged and the values are not
        /// kept anywhere else.
        /// </summary>
        public void Add(IEnumerable<IStatisticsValue> values)
        {
            try
            {
                Logger.Info($"{nameof(Add)} was invoked to statistics");
                Storage.Add(values);
                Logger.Info($"Finish {nameof(Add)}");
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{nameof(Add)} unexpected error was occurred");
            }
        }

        /// <summary>
        /// Folder of the executing assembly; CurrentDomainAssemblyResolve scans it for assemblies.
        /// </summary>
        private string DefaultLocation => Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Static, so the statistics domain is created at most once and reused by every later
        /// CreateStorage call.
        /// </summary>
        private static bool _statisticsDomainCreated;
        private static AppDomain StatisticsAppDomain { get; set; }

        /// <summary>
        /// Hooks assembly resolution in the current domain, creates the sandbox domain once, and
        /// instantiates SqlLiteStatisticsStorage from this assembly's file inside that domain. It
        /// returns the unwrapped instance, or null if instantiation fails, including when no domain
        /// could be created.
        /// </summary>
        internal IStatisticsStorage CreateStorage()
        {
                Logger.Info($"{nameof(CreateStorage)} was invoked");

                string statisticsAssembly = Assembly.GetExecutingAssembly().CodeBase;

                var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                var rtDir = new DirectoryInfo(location);
                // The search is recursive, so ESRI-prefixed files in subfolders can also satisfy
                // resolution.
                var assemblies = rtDir.GetFiles("ESRI*.*", SearchOption.AllDirectories);

                AppDomain.CurrentDomain.AssemblyResolve += (resolveSender, resolveArgs) =>
                {
					var assemblyName = new AssemblyName(resolveArgs.Name);
					// The first file whose name starts with the requested simple name wins, so a
					// request for X can match X.dll or any other file beginning with X.
					var existsAssembly = assemblies.FirstOrDefault(x => x.Name.StartsWith(assemblyName.Name));
					return existsAssembly != null ? Assembly.LoadFile(existsAssembly.FullName) : null;
                };

                IStatisticsStorage storage = null;

                if (!_statisticsDomainCreated)
                {
                    // If creation fails, the flag stays false and the next CreateStorage call
                    // tries again.
                    if (CreateAppDomain(out var appDomain))
                    {
                        StatisticsAppDomain = appDomain;
                        _statisticsDomainCreated = true;
                    }
                }

                try
                {
                    storage =
                        (SqlLiteStatisticsStorage)StatisticsAppDomain.CreateInstanceFromAndUnwrap(
                            statisticsAssembly,
                            typeof(SqlLiteStatisticsStorage).FullName,
                            true,
                            BindingFlags.Default,
                            null,
                            null,
                            null,
                            null);
                    Logger.Info("Create DB");
                }
                catch (Exception ex)
                {
                    Logger.Error(ex, $"{nameof(InitializeAsync)} unexpected error was occurred");
                    return null;
                }

                return storage;
            }

        /// <summary>
        /// Builds a domain whose evidence is the MyComputer zone, gives it the standard sandbox
        /// permission set for that evidence, and bases and probes it in this assembly's folder with
        /// the named config file there. It returns false and a null domain if any step throws.
        /// </summary>
        private bool CreateAppDomain(out AppDomain appDomain)
        {
            try
            {
                var evidence = new Evidence();

                evidence.AddHostEvidence(new Zone(System.Security.SecurityZone.MyComputer));


                PermissionSet permissionSet = SecurityManager.GetStandardSandbox(evidence);

                var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                var setup = new AppDomainSetup
                {
                    ApplicationBase = location,
                    ConfigurationFile = Path.Combine(location, "IxdaVan.Security.dll.config"),
                    PrivateBinPath = location
                };

                var newDomain = AppDomain.CreateDomain("StatisticsDomain", evidence, setup, permissionSet);

                // The attached handlers take no action or return null, so resolution in the new
                // domain relies on probing its ApplicationBase.
                newDomain.UnhandledException += StatisticsDomain_UnhandledException;
                newDomain.TypeResolve += StatisticsAppDomain_TypeResolve;
                newDomain.AssemblyResolve += StatisticsDomain_AssemblyResolve;

                appDomain = newDomain;
            }
            catch (Exception ex)
            {
                Logger.Error(ex, $"{nameof(InitializeAsync)} unexpected error was occurred");
                appDomain = null;
                return false;
            }

            return true;

        }

        private Assembly StatisticsAppDomain_TypeResolve(Object sender, ResolveEventArgs args)
        {
            return null;
        }

        private void StatisticsDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            
        }

        private Assembly StatisticsDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {

            return null;
        }

        /// <summary>
        /// Returns an already loaded assembly whose full name matches exactly; otherwise it scans
        /// the top level of DefaultLocation.
        /// </summary>
        private Assembly CurrentDomainAssemblyResolve(Object sender, ResolveEventArgs args)
        {
            var appDomainAssemblies = AppDomain.CurrentDomain.GetAssemblies();
            for (int i = 0; i < appDomainAssemblies.Length; i++)
            {
                if (appDomainAssemblies[i].FullName == args.Name)
                    return appDomainAssemblies[i];
            }

            return FindAssembliesInDirectory(args.Name, DefaultLocation);
        }

        /// <summary>
        /// Returns the first file in the folder, not including subfolders, whose assembly name
        /// matches exactly, or null if none does.
        /// </summary>
        private Assembly FindAssembliesInDirectory(string assemblyName, string directory)
        {
            var files = Directory.GetFiles(directory);

            for (int i = 0; i < files.Length; i++)
            {
                if (TryLoadAssemblyFromFile(files[i], assemblyName, out var assm))
                    return assm;
            }

            return null;
        }

        /// <summary>
        /// GetAssemblyName throws for files that are not assemblies; the empty catch lets the scan
        /// move on to the next file. The comparison uses the full name, so version, culture and
        /// public key token must all match.
        /// </summary>
        [SuppressMessage("ReSharper", "EmptyGeneralCatchClause")]
        private static bool TryLoadAssemblyFromFile(string file, string assemblyName, out Assembly assm)
        {
            try
            {
                file = new FileInfo(file).FullName;

                if (AssemblyName.GetAssemblyName(file).FullName == assemblyName)
                {
                    assm = Assembly.LoadFile(file);

                    return true;
                }
            }
            catch
            {

            }

            assm = null;
            return false;
        }

        /// <summary>
        /// Looks only at the top level of this assembly's folder for an ESRI-prefixed file whose
        /// name begins with the requested simple name, and passes that file's full path to
        /// Assembly.Load.
        /// </summary>
        private Assembly AppDomain_AssemblyResolve1(object sender, ResolveEventArgs args)
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var dir = new DirectoryInfo(location);
            var files = dir.GetFiles("ESRI*.*");

            var assemblyName = new AssemblyName(args.Name);
            var existsAssembly = files.FirstOrDefault(x => x.Name.StartsWith(assemblyName.Name));
            
            return existsAssembly != null ? Assembly.Load(existsAssembly.FullName) : null;
        }

        /// <summary>
        /// Takes the simple name as the text before the first comma, so a request such as Foo,
        /// Version=... maps to Foo.dll in this folder. Paths containing Carto are declined, and
        /// each outcome is written to the console.
        /// </summary>
        private Assembly AppDomain_AssemblyResolve(Object sender, ResolveEventArgs args)
        {
            var location = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var assemblyName = args.Name.Substring(0, args.Name.IndexOf(",", StringComparison.Ordinal));
            var assemblyPath = Path.Combine(location, assemblyName + ".dll");

            try
            {
                if (assemblyPath.Contains("Carto"))
                {
                    return null;
                }

                var assembly = Assembly.LoadFrom(assemblyPath);
                if (assembly != null)
                {
                    Console.Write("Already Loaded: ");
                }
                else
                {
                    Console.Write("Not Resolved: ");
                }
                Console.WriteLine(assemblyPath);
                return assembly;
            }
            catch (Exception)
            {
                Console.Write("Not Resolved: ");
                Console.WriteLine(assemblyPath);
                return null;
            }
        }
    }
}
