/*
 * Builds delegate types at run time inside one in-memory dynamic assembly and reuses them by
 * signature. The constructor creates the assembly and its single module. GetOrCreateType turns a
 * return type and argument types into a text key and returns any type already built for that key;
 * otherwise it calls CreateDelegateType and stores the result. CreateDelegateType emits a sealed
 * MulticastDelegate subclass whose constructor and Invoke have no IL bodies and are marked
 * runtime-implemented, which is the shape the CLR expects of a delegate type.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;

namespace IxdaVan
{
    internal sealed class DynamicTypeFactory
    {
        private ModuleBuilder moduleBuilder;
        /// <summary>
        /// Maps the signature key from MakeDelegateCode to the Type built for it; only
        /// GetOrCreateType reads or writes it.
        /// </summary>
        private Hashtable cachedTypes;
        /// <summary>
        /// Set once by the constructor to the first module of the dynamic assembly, which is the
        /// module defined there.
        /// </summary>
        public Module MainModule;

        public DynamicTypeFactory()
        {
            this.cachedTypes = new Hashtable();
            // A fresh GUID in "N" form (32 hex digits, no hyphens) gives each factory its own
            // assembly name, so separate factories get distinct assemblies.
            AssemblyName name = new AssemblyName(Guid.NewGuid().ToString("N"));
            name.Version = new Version(1, 0, 0, 0);
            // Run access means the assembly can be executed but not saved to disk.
            AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(name, AssemblyBuilderAccess.Run);
            // The false argument turns off symbol (debug) information for the module.
            this.moduleBuilder = assemblyBuilder.DefineDynamicModule("~", false);
            Module[] modules = this.moduleBuilder.Assembly.GetModules();
            this.MainModule = modules[0];
        }

        public Type GetOrCreateType(string delegName, Type returnType, Type[] argTypes)
        {
            // The delegate name is not part of the key, so a later call with the same signature
            // but another name gets back the type built under the first name.
            string delegCode = MakeDelegateCode(returnType, argTypes);

            Type type = (Type)this.cachedTypes[delegCode];
            if (type != null)
                return type;

            // On a cache miss the type is built once and stored before it is returned.
            type = CreateDelegateType(delegName, returnType, argTypes);
            this.cachedTypes[delegCode] = type;
            return type;
        }

        /// <summary>
        /// Example: return type int with arguments string and bool gives
        /// "System.Int32System.String,System.Boolean"; commas go only between argument names, not
        /// after the return type.
        /// </summary>
        private static string MakeDelegateCode(Type returnType, Type[] argTypes)
        {
            // With no arguments the key is just the return type's full name, for example
            // "System.Void".
            if (argTypes.Length == 0)
                return returnType.FullName;

            StringBuilder delegNameBuilder = new StringBuilder();
            delegNameBuilder.Append(returnType.FullName);
            for (int i = 0; i < argTypes.Length; i++)
            {
                delegNameBuilder.Append(argTypes[i].FullName);
                if (i < argTypes.Length - 1)
                    delegNameBuilder.Append(",");
            }
            return delegNameBuilder.ToString();
        }

        /// <summary>
        /// Public, so callers can bypass the cache; each call defines a new type in the shared
        /// module.
        /// </summary>
        public Type CreateDelegateType(string delegName, Type returnType,
                                       Type[] argTypes)
        {
            TypeBuilder tb = moduleBuilder.DefineType(delegName,
                                                       TypeAttributes.Public |
                                                       TypeAttributes.Sealed |
                                                       TypeAttributes.AutoClass,
                                                       typeof(MulticastDelegate));
            // Together Family and FamANDAssem equal the Public access value, so the constructor is
            // public; its (object, IntPtr) parameters are the target and function-pointer pair
            // every delegate constructor takes.
            ConstructorBuilder cb = tb.DefineConstructor(MethodAttributes.RTSpecialName |
                                                         MethodAttributes.HideBySig |
                                                         MethodAttributes.Family |
                                                         MethodAttributes.FamANDAssem,
                                                         CallingConventions.Standard, new Type[] { typeof(object), typeof(IntPtr) });
            // CodeTypeMask has the same value as Runtime, so no IL body is emitted and the CLR
            // supplies the implementation; Invoke below is marked the same way.
            cb.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
            // Invoke is public and virtual; VtableLayoutMask has the same value as NewSlot, giving
            // it its own vtable slot. Its signature comes straight from returnType and argTypes.
            MethodBuilder mb = tb.DefineMethod("Invoke", MethodAttributes.HideBySig |
                                                         MethodAttributes.Virtual |
                                                         MethodAttributes.Family |
                                                         MethodAttributes.FamANDAssem |
                                                         MethodAttributes.VtableLayoutMask,
                                                         returnType, argTypes);
            mb.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
            // CreateType finalises the builder; only after this can the returned Type be used to
            // create delegate instances.
            return tb.CreateType();
        }
    }
}
