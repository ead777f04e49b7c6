/*
 * Builds managed wrappers at run time that forward calls on a .NET interface to a native object's
 * function table. GetProxy reads the table address from the first word of the native pointer. On
 * the first request for that address it defines, in one dynamic module, a delegate type per
 * method, a static holder whose static constructor binds one delegate field per table slot, and a
 * proxy class deriving from DisposableHandle. The proxy's methods convert arguments, call the
 * delegate, convert the result and clean up. A compiled constructor lambda is cached per table
 * address under a lock, so later requests only allocate a new proxy around the given pointer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Linq.Expressions;

namespace IxdaVan
{
    /// <summary>
    /// Generates a factory method for a COM interface type.
    /// </summary>
    public static class DynamicProxyFactory
    {
        /// <summary>
        /// Created once by the static constructor; every generated delegate, holder and proxy type
        /// is defined in this module.
        /// </summary>
        static ModuleBuilder ExternModule;
        static AssemblyBuilder ExternAssembly;
        /// <summary>
        /// Cache of compiled proxy constructors keyed by native function table address, not by
        /// interface type; GetProxy reads and writes it only while holding a lock on this
        /// dictionary.
        /// </summary>
        static IDictionary<IntPtr, Func<IntPtr, object>> asInterface = new Dictionary<IntPtr, Func<IntPtr, object>>();
        /// <summary>
        /// Runs before the class is first used, so the module exists before GetProxy defines any
        /// type in it; AssemblyBuilderAccess.Run makes the assembly executable in memory without
        /// saving it.
        /// </summary>
        static DynamicProxyFactory()
        {
            string strAssemblyName = "TypedInteropFactory";
            Diagnostics2.Log("Creating assembly TypedInteropFactory.");
            ExternAssembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName(strAssemblyName), AssemblyBuilderAccess.Run);
            ExternModule = ExternAssembly.DefineDynamicModule("TypedInteropFactoryModule");
            Diagnostics2.Log("Defining dynamic module.");
        }

        /// <summary>
        /// Walks inherited interfaces depth-first, yielding each base interface's methods before
        /// the methods declared on type itself.
        /// </summary>
        public static IEnumerable<System.Reflection.MethodInfo> EnumerateInterfaceMethods(Type type)
        {
            foreach (Type baseInterface in type.GetInterfaces())
            {
                foreach (System.Reflection.MethodInfo method in EnumerateInterfaceMethods(baseInterface))
                    yield return method;
            }
            foreach (System.Reflection.MethodInfo method in type.GetMethods())
                yield return method;
        }

        /// <summary>
        /// Filter for looking up the public static helpers on Marshal, NativeMarshal,
        /// ExceptionThrower and Type below.
        /// </summary>
        const BindingFlags StaticPublic = BindingFlags.Static | BindingFlags.Public;
        /// <summary>
        /// Creates a CLR instance of a COM interface from the specified interface pointer.
        /// </summary>
        /// <typeparam name="T">The public COM interface type for which to generate a factory.</typeparam>
        /// <param name="ptr">The native pointer to a specific interface instance.</param>
        /// <returns>An object that wraps the native interop pointer and delegates calls to the native code.</returns>
        public static T GetProxy<T>(IntPtr ptr)
        {
            // The message shows the requested interface type, not the pointer value.
            Diagnostics2.Log(string.Format("Obtaining interface from native pointer {0}", typeof(T)));
            try
            {
                // A null native pointer yields default(T), which is null for an interface T, and
                // no types are generated.
                if (IntPtr.Zero == ptr)
                    return default(T);

                Type type = typeof(T);
                // A native object's first word holds the address of its function table. That
                // address, not ptr, is the cache key and is baked into the generated static
                // constructor, so objects sharing one table share one proxy type.
                IntPtr instancePtr = Marshal.ReadIntPtr(ptr);
                Func<IntPtr, object> lambda;

                // The lock spans both generation and insertion, so two threads asking for the same
                // table cannot both build types for it.
                lock (asInterface)
                {
                    if (!asInterface.TryGetValue(instancePtr, out lambda))
                    {
                        Diagnostics2.Log("Generating lambda and delegate fields.");
                        string strTypeName = type.Name + "Dynamic";
                        // Abstract plus Sealed gives a static class holding only the delegate
                        // fields. BeforeFieldInit lets the runtime run its static constructor at
                        // or before the first field access, which is when the table slots are
                        // read.
                        TypeBuilder typeBuilder = ExternModule.DefineType(strTypeName, TypeAttributes.Abstract | TypeAttributes.Sealed | TypeAttributes.BeforeFieldInit);
                        ILGenerator staticCtor = typeBuilder.DefineConstructor(MethodAttributes.Private | MethodAttributes.Static | MethodAttributes.HideBySig | MethodAttributes.SpecialName | MethodAttributes.RTSpecialName, CallingConventions.Standard, Type.EmptyTypes).GetILGenerator();

                        // Prefers the generic GetDelegateForFunctionPointer<TDelegate>(IntPtr)
                        // when the runtime has it; the non-generic (IntPtr, Type) overload is the
                        // fallback used inside the loop.
                        System.Reflection.MethodInfo genericGetDelegate = typeof(Marshal).GetMethods(StaticPublic).Where(m => m.Name == "GetDelegateForFunctionPointer" && m.IsGenericMethod).FirstOrDefault();
                        System.Reflection.MethodInfo getDelegate = typeof(Marshal).GetMethods(StaticPublic).Where(m => m.Name == "GetDelegateForFunctionPointer" && !m.IsGenericMethod).FirstOrDefault();

                        // the static constructor keeps the address of the method table in a local
                        LocalBuilder ctorInstancePtrBuilder = staticCtor.DeclareLocal(typeof(IntPtr));
                        // Loads the local's address and calls the IntPtr constructor on it,
                        // initializing the local in place with the table address captured now as a
                        // constant; the 4 or 8 byte form follows the process pointer size.
                        staticCtor.Emit(OpCodes.Ldloca, ctorInstancePtrBuilder);
                        if (IntPtr.Size == 4)
                        {
                            staticCtor.Emit(OpCodes.Ldc_I4, instancePtr.ToInt32());
                            staticCtor.Emit(OpCodes.Call, typeof(IntPtr).GetConstructor(new[] { typeof(int) }));
                        }
                        else
                        {
                            staticCtor.Emit(OpCodes.Ldc_I8, instancePtr.ToInt64());
                            staticCtor.Emit(OpCodes.Call, typeof(IntPtr).GetConstructor(new[] { typeof(long) }));
                        }

                        // regular method indices won't match the index in the library, so order methods by their exact index
                        var methods = typeof(T).GetMethods()
                            .OrderBy(x => x.GetCustomAttribute<CodeAttribute>().Value)
                            .ToArray();

                        // ReadIntPtr(IntPtr, int) reads the function pointer stored at a byte
                        // offset from the table address.
                        System.Reflection.MethodInfo readIntPtr = typeof(Marshal).GetMethod("ReadIntPtr", new[] { typeof(IntPtr), typeof(int) });
                        // Slots start two pointer-sized entries in, and each sorted method takes
                        // the next one. On a 64-bit process the first method reads offset 16, the
                        // second 24 and the third 32; on 32-bit they read 8, 12 and 16. The
                        // CodeAttribute values only set the order, never the offset, and every
                        // method must carry one or the sort above throws. GetMethods on an
                        // interface returns only the methods it declares.
                        int vtableOffset = IntPtr.Size * 2;
                        foreach (System.Reflection.MethodInfo methodInfo in methods)
                        {
                            Diagnostics2.Log(string.Format("Defining delegate type for method {0} {1}", methodInfo.ReturnType, string.Join(",", methodInfo.GetParameters().Select(x => x.ParameterType.Name))));
                            // One delegate type per method, named from T and the method. ThisCall
                            // makes the native call pass the first Invoke argument as the object
                            // pointer.
                            TypeBuilder delegateTypeBuilder = ExternModule.DefineType(type.Name + "+" + methodInfo.Name + ":", TypeAttributes.NotPublic | TypeAttributes.Sealed, typeof(MulticastDelegate));
                            delegateTypeBuilder.SetCustomAttribute(
                                new CustomAttributeBuilder(
                                    typeof(UnmanagedFunctionPointerAttribute).GetConstructor(new[] { typeof(CallingConvention) }),
                                    new object[] { CallingConvention.ThisCall }
                                )
                            );
                            // Family (4) combined with FamANDAssem (2) gives 6, the Public access
                            // value. CodeTypeMask equals the Runtime code type, so the runtime
                            // supplies the body, as it does for every delegate.
                            delegateTypeBuilder.DefineConstructor(MethodAttributes.Family | MethodAttributes.FamANDAssem | MethodAttributes.HideBySig | MethodAttributes.RTSpecialName | MethodAttributes.SpecialName,
                                                            CallingConventions.Standard | CallingConventions.HasThis,
                                                            new[] { typeof(object), typeof(IntPtr) })
                                           .SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
                            // Invoke takes the native this pointer first, then each parameter
                            // mapped through AdaptType, and returns the adapted return type; an
                            // interface argument therefore crosses as IntPtr and a DateTime as
                            // double.
                            var methodBuilder = delegateTypeBuilder.DefineMethod(
                                "Invoke", MethodAttributes.Public | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, CallingConventions.Standard | CallingConventions.HasThis,
                                methodInfo.ReturnType.AdaptType(), new[] { typeof(IntPtr) }.Concat(methodInfo.GetParameters().Select(x => x.ParameterType.AdaptType())).ToArray());
                            // Position 0 is the return value; a bool return gets MarshalAs Bool,
                            // so it is read as a 4-byte Win32 BOOL rather than a single byte.
                            ParameterBuilder pbRet = methodBuilder.DefineParameter(0, ParameterAttributes.Retval, null);
                            var retAtt = methodInfo.ReturnType.AdaptAttribute();
                            if (retAtt != null)
                                pbRet.SetCustomAttribute(retAtt);
                            for (int i = 0; i < methodInfo.GetParameters().Length; i++)
                            {
                                // Position 1 is the leading IntPtr this parameter, so managed
                                // parameter i becomes position i + 2.
                                var paramBuilder = methodBuilder.DefineParameter(i + 2, ParameterAttributes.In, methodInfo.GetParameters()[i].Name);
                                var parAtt = methodInfo.GetParameters()[i].ParameterType.AdaptAttribute();
                                if (parAtt != null)
                                    paramBuilder.SetCustomAttribute(parAtt);
                            }
                            methodBuilder.SetImplementationFlags(MethodImplAttributes.CodeTypeMask);
                            // Completing the delegate type now gives a runtime Type for the holder
                            // field and for closing the generic GetDelegateForFunctionPointer over
                            // it.
                            Type delegateType = delegateTypeBuilder.CreateType();

                            // The proxy loop looks this field up by the same name plus "&", so the
                            // two strings must stay in step.
                            var delegateField = typeBuilder.DefineField(methodInfo.Name + "&", delegateType, FieldAttributes.Public | FieldAttributes.Static);

                            // field = GetDelegateForFunctionPointer(ReadIntPtr(instancePtr, offset))
                            staticCtor.Emit(OpCodes.Ldloc, ctorInstancePtrBuilder);
                            // The offset is baked in per method; on 32-bit the first offset, 8,
                            // uses the short ldc.i4.8 form, while 64-bit offsets from 16 upward
                            // use the general form.
                            staticCtor.EmitLdcI4(vtableOffset);
                            staticCtor.Emit(OpCodes.Call, readIntPtr);
                            // With the generic overload, the delegate type is part of the method
                            // instantiation. Otherwise a Type argument is pushed through ldtoken
                            // and GetTypeFromHandle to match the (IntPtr, Type) overload.
                            if (genericGetDelegate != null)
                            {
                                getDelegate = genericGetDelegate.MakeGenericMethod(new[] { delegateType });
                            }
                            else
                            {
                                System.Reflection.MethodInfo getTypeFromHandle = typeof(Type).GetMethods(StaticPublic).Where(m => m.Name == "GetTypeFromHandle").First();
                                staticCtor.Emit(OpCodes.Ldtoken, delegateType);
                                staticCtor.Emit(OpCodes.Call, getTypeFromHandle);
                            }
                            staticCtor.Emit(OpCodes.Call, getDelegate);
                            staticCtor.Emit(OpCodes.Stsfld, delegateField);
                            // Advances to the next slot for the next method in sorted order.
                            vtableOffset += IntPtr.Size;
                        }

                        staticCtor.Emit(OpCodes.Ret);// end of static constructor

                        // This only completes the type; its static constructor, and with it the
                        // reading of the table, runs later on first field access from a proxy
                        // method.
                        Type delegateHolderType = typeBuilder.CreateType();
                        string proxyTypeName = type.Name + "Proxy";
                        // The proxy derives from DisposableHandle, which holds the native pointer,
                        // and implements T with the methods defined below.
                        TypeBuilder proxyBuilder = ExternModule.DefineType(proxyTypeName, TypeAttributes.NotPublic, typeof(DisposableHandle), new[] { typeof(T) });
                        proxyBuilder.AddInterfaceImplementation(typeof(T));

                        // Getter of the first public instance IntPtr property of DisposableHandle;
                        // each proxy method calls it to obtain the native this pointer.
                        var ptrImplementor = typeof(DisposableHandle).GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(f => f.PropertyType.Equals(typeof(IntPtr))).First().GetMethod;
                        ConstructorInfo ptrField_Base = typeof(DisposableHandle).GetConstructor(new[] { typeof(IntPtr) });
                        foreach (System.Reflection.MethodInfo methodInfo in methods)
                        {
                            List<ArgumentLocal> argumentLocals = new List<ArgumentLocal>();
                            // Public, virtual, final and new-slot, with T's exact name and
                            // signature, so the method implicitly implements the matching
                            // interface method.
                            var methodBuilder = proxyBuilder.DefineMethod(methodInfo.Name, MethodAttributes.Public | MethodAttributes.Final | MethodAttributes.Virtual | MethodAttributes.HideBySig | MethodAttributes.NewSlot, CallingConventions.Standard | CallingConventions.HasThis, methodInfo.ReturnType, methodInfo.GetParameters().Select(x => x.ParameterType).ToArray());

                            FieldInfo delegateField = delegateHolderType.GetField(methodInfo.Name + "&");

                            // Invoke is found by the same adapted parameter list used to define
                            // it; if the two adaptations drift apart, this lookup returns null.
                            System.Reflection.MethodInfo dynamicTypeInvoker = delegateField.FieldType.GetMethod("Invoke", new[] { typeof(IntPtr) }.Concat(methodInfo.GetParameters().Select(x => x.ParameterType.AdaptType())).ToArray());

                            ILGenerator methodILGenerator = methodBuilder.GetILGenerator();
                            LocalBuilder thisLocalBuilder = null;

                            // A CryptoMode return skips conversion and every cleanup step below;
                            // the Invoke result is returned as it comes off the stack.
                            bool mapCastResult = methodInfo.ReturnType.Equals(typeof(CryptoMode));

                            // The local holds the converted result, so the cleanup calls can run
                            // before it is reloaded for ret.
                            if (!typeof(void).Equals(methodInfo.ReturnType) && !mapCastResult)
                                thisLocalBuilder = methodILGenerator.DeclareLocal(methodInfo.ReturnType);

                            // push the delegate and the native "this" pointer of the wrapper
                            methodILGenerator.Emit(OpCodes.Ldsfld, delegateField);
                            // Ldarg_0 is the proxy; the IntPtr getter turns it into the native
                            // this pointer, the first Invoke argument after the delegate.
                            methodILGenerator.Emit(OpCodes.Ldarg_0);
                            methodILGenerator.Emit(OpCodes.Call, ptrImplementor);

                            // map parameter objects into native representation
                            for (int argNo = 0; argNo < methodInfo.GetParameters().Length; argNo++)
                            {
                                // Managed arguments start at index 1 because index 0 is the proxy
                                // itself.
                                methodILGenerator.EmitLdarg(argNo + 1);
                                // When conversion yields an IntPtr, it is stored, remembered with
                                // its managed type for release after the call, and reloaded as the
                                // argument.
                                if (methodILGenerator.EmitToNative(methodInfo.GetParameters()[argNo].ParameterType))
                                {
                                    LocalBuilder argumentLocal = methodILGenerator.DeclareLocal(typeof(IntPtr));
                                    methodILGenerator.Emit(OpCodes.Stloc, argumentLocal);
                                    argumentLocals.Add(new ArgumentLocal() { Local = argumentLocal, ArgType = methodInfo.GetParameters()[argNo].ParameterType });
                                    methodILGenerator.Emit(OpCodes.Ldloc, argumentLocal);
                                }
                            }

                            // Callvirt on the delegate's Invoke performs the native call through
                            // the function pointer bound by the holder's static constructor.
                            methodILGenerator.Emit(OpCodes.Callvirt, dynamicTypeInvoker);

                            if (!mapCastResult)
                            {
                                if (thisLocalBuilder != null)
                                {
                                    methodILGenerator.EmitFromNative(methodInfo.ReturnType);
                                    methodILGenerator.Emit(OpCodes.Stloc, thisLocalBuilder);
                                }

                                // KeepAlive on each interface-typed argument keeps the managed
                                // object reachable until the native call has returned, even though
                                // only its native pointer was passed.
                                System.Reflection.MethodInfo setTerm = typeof(GC).GetMethod("KeepAlive");
                                for (int argNo = 0; argNo < methodInfo.GetParameters().Length; argNo++)
                                {
                                    if (methodInfo.GetParameters()[argNo].ParameterType.IsInterface)
                                    {
                                        methodILGenerator.EmitLdarg(argNo + 1);
                                        methodILGenerator.Emit(OpCodes.Call, setTerm);
                                    }
                                }

                                // Releases each converted argument pointer after the call;
                                // EmitRelease emits nothing for non-interface types.
                                foreach (ArgumentLocal argumentLocal in argumentLocals)
                                    methodILGenerator.EmitRelease(argumentLocal.Local, argumentLocal.ArgType);

                                // Calls the first public static method of ExceptionThrower after
                                // the releases, so converted pointers are released before anything
                                // it raises leaves the method.
                                System.Reflection.MethodInfo throwPending = typeof(ExceptionThrower).GetMethods(StaticPublic).First();
                                methodILGenerator.Emit(OpCodes.Call, throwPending);

                                if (thisLocalBuilder != null)
                                    methodILGenerator.Emit(OpCodes.Ldloc, thisLocalBuilder);
                            }
                            methodILGenerator.Emit(OpCodes.Ret);
                        }

                        #region build constructor that assigns COM instance pointer onto type

                        // As with the delegate constructor, Family plus FamANDAssem yields Public
                        // access, which the public-only GetConstructor lookup below depends on.
                        ILGenerator typeCtor = proxyBuilder.DefineConstructor(MethodAttributes.Family | MethodAttributes.FamANDAssem | MethodAttributes.HideBySig | MethodAttributes.RTSpecialName | MethodAttributes.SpecialName,
                                                                   CallingConventions.Standard | CallingConventions.HasThis,
                                                                   new[] { typeof(IntPtr) }).GetILGenerator();
                        typeCtor.Emit(OpCodes.Ldarg_0);
                        typeCtor.Emit(OpCodes.Ldarg_1);
                        // Hands the native pointer to the DisposableHandle base constructor; the
                        // getter used by every proxy method reads it back.
                        typeCtor.Emit(OpCodes.Call, ptrField_Base);
                        typeCtor.Emit(OpCodes.Ret);
                        Type pnt = proxyBuilder.CreateType();

                        var instance = Expression.Parameter(typeof(IntPtr));

                        // Compiling new Proxy(ptr) into a delegate once avoids reflection on every
                        // later request for the same table.
                        lambda = Expression.Lambda<Func<IntPtr, object>>(
                                    Expression.New(
                                        pnt.GetConstructor(new[] { typeof(IntPtr) }),
                                        instance),
                                     instance).Compile();
                        #endregion

                        // Add throws on a duplicate key, but the lock and the TryGetValue above
                        // ensure the key is new here.
                        asInterface.Add(instancePtr, lambda);
                    }
                }
                Diagnostics2.Log("Invoking lambda...");
                // The lambda receives the original interface pointer, not the table address, so
                // each call creates a new proxy around ptr.
                T s = (T)lambda(ptr);
                Diagnostics2.Log("AsInterface succeeded.");
                return s;
            }
            catch (Exception e)
            {
                Diagnostics2.Log("Exception occurred in building native method wrapper; prinout: " + e.ToString());
                // Rethrows with the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Maps a managed type to the form Invoke declares: primitives (bool included), enums and
        /// void pass through, DateTime becomes double, and any other type, strings and interfaces
        /// alike, becomes IntPtr.
        /// </summary>
        private static Type AdaptType(this Type t)
        {
            if (t.IsPrimitive ||
                    t.Equals(typeof(void))) // test for delegate method return type
            {
                return t;
            }

            if (t.IsEnum)
                return t;

            if (t.Equals(typeof(DateTime)))
                return typeof(double);

            return typeof(IntPtr);
        }

        /// <summary>
        /// Only bool gets a marshaling attribute, UnmanagedType.Bool, the 4-byte form; every other
        /// type returns null, and the callers then skip SetCustomAttribute.
        /// </summary>
        private static CustomAttributeBuilder AdaptAttribute(this Type t)
        {
            if (t.Equals(typeof(bool)))
                return new CustomAttributeBuilder(typeof(MarshalAsAttribute).GetConstructor(new[] { typeof(UnmanagedType) }),
                        new object[] { UnmanagedType.Bool });
            else
                return null;
        }

        /// <summary>
        /// Emits the conversion of the managed argument already on the stack to its native form.
        /// Returns true only when the result is an IntPtr to keep in a local; primitives and enums
        /// need nothing.
        /// </summary>
        private static bool EmitToNative(this ILGenerator a, Type topType)
        {
            if (topType.IsPrimitive)
                return false;
            if (topType.IsEnum)
                return false;
            if (topType.Equals(typeof(DateTime)))
            {
                a.Emit(OpCodes.Call, typeof(DateTime).GetMethod("get_Ticks"));
                return false;
            }
            if (topType.IsInterface)
            {
                // Interface arguments use the first public static generic NativeMarshal method
                // returning IntPtr, closed over the interface type.
                System.Reflection.MethodInfo castImpl = typeof(NativeMarshal)
                    .GetMethods(StaticPublic)
                    .Where(m => m.IsGenericMethod && m.ReturnType.Equals(typeof(IntPtr)))
                    .First()
                    .MakeGenericMethod(new[] { topType });
                a.Emit(OpCodes.Call, castImpl);
                return true;
            }

            // Any other type needs a non-generic NativeMarshal method taking exactly that type and
            // returning IntPtr; if none exists, building the proxy fails with
            // NotImplementedException before any call is made.
            System.Reflection.MethodInfo convertImpl = typeof(NativeMarshal)
                .GetMethods(StaticPublic)
                .Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Equals(topType) && m.ReturnType.Equals(typeof(IntPtr)))
                .FirstOrDefault();
            if (convertImpl == null)
                throw new NotImplementedException(string.Format("Can't identify BOTH: an GetInterfacePtrForObject(object), and an T GetInterfacePtrForObject<T>(object). Remap type to IntPtr and reinterpret cast instead. Type is: {0}", topType));
            a.Emit(OpCodes.Call, convertImpl);
            return true;
        }

        /// <summary>
        /// Emits the conversion of the native result on the stack back to the managed return type,
        /// mirroring AdaptType. DateTime comes back from the double through FromOADate, interfaces
        /// through the generic NativeMarshal method taking one IntPtr, and other types through a
        /// NativeMarshal method from IntPtr to that type.
        /// </summary>
        private static void EmitFromNative(this ILGenerator a, Type topType)
        {
            if (topType.IsPrimitive || topType.Equals(typeof(void)) || topType.IsEnum)
                return;
            if (topType.Equals(typeof(DateTime)))
            {
                a.Emit(OpCodes.Call, typeof(DateTime).GetMethod("FromOADate"));
                return;
            }
            if (topType.IsInterface)
            {
                System.Reflection.MethodInfo castImpl = typeof(NativeMarshal)
                    .GetMethods(StaticPublic)
                    .Where(m => m.IsGenericMethod && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Equals(typeof(IntPtr)))
                    .First()
                    .MakeGenericMethod(new[] { topType });
                a.Emit(OpCodes.Call, castImpl);
                return;
            }

            System.Reflection.MethodInfo convertImpl = typeof(NativeMarshal)
                .GetMethods(StaticPublic)
                .Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Equals(typeof(IntPtr)) && m.ReturnType.Equals(topType))
                .FirstOrDefault();
            if (convertImpl == null)
                throw new NotImplementedException(string.Format("Can't identify a conversion from IntPtr. Remap type to IntPtr and reinterpret cast instead. Type is: {0}", topType));
            a.Emit(OpCodes.Call, convertImpl);
        }

        /// <summary>
        /// Emits a release call for an interface-typed argument local; every other type, including
        /// non-interface values EmitToNative stored, is left alone.
        /// </summary>
        private static void EmitRelease(this ILGenerator a, LocalBuilder local, Type topType)
        {
            if (topType.IsPrimitive || topType.Equals(typeof(void)) || topType.IsEnum)
                return;
            if (topType.Equals(typeof(DateTime)) || !topType.IsInterface)
                return;

            // The release helper is the first NativeMarshal method taking one IntPtr and returning
            // void, closed over the interface type; it must exist and be generic, or building the
            // proxy throws here.
            System.Reflection.MethodInfo releaseImpl = typeof(NativeMarshal)
                .GetMethods(StaticPublic)
                .Where(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.Equals(typeof(IntPtr)) && m.ReturnType.Equals(typeof(void)))
                .FirstOrDefault()
                .MakeGenericMethod(new[] { topType });
            a.Emit(OpCodes.Ldloc, local);
            a.Emit(OpCodes.Call, releaseImpl);
        }

        /// <summary>
        /// Uses the one-byte ldc.i4.0 to ldc.i4.8 forms for 0 to 8 and the general ldc.i4 form
        /// otherwise; for example 8 emits ldc.i4.8, while 16 emits ldc.i4 16.
        /// </summary>
        private static void EmitLdcI4(this ILGenerator a, int value)
        {
            switch (value)
            {
                case 0:
                    a.Emit(OpCodes.Ldc_I4_0);
                    return;
                case 1:
                    a.Emit(OpCodes.Ldc_I4_1);
                    return;
                case 2:
                    a.Emit(OpCodes.Ldc_I4_2);
                    return;
                case 3:
                    a.Emit(OpCodes.Ldc_I4_3);
                    return;
                case 4:
                    a.Emit(OpCodes.Ldc_I4_4);
                    return;
                case 5:
                    a.Emit(OpCodes.Ldc_I4_5);
                    return;
                case 6:
                    a.Emit(OpCodes.Ldc_I4_6);
                    return;
                case 7:
                    a.Emit(OpCodes.Ldc_I4_7);
                    return;
                case 8:
                    a.Emit(OpCodes.Ldc_I4_8);
                    return;
                default:
                    a.Emit(OpCodes.Ldc_I4, value);
                    return;
            }
        }

        /// <summary>
        /// Chooses the shortest ldarg form: indices 0 to 3 have dedicated opcodes, indices up to
        /// 255 use ldarg.s with a byte operand and indices up to 65535 use the general ldarg;
        /// larger indices throw.
        /// </summary>
        private static void EmitLdarg(this ILGenerator a, int index)
        {
            if (index < 4)
            {
                switch (index)
                {
                    case 0:
                        a.Emit(OpCodes.Ldarg_0);
                        return;
                    case 1:
                        a.Emit(OpCodes.Ldarg_1);
                        return;
                    case 2:
                        a.Emit(OpCodes.Ldarg_2);
                        return;
                    case 3:
                        a.Emit(OpCodes.Ldarg_3);
                        return;
                    default:
                        return;
                }
            }
            if (index < 256)
            {
                a.Emit(OpCodes.Ldarg_S, (byte)index);
                return;
            }
            if (index < 65536)
            {
                a.Emit(OpCodes.Ldarg, (ushort)index);
                return;
            }
            throw new InvalidOperationException("Argument index is out of range.");
        }

        /// <summary>
        /// Pairs a converted argument's IntPtr local with its managed parameter type, so
        /// EmitRelease can pick the release for that type.
        /// </summary>
        private class ArgumentLocal
        {
            public LocalBuilder Local;
            public Type ArgType;
        }
    }
}
