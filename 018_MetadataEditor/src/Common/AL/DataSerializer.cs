/*
 * Converts AbstractData objects to byte arrays with BinaryFormatter and back. The static
 * constructor also hooks an AppDomain AssemblyResolve handler, so types can still be found during
 * deserialization when the requested assembly version differs from what is available. For each
 * unresolved name the handler tries, in order: rewriting the version of names with a given prefix
 * to the one reported by ArcGisUtils, matching an already loaded assembly by simple name and
 * public key token, a guarded Assembly.Load, and a final retry for one kind of System.Core
 * request. s_loading, guarded by s_locker, holds the names currently being loaded.
 */
using MetadataEditor.Common.AL.Data;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text.RegularExpressions;
using SoldeVik.Utils.AL;
using SoldeVik.IxdaVan.Logging;

namespace MetadataEditor.Common.AL
{
    /// <summary>
    /// Utility class to serialize and deserialize the DataTables
    /// </summary>
    public static class DataSerializer
    {
        /// <summary>
        /// Names whose Assembly.Load is in progress; a nested resolve event for the same name
        /// returns null instead of recursing.
        /// </summary>
        static readonly HashSet<string> s_loading;
        static readonly object s_locker;

        static DataSerializer()
        {
            s_loading = new HashSet<string>();
            s_locker = new object();
            // Registered in the static constructor, so the handler is added once per AppDomain,
            // when the class is first used.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Initializes the assembly resolver once to ensure it only gets added only once.
        /// </summary>
        public static void InitializeAssemblyResolver()
        {
            // The call is what matters: touching any static member runs the static constructor
            // first, which registers the handler.
            Logger.Info("Dummy:DataSerializer");
        }

        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;

            string value = args.Name;
            string msg = "Resolving: {0}";
            Logger.Info(msg, value);

            // Only names with this prefix take the version-rewrite path; all others go straight to
            // the loaded-assembly search.
            if (value.StartsWith("SoldeVik.IxdaVan", StringComparison.OrdinalIgnoreCase))
            {
                Logger.Info("Assembly version mismatch detected in SoldeVik. Loading assembly from download location: {0}", value);
                try
                {
                    Regex regex = new Regex(@"(?<Version>\d+(\s*\.\s*\d+){0,3})", RegexOptions.IgnoreCase);
                    Version currentVersion = Version.Parse(regex.Match(value).Groups["Version"].Value);
                    Version version;
                    // A version from configuration takes precedence; the executable's file version
                    // is the fallback.
                    if (!ArcGisUtils.TryGetVersionFromConfig(out version))
                        version = ArcGisUtils.GetArcMapExeFileVersion();

                    // When the versions are equal, nothing is rewritten and the generic strategies
                    // below handle the request.
                    if (version != currentVersion)
                    {
                        value = regex.Replace(value, "SoldeVik.IxdaVan-ArcGIS" + version.ToString());

                        Logger.Info("Loading assembly: {0}", value);
                        Assembly assemblyFromPath = Assembly.Load(new AssemblyName(value));
                        if (assemblyFromPath != null)
                            Logger.Info("Successfully resolve conflict between ArcGIS assembly version {0} and current version {1}", assemblyFromPath.FullName);
                        return assemblyFromPath;
                    }
                }
                catch (Exception exception)
                {
                    // Any failure in the rewrite path is logged, and resolution continues with the
                    // generic strategies.
                    Logger.Error("An error occured while resolving assembly load for missing XTool assembly {0}" + Environment.NewLine, exception);
                }
            }

            // Matching by simple name and token ignores the version, so whichever version is
            // already loaded satisfies the request.
            var name = new AssemblyName(args.Name);
            foreach (var assembly in currentDomain.GetAssemblies())
            {
                var assemblyName = assembly.GetName();
                if (string.Equals(assemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    // Tokens count as equal when both are null or hold the same bytes, so unsigned
                    // assemblies match by name alone.
                    if (CompareTokens(assemblyName.GetPublicKeyToken(), name.GetPublicKeyToken()))
                    {
                        return assembly;
                    }
                }
            }

            try
            {
                lock (s_locker)
                {
                    // A second resolve for a name already being loaded ends here and avoids
                    // unbounded recursion.
                    if (s_loading.Contains(args.Name))
                        return null;
                    s_loading.Add(args.Name);
                }
                
                return Assembly.Load(new AssemblyName(args.Name));
            }
            catch (FileNotFoundException)
            { }
            catch (Exception e)
            {
                // A missing file is ignored silently above; any other error is logged, and both
                // cases still reach the System.Core check.
                Logger.Error(e);
            }
            finally
            {
                // Runs after a successful return too, so a name never stays marked as loading.
                lock (s_locker)
                {
                    s_loading.Remove(args.Name);
                }
            }

            // esri assembly version mismatch
            var strName = name.Version;
            byte[] arcGisToken = { 0x71, 0x0A, 0xF3, 0xD5, 0x74, 0xA7, 0xEB, 0x86 };
            // Example: a request for System.Core, Version=6.1.x.x whose token equals arcGisToken
            // is retried below.
            if (string.Equals(name.Name, "System.Core") && strName != null && strName.Major == 6)
            {
                if (strName.Minor == 0 || strName.Minor == 1)
                {
                    if (CompareTokens(name.GetPublicKeyToken(), arcGisToken))
                    {
                        // Retries with the bare simple name, which drops version and token, so the
                        // later Assembly.Load looks it up by name only; the bare name has no
                        // version, so this branch does not repeat.
                        return CurrentDomain_AssemblyResolve(sender, new ResolveEventArgs("System.Core"));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Compare keys token.
        /// </summary>
        /// <param name="key1"></param>
        /// <param name="key2"></param>
        /// <returns></returns>
        static bool CompareTokens(byte[] key1, byte[] key2)
        {
            // Reference equality also covers the case where both tokens are null.
            if (key1 == key2)
                return true;

            if (key1 == null || key2 == null)
                return false;

            // An empty token and an eight-byte token differ here before any byte is compared.
            if (key1.Length != key2.Length)
                return false;

            for (int i = 0; i < key1.Length; i++)
            {
                if (key1[i] != key2[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Serializes an <see cref="AbstractData"/> into a byte array.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] Serialize(AbstractData data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            using (MemoryStream stream = new MemoryStream())
            {
                BinaryFormatter formatter = new BinaryFormatter();
                // Writes the whole object graph; every reachable type must be serializable or this
                // throws.
                formatter.Serialize(stream, data);
                stream.Position = 0;
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Deserializes a byte array into a <see cref="AbstractData"/>.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static AbstractData Deserialize(byte[] data)
        {
            if (data == null)
                throw new ArgumentNullException("data");

            using (MemoryStream stream = new MemoryStream(data))
            {
                // The Simple style resolves types by assembly simple name rather than the exact
                // version, so data written against another build can still be read.
                BinaryFormatter formatter = new BinaryFormatter
                {
                    AssemblyFormat = FormatterAssemblyStyle.Simple
                };
                // The as cast yields null, not an exception, when the root object is not an
                // AbstractData.
                return formatter.Deserialize(stream) as AbstractData;
            }
        }
    }
}
