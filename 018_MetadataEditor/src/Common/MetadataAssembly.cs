/*
 * Pairs a loaded plugin assembly with its description attribute. The constructor rejects null for
 * either, so both getters return non-null values and ToString can show the description's friendly
 * name.
 */
using System;
using System.Reflection;
using MetadataEditor.Common.UI;

namespace MetadataEditor.Common {
    public sealed class MetadataAssembly {
        private readonly Assembly _assembly;
        private readonly StandardDescriptionAttribute _description;


        public MetadataAssembly(Assembly assembly, StandardDescriptionAttribute description) {
            if (assembly == null)
                throw new ArgumentNullException("assembly");
            if (description == null)
                throw new ArgumentNullException("description");

            _assembly = assembly;
            _description = description;
        }


        public Assembly Assembly {
            get {
                return _assembly;
            }
        }

        public string AssemblyName {
            get {
                if (_assembly == null)
                    return string.Empty;

                // This is the manifest module's file name, e.g. Std.dll, which LoadDefaultSettings
                // compares with a standard name plus the plugin suffix.
                return _assembly.ManifestModule.Name;
            }
        }

        public StandardDescriptionAttribute Description {
            get {
                return _description;
            }
        }

        public override string ToString() {
            return _description.FriendlyName;
        }
    }
}
