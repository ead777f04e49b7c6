/*
 * Stores usage statistics in a per-user SQLite database under the application data folder and
 * exposes them through IStatisticsStorage. Initialize must run first: it takes the database path
 * from a registry value if that path passes the checks in SetFileNameComponentsFromPath, otherwise
 * it picks an unused file name, records it in the registry, and makes sure a Product row exists
 * for the running assembly's version. Add, GetStatistics, GetLastSentTime and RemoveSendedData
 * each open a fresh Entity Framework context through OpenEntities and dispose it when done. Writes
 * and initialization take a static lock shared by every instance in the process, while reads do
 * not lock.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using SoldeVik.IxdaVan.Logging;
using IxdaVan;

namespace SoldeVik.IxdaVan.Statistics
{
    public partial class SqlLiteStatisticsStorage : MarshalByRefObject, IDisposable, IStatisticsStorage
    {
        #region Private Members

        /// <summary>
        /// Default extension used when the registry holds no usable path; it is kept without a
        /// leading dot.
        /// </summary>
        const string EXTENSION = "db3";
        const string NAMESPACE = "UserExperienceData";

        /// <summary>
        /// Set only by Initialize once the path has been chosen, so later calls to Initialize
        /// return at once.
        /// </summary>
        private bool _isInitialized;
       
        #endregion

        #region Ovverides

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so the proxy is not
        /// disconnected after the default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built from the user's ApplicationData folder, two fixed segments and NAMESPACE;
        /// SetFileNameComponentsFromPath only accepts registry paths whose directory equals this
        /// value, ignoring case.
        /// </summary>
        private static string DatabaseFolderPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    StringLookup.Decrypt("ۯۯ֖۾ڗ۝֨۽֫ۼ۩ۣڡڗۦۨڢۚڞڣغ٫۳ض", 61686),
                    StringLookup.Decrypt("ڎۣڞڥޚ۵܈ߚܡۍ", 58550),
                    NAMESPACE);
            }
        }

        /// <summary>
        /// Joins DatabaseName and Extension with a fixed connector, so changing either property
        /// changes FullPath.
        /// </summary>
        internal string FileName
        {
            get { return DatabaseName + StringLookup.Decrypt("ޮۯ", 61150) + Extension; }
        }

        /// <summary>
        /// Default base name; Initialize replaces it with a numbered variant when a file or folder
        /// of this name already exists.
        /// </summary>
        internal string DatabaseName { get; set; } = StringLookup.Decrypt("ۗۙڨ۝ܵܶئ", 59270);

        internal string Extension { get; set; } = EXTENSION;

        /// <summary>
        /// Changes whenever DatabaseName or Extension changes; Initialize reads it repeatedly while
        /// searching for a free name.
        /// </summary>
        internal string FullPath
        {
            get { return DatabaseFolderPath + StringLookup.Decrypt("ޟ", 63417) + FileName; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
            private set { _isInitialized = value; }
        }

        #endregion

        /// <summary>
        /// Creates the folder, including any missing parent folders, only when it is absent.
        /// </summary>
        internal void EnsureDataFolder()
        {
            if (!Directory.Exists(DatabaseFolderPath))
            {
                Directory.CreateDirectory(DatabaseFolderPath);
            }
        }

        /// <summary>
        /// FailIfMissing = false makes SQLite create the file on first open. Sync off and an
        /// in-memory journal speed up writes but give less durability if the process or machine
        /// stops mid-write. DateTimeKind Utc makes stored dates come back marked as UTC.
        /// </summary>
        private static string GetConnectionString(string path)
        {
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = path,

                ForeignKeys = true,
                FailIfMissing = false,
                DefaultTimeout = 5000,
                DateTimeKind = DateTimeKind.Utc,
                SyncMode = SynchronizationModes.Off,
                JournalMode = SQLiteJournalModeEnum.Memory,
                ReadOnly = false,
                Version = 3
            };

            return builder.ConnectionString;
        }

        /// <summary>
        /// The cast assumes the factory returns an SQLiteConnection; the connection string is set
        /// only when a connection came back.
        /// </summary>
        private SQLiteConnection GetSQLiteConnection(string connectionString)
        {
            var connection = (SQLiteConnection)SQLiteFactory.Instance.CreateConnection();
            if (connection != null)
            {
                connection.ConnectionString = connectionString;
            }

            return connection;
        }

        /// <summary>
        /// Returns the stored path, or null when the key cannot be opened or the registry access
        /// throws; the error is logged rather than thrown. CreateSubKey creates the key if it does
        /// not exist yet.
        /// </summary>
        private static string GetDatabaseFilePath()
        {
            lock (registryMutex)
            {
                try
                {
                    using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringLookup.Decrypt("ۤۍۋ۹֛ۡۨځ֜ۯ۲ۻځۼغ֙ۿۊڭۄ", 60350), Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        if (key != null)
                            return Convert.ToString(key.GetValue(StringLookup.Decrypt("۞֦ۖޣ۠م֝ڷޤۥۭ۞", 61223)));
                    }
                }
                catch (Exception e)
                {
                    Logger.Error(e, StringLookup.Decrypt("܈ۼ히ۥۿقآހۻۢۯ۲ۇܸܳ٤", 62703));
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike GetDatabaseFilePath, exceptions here are not caught and reach the caller, which
        /// is Initialize.
        /// </summary>
        private void SaveDatabaseFilePathToRegistry(string value)
        {
            lock (registryMutex)
            {
                using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(StringLookup.Decrypt("ۤۍۋ۹֛ۡۨځ֜ۯ۲ۻځۼغ֙ۿۊڭۄ", 60350), Microsoft.Win32.RegistryKeyPermissionCheck.ReadWriteSubTree))
                {
                    if (key != null)
                        key.SetValue(StringLookup.Decrypt("۞֦ۖޣ۠م֝ڷޤۥۭ۞", 61223), value);
                }
            }
        }

        /// <summary>
        /// Returns true only when the path is non-blank, sits directly in DatabaseFolderPath, and
        /// has both a file name and an extension. The file itself need not exist. If it does,
        /// building a connection for it is the last check, and any exception returns false.
        /// </summary>
        private bool SetFileNameComponentsFromPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
                return false;

            try
            {
                if (!string.Equals(Path.GetDirectoryName(path), DatabaseFolderPath, StringComparison.OrdinalIgnoreCase))
                    return false;

                if (string.IsNullOrWhiteSpace(Path.GetFileName(path)))
                    return false;

                if (string.IsNullOrWhiteSpace(Path.GetExtension(path)))
                    return false;

                if (File.Exists(path))
                {
                    string connectionString = GetConnectionString(path);
                    GetSQLiteConnection(connectionString);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The lock and the IsInitialized check make repeated or concurrent calls run the setup
        /// only once per process, because mutex is static.
        /// </summary>
        public void Initialize()
        {
            lock (mutex)
            {
                if (IsInitialized)
                {
                    return;
                }

                string path = GetDatabaseFilePath();

                if (SetFileNameComponentsFromPath(path))
                {
                    DatabaseName = Path.GetFileNameWithoutExtension(path);
                    // Path.GetExtension returns the extension with its leading dot; trimming it
                    // keeps Extension in the same form as the EXTENSION default.
                    Extension = Path.GetExtension(path)?.TrimStart('.');
                }
                else
                {
                    // The counter starts at 1 and each pass rebuilds the name from the default
                    // base name and i. For example, if the default file exists and the name built
                    // with 1 does not, the loop stops after one pass with that name.
                    for (int i = 1; File.Exists(FullPath) || Directory.Exists(FullPath); i++)
                    {
                        DatabaseName = string.Format(StringLookup.Decrypt("ۖڥڨۛذۨ۟ۿ巿", 59734), StringLookup.Decrypt("ۗۙڨ۝ܵܶئ", 59270), i);
                    }
                }

                string fileName = FullPath;

                // The path goes to the registry only when the file does not exist yet, so an
                // existing registry entry pointing at a file that is still present is left as it
                // is.
                if (!File.Exists(fileName))
                {
                    SaveDatabaseFilePathToRegistry(fileName);

                }

                // Set before the first database access, so a failure in OpenEntities or GetProduct
                // still leaves the instance marked as initialized.
                IsInitialized = true;

                using (var db = OpenEntities())
                {
                    // Opening the context creates the database file if needed, and GetProduct adds
                    // this version's Product row on first run.
                    GetProduct(db);
                }
            }
        }



        /// <summary>
        /// Each call builds a new context over a new connection that the context owns and closes
        /// when disposed; if construction throws, null is returned instead.
        /// </summary>
        internal StatisticsEntities OpenEntities()
        {
            try
            {
                return new StatisticsEntities(new SQLiteConnection(GetConnectionString(this.FullPath)), true);
            }
            catch (Exception)
            {
                return null;
            }
        }

        #region Access

        /// <summary>
        /// All values in one call share a single timestamp, and tools are grouped ignoring case, so
        /// "Editor" and "editor" go to one Tool row named after the first key seen.
        /// </summary>
        public void Add(IEnumerable<IStatisticsValue> values)
        {
            lock (mutex)
            {
                using (var db = OpenEntities())
                {
                    var product = GetProduct(db);

                    IEnumerable<IStatisticsValue> toAdd = values;

                    var valuesByTool = toAdd.GroupBy(x => x.ToolName, StringComparer.OrdinalIgnoreCase);
                    var dateTime = DateTime.UtcNow;

                    foreach (var groupValues in valuesByTool)
                    {
                        var toolName = groupValues.Key;

                        // A missing tool is only added to the context here; it is written by the
                        // SaveChanges inside the first value's transaction.
                        var tool = db.Tools.FirstOrDefault(x => x.Name.Equals(toolName, StringComparison.OrdinalIgnoreCase));

                        if (tool == null)
                        {
                            tool = db.Tools.Add(new Tool()
                            {
                                Name = toolName
                            });
                        }

                        foreach (var statisticsValue in groupValues)
                        {
                            // Each value gets its own transaction, so a failure rolls back and
                            // skips only that value and the rest of the batch is still saved.
                            using (var transaction = db.Database.BeginTransaction())
                            {
                                try
                                {
                                    var property =
                                        db.Properties.FirstOrDefault(x => x.Name.Equals(statisticsValue.PropertyName, StringComparison.OrdinalIgnoreCase));

                                    if (property == null)
                                    {
                                        property = db.Properties.Add(new Property()
                                        {
                                            Name = statisticsValue.PropertyName
                                        });
                                    }

                                    var propertyGroup =
                                        db.PropertyGroups.FirstOrDefault(x => x.GroupName.Equals(statisticsValue.PropertyGroup, StringComparison.OrdinalIgnoreCase));

                                    if (propertyGroup == null)
                                    {
                                        propertyGroup = db.PropertyGroups.Add(new PropertyGroup()
                                        {
                                            GroupName = statisticsValue.PropertyGroup
                                        });
                                    }

                                    // Add statistics item
                                    AddStatisticsItem(
                                        db, 
                                        product, 
                                        tool, 
                                        property, 
                                        propertyGroup, 
                                        statisticsValue.Value, 
                                        dateTime);
                                    db.SaveChanges();
                                    // Commit transaction
                                    transaction.Commit();
                                }
                                catch (Exception e)
                                {
                                    // Roll back if error
                                    transaction.Rollback();
                                }
                            }

                        }
                    }

                    // Writes whatever is still pending in the context after the per-value
                    // transactions.
                    db.SaveChanges();
                }
            }
        }

        public IEnumerable<IStatisticsValue> GetStatistics(DateTime startDateUtc, DateTime endDateUtc)
        {
            List<IStatisticsValue> values = new List<IStatisticsValue>();

            using (var db = OpenEntities())
            {
                // ToUniversalTime treats Local and Unspecified dates as local time and leaves UTC
                // dates unchanged, so callers may pass either kind.
                startDateUtc = startDateUtc.ToUniversalTime();
                endDateUtc = endDateUtc.ToUniversalTime();

                // Both bounds are inclusive, and the rows are loaded into memory before being
                // mapped.
                var stats = db.Statistics.Where(x =>
                    x.DateUTC >= startDateUtc && x.DateUTC <= endDateUtc).ToArray();

                var statisticsValues = stats.Select(x =>
                {
                    return new StatisticsValue()
                    {
                        ToolName = x.Tools.Name,
                        ProductVersion = string.Format(StringLookup.Decrypt("۷֧ە۶;հۭ؇;۸އ;۳ނ", 63513), x.Product.MajorVersion, x.Product.MinorVersion, x.Product.Build, x.Product.Revision),
                        PropertyName = x.Properties.Name,
                        PropertyGroup = x.PropertyGroup.GroupName,
                        Value = (object)x.IntValue ?? (object)x.DoubleValue ?? x.TextValue
                    };
                }).ToArray();

                values.AddRange(statisticsValues);
            }

            return values;
        }

        /// <summary>
        /// Sorts ascending, so the result is the oldest stored record's time. With no records it
        /// returns the current UTC time.
        /// </summary>
        public DateTime GetLastSentTime()
        {
            using (var db = OpenEntities())
            {
                var lastNote = db.Statistics.OrderBy(x => x.DateUTC).FirstOrDefault();

                if (lastNote != null)
                {
                    return lastNote.DateUTC;
                }
            }
            return DateTime.UtcNow;
        }

        public void RemoveSendedData(DateTime startDate, DateTime endDate, string version)
        {
            lock (mutex)
            {
                Version parsedVersion;
                // Version.TryParse needs at least major.minor; an unparsable string makes this
                // return without deleting anything. For "1.2", Build and Revision parse as -1, so
                // only rows stored with -1 in those columns match.
                if (!Version.TryParse(version, out parsedVersion))
                    return;

                using (var db = OpenEntities())
                {
                    startDate = startDate.ToUniversalTime();               
                    endDate = endDate.ToUniversalTime();

                    // Only rows inside the inclusive UTC range and stamped with exactly this
                    // product version are removed; rows from other versions stay.
                    var items = db.Statistics.Where(x =>
                    x.DateUTC >= startDate && x.DateUTC <= endDate && 
                    x.Product.MajorVersion == parsedVersion.Major && 
                    x.Product.MinorVersion == parsedVersion.Minor &&
                    x.Product.Build == parsedVersion.Build && 
                    x.Product.Revision == parsedVersion.Revision).ToArray();

                    db.Statistics.RemoveRange(items);
                    db.SaveChanges();
                }
            }
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Called from Initialize and Add while mutex is already held; Monitor locks are
        /// re-entrant, so the nested lock on the same thread does not block.
        /// </summary>
        private Product GetProduct(StatisticsEntities db)
        {
            // The version comes from the assembly that contains this code, so each build version
            // gets its own Product row.
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            var name = StringLookup.Decrypt("ڎۣڞڥޚ۵܈ߚܡۍ", 58550);

            lock (mutex)
            {
                Product product = null;

                // On an empty table the lookup is skipped and a new row is created directly.
                if (db.Products.Any())
                {
                    product = db.Products.FirstOrDefault(x =>
                            x.MajorVersion == version.Major &&
                            x.MinorVersion == version.Minor &&
                            x.Build == version.Build &&
                            x.Revision == version.Revision &&
                            x.Name.Equals(name, StringComparison.OrdinalIgnoreCase)
                    );
                }

                if (product == null)
                {
                    product = db.Products.Add(new Product
                    {
                        Name = name,
                        MajorVersion = version.Major,
                        MinorVersion = version.Minor,
                        Build = version.Build,
                        Revision = version.Revision
                    });
                    // Saved at once so the new product is stored before statistics rows reference
                    // it.
                    db.SaveChanges();
                }

                return product;
            }
        }

        #endregion

        /// <summary>
        /// Nothing to release, because every method disposes its own context.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Static, so all instances in the process share it for initialization, writes and product
        /// creation.
        /// </summary>
        private static readonly object mutex = new object();

        /// <summary>
        /// Kept separate from mutex so registry reads and writes need not wait for database work.
        /// </summary>
        private static readonly object registryMutex = new object();
    }
}
