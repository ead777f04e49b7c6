/*
 * Forces the UI culture read from configuration onto the add-in's own assemblies, so their
 * strongly typed resource classes return strings for that culture rather than for the thread's
 * culture. The static constructor captures the culture once and hooks the assembly load and
 * resolve events. Startup sets a shared started flag under a lock and refreshes every loaded
 * assembly; later loads are refreshed through the load event only while that flag is set.
 * Refreshing an assembly probes its satellite assembly along the culture chain, then sets the
 * static culture property of each recognized resource type. The resolve handler serves
 * ".resources" requests from culture folders under the application directory, and
 * GetLocalizedFilePath applies the same folder fallback to plain files.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources.Tools;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SoldeVik.Utils.AL;
using SoldeVik.Utils.Logging;

namespace SoldeVik.Common.Extensions {
    [Guid("F417797D-6512-489A-A337-C9D403937968")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [ProgId("SoldeVik.Common.Extensions.LocalizationManager")]
    public sealed class LocalizationManager : SoldeVikBaseExtension {
        /// <summary>
        /// Tells the assembly load handler whether to refresh new assemblies; set by Startup,
        /// cleared by Shutdown, always read or written under _lockObject.
        /// </summary>
        private static bool _started;
        private static readonly object _lockObject = new object();
        /// <summary>
        /// Captured once in the static constructor and never re-read, so a configuration change
        /// made after type initialization has no effect in this AppDomain.
        /// </summary>
        private static readonly CultureInfo _currentUICulture = null;

        static LocalizationManager() {
            Logger.Info("Localizing resources");
            _currentUICulture = ConfigurationManager.CurrentUICulture;

            // The handlers are attached at type initialization, before Startup, and are never
            // detached; the load handler does nothing until _started is set, while the resolve
            // handler answers at once.
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(OnAssemblyLoad);
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        public LocalizationManager() {
        }

        public override string Name {
            get {
                return "SoldeVik Localization Manager";
            }
        }

        public override void Startup() {
            // The check-and-set under the lock lets only the first of several Startup calls go on;
            // the refresh itself runs outside the lock.
            lock (_lockObject) {
                if (_started) {
                    return;
                }

                _started = true;
            }

            RefreshResources();
        }

        public override void Shutdown() {
            lock (_lockObject) {
                // The handlers stay attached, so a later Startup call refreshes all assemblies
                // again.
                _started = false;
            }
        }

        public static void RefreshResources() {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                Refresh(assembly);
            }
        }

        /// <summary>
        /// For culture fr-CA and "help.chm" this checks APP_DIRECTORY\fr-CA\help.chm, then
        /// APP_DIRECTORY\fr\help.chm, then APP_DIRECTORY\help.chm, and returns the first that
        /// exists; an error while probing one culture folder is logged and the next candidate is
        /// tried.
        /// </summary>
        public static string GetLocalizedFilePath(string fileName) {
            foreach (var culture in Cultures) {
                try {
                    var filePath = string.Format(@"{0}\{1}\{2}", ConfigurationManager.APP_DIRECTORY, culture, fileName);
                    if (File.Exists(filePath)) {
                        return filePath;
                    }
                } catch (Exception exception) {
                    Logger.Error(exception);
                }
            }

            {
                var filePath = string.Format(@"{0}\{1}", ConfigurationManager.APP_DIRECTORY, fileName);
                if (File.Exists(filePath)) {
                    return filePath;
                }

                // Reached only when neither a culture folder nor the application directory holds
                // the file; the exception carries the last path tried.
                throw new FileNotFoundException("Resource file not found", filePath);
            }
        }

        /// <summary>
        /// Stops at the first neutral culture, so the invariant culture is never yielded. A null
        /// or invariant configured culture yields nothing.
        /// </summary>
        private static IEnumerable<CultureInfo> Cultures {
            get {
                var culture = _currentUICulture;
                // For fr-CA this yields fr-CA and then fr; a neutral culture such as fr yields
                // only itself.
                while (culture != null && !culture.Equals(CultureInfo.InvariantCulture)) {
                    yield return culture;
                    if (culture.IsNeutralCulture) {
                        break;
                    }

                    culture = culture.Parent;
                }
            }
        }

        private static void OnAssemblyLoad(object sender, AssemblyLoadEventArgs args) {
            lock (_lockObject) {
                // Loads before Startup or after Shutdown are ignored and are only picked up by the
                // next RefreshResources.
                if (!_started) {
                    return;
                }
            }

            Refresh(args.LoadedAssembly);
        }

        private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args) {
            var assemblyName = new AssemblyName(args.Name);
            // Only satellite resource requests are handled; returning null leaves any other
            // request to other handlers or to the runtime's normal failure.
            if (!assemblyName.Name.EndsWith(".resources")) {
                return null;
            }

            return ResolveResourceSatelliteAssembly(assemblyName.Name, assemblyName.CultureInfo);
        }

        /// <summary>
        /// Sets the captured culture on every type in the assembly that carries both the
        /// StronglyTypedResourceBuilder GeneratedCodeAttribute and CompilerGeneratedAttribute, then
        /// on a type named Resources_G if there is one.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        private static void Refresh(Assembly assembly) {
            // Skips assemblies in the GAC and those whose AssemblyProduct is not exactly "SoldeVik".
            if (assembly.GlobalAssemblyCache || !IsAssemblyOwned(assembly)) {
                return;
            }

            // Loads the satellite for the most specific culture that has one and stops there; each
            // missing culture only logs an error, so an assembly with no satellite still goes on
            // to have its resource culture set.
            foreach (CultureInfo culture in Cultures) {
                try {
                    assembly.GetSatelliteAssembly(culture);
                    break;
                } catch {
                    Logger.Error("Satellite assembly {0} not found for {1}", assembly.FullName, culture.Name);
                }
            }

            var IType1 = typeof(GeneratedCodeAttribute);
            var IType2 = typeof(CompilerGeneratedAttribute);
            var IType3 = typeof(StronglyTypedResourceBuilder);

            foreach (Type type in assembly.GetTypes()) {
                var attributes = type.GetCustomAttributes(false);
                if (attributes == null || attributes.Length == 0) {
                    continue;
                }

                try {
                    var flag1 = false;
                    var flag2 = false;
                    foreach (Attribute customAttribute in attributes) {
                        // Attribute types are compared exactly, so subclasses of either attribute
                        // do not count, and Tool must equal the builder's full type name.
                        if (!flag1 && customAttribute.GetType() == IType1 && ((GeneratedCodeAttribute)customAttribute).Tool == IType3.FullName) {
                            flag1 = true;
                        }

                        if (!flag2 && customAttribute.GetType() == IType2) {
                            flag2 = true;
                        }

                        // The two attributes may appear in either order; once both are seen the
                        // type is refreshed once and the rest of its attributes are skipped.
                        if (flag1 && flag2) {
                            Refresh(type);
                            break;
                        }
                    }
                } catch (Exception exception) {
                    // A failure on one type is logged and the scan moves on to the next type.
                    Logger.Info(exception, "Skipping type {0} in {1}", type.FullName, assembly.FullName);
                }
            }

            // The lookup uses this exact full name, so a type with that simple name inside a
            // namespace is not found.
            var type2 = assembly.GetType("Resources_G", false);
            if (type2 == null) {
                Logger.Info("Skipping assembly '{0}'; no resource type", assembly.FullName);
                return;
            }

            Refresh(type2);
        }

        private static void Refresh(Type type) {
            var properties = type.GetProperties(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // Takes the first static writable CultureInfo property, public or not, that
            // GetProperties returns; in a class generated by StronglyTypedResourceBuilder this is
            // its Culture property.
            var propertyInfo = properties.FirstOrDefault(GetPropertyIsCultureInfo);

            if (propertyInfo == null) {
                Logger.Info("Type '{0}' (assembly '{1}') has no culture property", type.FullName, type.Assembly.FullName);
                return;
            }

            // The target is null because the property is static; lookups through that resource
            // class then use the captured culture.
            propertyInfo.SetValue(null, _currentUICulture, null);
            Logger.Info("Set '{1}' resource culture to '{0}' (assembly '{2}')", _currentUICulture, type.FullName, type.Assembly.FullName);
        }

        private static bool IsAssemblyOwned(Assembly assembly) {
            try {
                var attributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes != null && attributes.Length > 0) {
                    foreach (AssemblyProductAttribute attribute in attributes) {
                        // string.Equals here is ordinal and case-sensitive, so "soldevik" or
                        // "SoldeVik Tools" does not count as owned.
                        if (!string.Equals(attribute.Product, "SoldeVik")) {
                            continue;
                        }

                        return true;
                    }
                }
            } catch (Exception) {
            }

            // Reached when no product attribute matches or when reading the attributes threw.
            return false;
        }

        /// <summary>
        /// For name "Foo.resources" and culture fr-FR the first probe is
        /// APP_DIRECTORY\fr-FR\Foo.resources.dll; further probes in that folder follow, then a file
        /// named Foo.resources directly in the application directory, and the first that loads is
        /// returned, otherwise null.
        /// </summary>
        private static Assembly ResolveResourceSatelliteAssembly(string name, CultureInfo culture) {
            var filePath = string.Format(@"{0}\{1}\{2}.dll", ConfigurationManager.APP_DIRECTORY, culture, name);
            Assembly fileAssembly;
            fileAssembly = LoadFile(filePath);
            if (fileAssembly != null) {
                return fileAssembly;
            }

            filePath = string.Format(@"{0}\{1}\{2}.resources.dll", ConfigurationManager.APP_DIRECTORY, culture, name);
            fileAssembly = LoadFile(filePath);
            if (fileAssembly != null) {
                return fileAssembly;
            }

            filePath = string.Format(@"{0}\{1}\{2}.resources.dll", ConfigurationManager.APP_DIRECTORY, culture, name);
            fileAssembly = LoadFile(filePath);
            if (fileAssembly != null) {
                return fileAssembly;
            }

            filePath = string.Format(@"{0}\{2}", ConfigurationManager.APP_DIRECTORY, culture, name);
            fileAssembly = LoadFile(filePath);
            return fileAssembly;
        }

        private static Assembly LoadFile(string filePath) {
            // A missing file returns null without logging, so only real load failures reach the
            // error log.
            if (!File.Exists(filePath)) {
                return null;
            }

            try {
                // Loads from the exact path with the current domain's evidence; on failure the
                // error is logged and the null return lets the caller try its next path.
                return Assembly.LoadFile(filePath, AppDomain.CurrentDomain.Evidence);
            } catch (Exception exception) {
                Logger.Error(exception);
            }

            return null;
        }

        private static bool GetPropertyIsCultureInfo(PropertyInfo property) {
            // Requires a setter and a property type of exactly CultureInfo, since Refresh(Type)
            // writes a CultureInfo to it.
            return property.CanWrite && property.PropertyType == typeof(CultureInfo);
        }
    }
}
