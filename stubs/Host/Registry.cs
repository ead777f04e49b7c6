// Part of the start (the host program's stand-in): does what registering the suite does for the host.
// It runs each class's registration function, then reads the host's component categories.
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace IxdaVan.Host
{
    public class Registry
    {
        private readonly Dictionary<string, Type> _types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public Registry(Assembly suite)
        {
            Suite = suite;
            foreach (var type in LoadableTypes(suite).Where(t => t.IsClass && !t.IsAbstract && t.IsPublic))
            {
                GuidAttribute guid;
                // A WPF class's attributes (ValueConversion…) need PresentationFramework, which Mono lacks; the host registers none of them.
                try { guid = type.GetCustomAttribute<GuidAttribute>(); }
                catch (FileNotFoundException) { continue; }
                if (guid == null) continue;
                _types[Normalize(guid.Value)] = type;
                var progId = type.GetCustomAttribute<ProgIdAttribute>();
                _types[progId?.Value ?? type.FullName] = type;
                Register(type);
            }
        }

        public Assembly Suite { get; }

        public IEnumerable<Type> Types => _types.Values.Distinct();

        /// <summary>Class ids are kept as "{GUID}" in upper case.</summary>
        public static string Normalize(string id)
        {
            return Guid.TryParse(id, out var guid) ? "{" + guid.ToString().ToUpperInvariant() + "}" : id;
        }

        /// <summary>The class of a ProgId, a "{CLSID}" or a full name; null for the host's own items.</summary>
        public Type Find(string id)
        {
            if (string.IsNullOrEmpty(id)) return null;
            _types.TryGetValue(Normalize(id), out var type);
            return type;
        }

        /// <summary>The classes whose registry keys stand in one of the host's component categories.</summary>
        public List<Type> InCategory(IEnumerable<string> regKeys)
        {
            return regKeys.Select(k => Find(k.Substring(k.LastIndexOf('\\') + 1))).Where(t => t != null).Distinct().ToList();
        }

        private static void Register(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var method = t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.GetCustomAttribute<ComRegisterFunctionAttribute>() != null);
                if (method == null) continue;
                var regKey = $@"HKEY_CLASSES_ROOT\CLSID\{{{type.GUID.ToString().ToUpperInvariant()}}}";
                var argument = method.GetParameters()[0].ParameterType == typeof(Type) ? (object)type : regKey;
                try
                {
                    method.Invoke(null, new[] { argument });
                }
                catch (Exception e)
                {
                    Console.WriteLine($"registration of {type.FullName} failed: {e.InnerException?.Message ?? e.Message}");
                }
                return;
            }
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
