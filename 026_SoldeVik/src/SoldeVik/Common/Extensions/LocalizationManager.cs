/*
 * Applies one configured UI culture to the strongly typed resource classes of SoldeVik assemblies
 * inside an ArcGIS extension, and loads satellite resource assemblies from the application
 * directory. The static constructor reads the culture once and hooks the AppDomain's assembly load
 * and resolve events. Startup calls Run, which sets a shared flag under a lock and then sweeps
 * every assembly already loaded. Until Shutdown clears that flag, OnAssemblyLoad sweeps each newly
 * loaded assembly as it arrives. GetLocalizedFilePath walks the same culture chain to find a
 * per-culture copy of a file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.Framework;
using SoldeVik.Utils;
using SoldeVik.IxdaVan.Logging;
using AssemblyProductAttribute = System.Reflection.AssemblyProductAttribute;
using ConfigurationManager = SoldeVik.Utils.AL.ConfigurationManager;

namespace SoldeVik.Common.Extensions
{
    /// <summary>
    /// A manager for SoldeVik localization.
    /// This class ensures applicationUiCulture is set for all localized resources and all satelite assemblies.
    /// </summary>
    [Guid("F417797D-6512-489A-A337-C9D403937968")]
    [ProgId("SoldeVik.Common.Extensions.LocalizationManager")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class LocalizationManager : SoldeVikBaseExtension
    {
        #region Fields

        /// <summary>
        /// True from the first Run until Shutdown; read by OnAssemblyLoad and written by Run and
        /// Shutdown, always under _initializeLock.
        /// </summary>
        static bool _initialized;
        static readonly object _initializeLock = new object();
        /// <summary>
        /// Assigned once in the static constructor, so configuration changes made after the class
        /// is first touched are not picked up.
        /// </summary>
        static readonly CultureInfo _theCulture;

        #endregion

        #region Constructors

        static LocalizationManager()
        {
            // The logger is set up first so that every later step, including both event handlers,
            // can log.
            Logger.Initialize( new LoggerParameters() );
            Logger.Info( "Assembly Resolver Hooked alarm!" );

            // Assigned before the handlers are hooked, so no handler can run before this field
            // holds the configured value.
            _theCulture = ConfigurationManager.CurrentUiCulture;

            // The static constructor runs once per AppDomain, so each handler is attached once;
            // neither is ever detached, not even by Shutdown.
            AppDomain.CurrentDomain.AssemblyLoad += OnAssemblyLoad;
            AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
        }

        #endregion

        #region Properties

        /// <summary>The add-in's name.</summary>
        /// <remarks>This extension's name will be added to the Customize dialog's list of extensions.</remarks>
        public override string Name
        {
            get { return "LocalizationManager"; }
        }

        #endregion

        #region SoldeVikBaseExtension implementations

        protected override void Startup()
        {
            // Startup only delegates, so the extension framework and direct callers share the
            // one-time guard in Run.
            Run();
        }

        protected override void Shutdown()
        {
            // Only the flag is cleared; the handlers stay attached, but OnAssemblyLoad returns
            // early until Run is called again.
            lock (_initializeLock)
                _initialized = false;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Apply the runtime UI culture to all currently loaded SoldeVik Extension Assemblies 
        /// and their satellite assemblies
        /// </summary>
        public void Run()
        {
            // The flag is set inside the lock but the sweep runs outside it, so a second call
            // returns at once even while the first sweep is still running.
            lock (_initializeLock)
            {
                if (_initialized)
                    return;

                _initialized = true;
            }

            SetRuntimeCulture();
        }

        #endregion

        #region UI Culture

        static void SetRuntimeCulture()
        {
            // Loop through all loaded assemblies.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            // GetAssemblies returns a snapshot; assemblies loaded after this point are handled by
            // OnAssemblyLoad once the flag is set.
            for (var i = 0; i < assemblies.Length; i++)
            {
                SetRuntimeCulture(assemblies[i]);
            }
        }

        static void SetCulture(Type type)
        {
            // Takes the first writable static CultureInfo property, public or not; in a generated
            // resource class this matches the Culture property.
            var property = type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(candidate => candidate.CanWrite && candidate.PropertyType == typeof(CultureInfo));

            if (property == null)
            {
                Logger.Info("{0} does not have a public static CultureInfo property!  {0} in {1} will not be localized.",
                              type.FullName, type.Assembly.FullName);
                return;
            }

            // The target is null because the property is static; once set, the class's resource
            // lookups use this culture instead of the thread's UI culture.
            property.SetValue(null, _theCulture, null);
        }

        static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            lock (_initializeLock)
            {
                // Loads that happen before Run or after Shutdown are ignored.
                if (!_initialized)
                {
                    return;
                }
            }

            SetRuntimeCulture(args.LoadedAssembly);
        }

        static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
        {
            var name = new AssemblyName(args.Name);

            // Returning null leaves every non-resource request to the runtime's normal resolution.
            if (!name.Name.EndsWith(".resources"))
                return null;

            // This handler is not gated by _initialized, so satellite resolution from the
            // application directory works even before Run.
            return LoadAssembly(name.Name, name.CultureInfo);
        }

        #endregion

        #region Static Methods

        static void SetRuntimeCulture(Assembly assembly)
        {
            // Ignore assemblies from the global assembly cache and assemblies of other products.
            if (assembly.GlobalAssemblyCache || !IsSoldeVikAssembly(assembly))
                return;

            // Cache the first satellite assembly that exists for the preferred culture or one of its parents.
            foreach (var uiCulture in CultureInfos)
            {
                // GetSatelliteAssembly throws when no satellite exists for a culture, so the loop
                // moves to the parent; for fr-CA it tries fr-CA, then fr, and stops at the first
                // success.
                try
                {
                    var satellite = assembly.GetSatelliteAssembly( uiCulture );
                    break;
                }
                catch
                {
                    Logger.Error( "Failed to cache satellite assembly '{0}' for culture {1}.",
                        assembly.FullName, uiCulture.Name );
                }
            }

            // These are compared by exact type equality below, so subclasses of these attributes
            // do not match.
            Type generatedCodeAttribute = typeof(System.CodeDom.Compiler.GeneratedCodeAttribute);
            Type compilerGeneratedAttribute = typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute);
            Type resourceBuilderType = typeof(System.Resources.Tools.StronglyTypedResourceBuilder);

            Type[] types;
            try
            {
                types = assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // The exception's Types array keeps the types that did load and holds null for the
                // rest; the nulls are filtered out next.
                types = ex.Types;
            }

            var assemblyTypes = new List<Type>(types.Where(t => t != null));
            foreach (var type in assemblyTypes)
            {
                var customAttributes = type.GetCustomAttributes(false);
                // Types without custom attributes cannot be generated resource classes and are
                // skipped.
                if (customAttributes.Length == 0)
                    continue;

                try
                {
                    var hasGeneratedCodeAttribute = false;
                    var hasCompilerGeneratedAttribute = false;

                    // We break out of the attribute loop as soon as we find a match as an
                    // optimization.
                    for (int j = 0; j < customAttributes.Length; j++)
                    {
                        var attribute = (Attribute)customAttributes[j];
                        if (!hasGeneratedCodeAttribute 
                            && attribute.GetType() == generatedCodeAttribute)
                        {
                            var generatedAttribute = (System.CodeDom.Compiler.GeneratedCodeAttribute)attribute;
                            // The Tool value must equal the full name of
                            // StronglyTypedResourceBuilder, the tool name written into generated
                            // resource classes.
                            if (generatedAttribute.Tool == resourceBuilderType.FullName)
                                hasGeneratedCodeAttribute = true;
                        }
                        
                        if (!hasCompilerGeneratedAttribute 
                            && attribute.GetType() == compilerGeneratedAttribute)
                        {
                            hasCompilerGeneratedAttribute = true;
                        }

                        // Both flags accumulate across the loop, so the two attributes may appear
                        // in either order.
                        if (hasGeneratedCodeAttribute && hasCompilerGeneratedAttribute)
                        {
                            // If this type conforms to the attributes that a Visual Studio
                            // generated Strongly-Typed Resource class would have, then we
                            // can assume that it is indeed a Strongly-Typed Resource class
                            // and we need to assign it a CultureInfo.
                            SetCulture(type);
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure on one type, for example a throwing setter, is logged and the
                    // sweep continues with the next type.
                    Logger.Info(e, "Could not locate resource file for type '{0}' in assembly '{1}'.",
                                   type.FullName, assembly.FullName);
                }
            }

            // A second pass selects types by an ordinal full-name prefix, independent of their
            // attributes.
            var designers = assemblyTypes.Where(t => t.FullName.StartsWith(".Resources.Designer", StringComparison.Ordinal));
            foreach (var designer in designers)
            {
                SetCulture(designer);
            }
        }

        static bool IsSoldeVikAssembly(Assembly assembly)
        {
            try
            {
                // Only an exact, case-sensitive product name match counts.
                return assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false)
                        .Cast<AssemblyProductAttribute>()
                        .Any(assemblyProductAttribute => string.Equals(assemblyProductAttribute.Product, "SoldeVik"));
            }
            catch (Exception)
            {
            }

            // Any failure while reading the attributes makes the assembly count as not belonging
            // to the product.
            return false;
        }

        static Assembly LoadAssembly(string assemblyName, CultureInfo cultureInfo)
        {
            // Candidate paths are tried in order and the first that exists and loads wins; for
            // AppDirectory C:\App, culture fr-CA and name Foo.resources, the first is
            // C:\App\xfr-CA\Foo.resources and the next is C:\App\fr-CA\Foo.resources, with null
            // returned if none loads.
            var assembly = LoadAssembly(string.Format(
                @"{0}\x{1}\{2}", ConfigurationManager.AppDirectory, cultureInfo.Name, assemblyName));

            if (assembly != default(Assembly))
                return assembly;

            assembly = LoadAssembly(string.Format(
                @"{0}\{1}\{2}", ConfigurationManager.AppDirectory, cultureInfo.Name, assemblyName));

            if (assembly != default(Assembly))
                return assembly;

            assembly = LoadAssembly(string.Format(
                @"{0}\x{1}\{2}", ConfigurationManager.AppDirectory, cultureInfo.Name, assemblyName));

            if (assembly != default(Assembly))
                return assembly;

            assembly = LoadAssembly(string.Format(
                @"{0}\{1}\{2}", ConfigurationManager.AppDirectory, cultureInfo.Name, assemblyName));

            return assembly;
        }

        /// <summary>
        /// Returns null both when the file is missing and when loading it throws; in the second
        /// case the error is logged.
        /// </summary>
        static Assembly LoadAssembly(string mypath)
        {
            if (File.Exists(mypath))
            {
                try
                {
                    // LoadFile loads from exactly this path rather than searching the probing
                    // paths.
                    return Assembly.LoadFile(mypath);
                }
                catch (Exception e)
                {
                    Logger.Error(e);
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a value with the IEnumerable type argument being System.Globalization.CultureInfo.
        /// </summary>
        static IEnumerable<CultureInfo> CultureInfos
        {
            get
            {
                // For fr-CA this yields fr-CA and then fr, stopping at the first neutral culture
                // without yielding the invariant culture; a null culture yields nothing.
                CultureInfo currentCulture = _theCulture;
                while (currentCulture != null)
                {
                    yield return currentCulture;
                    if (currentCulture.IsNeutralCulture)
                        break;

                    currentCulture = currentCulture.Parent;
                }
            }
        }

        /// <summary>
        /// Find the localized file path
        /// </summary>
        public static string GetLocalizedFilePath(string fileName)
        {
            string result;

            // First start at highest granularity... e.g. x-en-CA
            // and work all the way down to lowest granularity... e.g. fr for French


            foreach (var uiCulture in CultureInfos )
            {
                try
                {
                    result = string.Format(
                        @"{0}\x$-$\$",
                        ConfigurationManager.AppDirectory, uiCulture, fileName);

                    // The first candidate that exists is returned; a failure for one culture is
                    // logged and the next culture is tried.
                    if (File.Exists(result))
                        return result;
                }
                catch (Exception ex)
                {
                    Logger.Error(ex);
                }
            }
            // Now look in base location

            result = string.Format(
                @"{0}\$",
                ConfigurationManager.AppDirectory, fileName);

            if ( File.Exists( result ) )
                return result;

            // When neither a per-culture nor a base copy exists, the base-location path is
            // reported as the missing file.
            throw new FileNotFoundException( "File not found.", result );
        }

        #endregion

        /// <summary>
        /// Fixed settings passed to Logger.Initialize; the folder and registry key are built from
        /// CompanyName and ModuleName, so LogsFolder is
        /// "SoldeVik\SoldeVik.Common.Extensions\Logs\".
        /// </summary>
        class LoggerParameters : ILoggerParameters
        {
            public string CompanyName
            {
                get { return "SoldeVik"; }
            }

            public string ModuleName
            {
                get { return "SoldeVik.Common.Extensions"; }
            }

            public string LogsFolder
            {
                get
                {
                    return CompanyName + @"\" + ModuleName + @"\Logs\";
                }
            }

            public string LogFileName
            {
                get
                {
                    return "SoldeVik.Common.Extensions.log4net.txt";
                }
            }

            public string RegistryKey
            {
                get { return @"SOFTWARE\" + CompanyName + @"\" + ModuleName + @"\Debug"; }
            }

            public string EnabledValueName
            {
                get { return "LoggerEnabled"; }
            }

            public bool Debug
            {
                get
                {
                    // Always false, whatever the registry holds.
                    return false;
                }
            }
        }
    }
}
