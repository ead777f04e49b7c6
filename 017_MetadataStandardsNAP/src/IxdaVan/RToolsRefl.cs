/*
 * Resolves reflection members and type names by exact type match. MemberBinder is a
 * System.Reflection.Binder built with a wanted return type and optional generic type arguments. It
 * picks the first candidate method whose generic-ness, return type and parameter types equal what
 * was asked for, with no widening or conversion. TypeNameResolver turns TypeName descriptions into
 * System.Type objects through Type.GetType, trying the assembly-qualified name first and the bare
 * full name second. Its static constructor hooks AppDomain.AssemblyResolve once, so that a request
 * naming the assembly that defines MethodEmitter is answered with that loaded assembly.
 */
using System;
using System.Globalization;
using System.Reflection;


namespace IxdaVan
{

    sealed class MemberBinder : Binder
    {
        /// <summary>
        /// The return type that SelectMethod requires of a MethodInfo; constructors are not checked
        /// against it.
        /// </summary>
        private Type wantedType;
        private Type[] typeArguments;
        /// <summary>
        /// True only when a non-empty typeArguments array was given; it decides whether candidates
        /// must be generic method definitions or must not be.
        /// </summary>
        private bool hasTypeArguments;

        public MemberBinder(Type _wantedType)
        {
            this.wantedType = _wantedType;
        }

        public MemberBinder(Type _wantedType, Type[] _typeArguments)
        {
            this.wantedType = _wantedType;
            this.typeArguments = _typeArguments;
            this.hasTypeArguments = (typeArguments != null && typeArguments.Length > 0);
        }

        public override FieldInfo BindToField(BindingFlags bindingAttr,
                                              FieldInfo[] match,
                                              Object value, CultureInfo culture)
        {
            for (int i = 0; i < match.Length; i++)
            {
                FieldInfo info = match[i];
                if (info.GetType().Equals(value.GetType()))
                    return info;
            }
            return null;
        }

        /// <summary>
        /// Takes the first candidate, in array order, whose generic-ness matches hasTypeArguments
        /// and whose parameter types equal the runtime types of args, or null when none does. Every
        /// argument must be non-null, because IsMatch reads its runtime type. Unlike SelectMethod,
        /// it neither closes generic definitions nor checks the return type.
        /// </summary>
        public override MethodBase BindToMethod(BindingFlags bindingAttr,
                                                MethodBase[] match,
                                                ref Object[] args,
                                                ParameterModifier[] modifiers,
                                                CultureInfo culture,
                                                string[] names, out Object state)
        {
            state = null;

            for (int i = 0; i < match.Length; i++)
            {
                MethodBase methodBase = match[i];
                if (methodBase.IsGenericMethodDefinition != hasTypeArguments)
                    continue;

                if (this.IsMatch(methodBase.GetParameters(), args))
                    return methodBase;
            }

            return null;
        }

        /// <summary>
        /// Only InvalidCastException becomes null; other failures from Convert.ChangeType, such as
        /// FormatException or OverflowException, reach the caller.
        /// </summary>
        public override Object ChangeType(Object value, Type type,
                                          CultureInfo culture)
        {
            try
            {
                return Convert.ChangeType(value, type);
            }
            catch (InvalidCastException)
            {
                return null;
            }
        }

        /// <summary>
        /// Nothing to undo, because BindToMethod never reorders args and leaves state null.
        /// </summary>
        public override void ReorderArgumentArray(ref Object[] args, Object state)
        {
        }

        /// <summary>
        /// Example: with typeArguments {int} and wantedType int, a candidate "T M&lt;T&gt;(T)"
        /// passes the generic checks, is closed to "int M&lt;int&gt;(int)", and is returned if
        /// types is {int}; a non-generic "int M(int)" is skipped because hasTypeArguments is true.
        /// </summary>
        public override MethodBase SelectMethod(BindingFlags bindingAttr,
                                                MethodBase[] match,
                                                Type[] types,
                                                ParameterModifier[] modifiers)
        {
            for (int i = 0; i < match.Length; i++)
            {
                MethodBase methodBase = match[i];
                if (methodBase.IsGenericMethodDefinition != hasTypeArguments)
                    continue;
                // Reached only when hasTypeArguments is true, so typeArguments is non-null here.
                // Definitions with a different number of type parameters would make
                // MakeGenericMethod throw, so they are skipped first.
                if (methodBase.IsGenericMethodDefinition && (methodBase.GetGenericArguments().Length != typeArguments.Length))
                    continue;

                if (methodBase is MethodInfo)
                {
                    MethodInfo info = (MethodInfo)methodBase;
                    // The closed method replaces methodBase, so both the return check and the
                    // parameter check use the substituted types, and the closed method is what
                    // gets returned.
                    if (this.hasTypeArguments)
                        methodBase = info = info.MakeGenericMethod(typeArguments);
                    if (!info.ReturnType.Equals(wantedType))
                        continue;
                }

                if (IsMatch(methodBase.GetParameters(), types))
                    return methodBase;
            }

            return null;
        }

        public override PropertyInfo SelectProperty(BindingFlags bindingAttr,
                                                    PropertyInfo[] match,
                                                    Type returnType,
                                                    Type[] indexes,
                                                    ParameterModifier[] modifiers)
        {
            for (int i = 0; i < match.Length; i++)
            {
                PropertyInfo info = match[i];
                if (info.GetType().Equals(returnType))
                    if (IsMatch(info.GetIndexParameters(), indexes))
                        return info;
            }
            return null;
        }

        /// <summary>
        /// Matches on exact runtime types: a parameter of type object does not accept a string
        /// argument, and a null argument throws.
        /// </summary>
        private Boolean IsMatch(ParameterInfo[] parametersInfo,
                                Object[] parametersImpl)
        {
            if (parametersInfo.Length != parametersImpl.Length)
                return false;

            for (int j = 0; j < parametersInfo.Length; j++)
            {
                if (!parametersInfo[j].ParameterType.Equals(parametersImpl[j].GetType()))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Compares declared parameter types to the requested types by equality only, so base
        /// types, interfaces and conversions never match.
        /// </summary>
        private static Boolean IsMatch(ParameterInfo[] parametersInfo,
                                        Type[] parametersImpl)
        {
            if (parametersInfo.Length != parametersImpl.Length)
                return false;

            for (int j = 0; j < parametersInfo.Length; j++)
            {
                if (!parametersInfo[j].ParameterType.Equals(parametersImpl[j]))
                    return false;
            }

            return true;
        }
    }

    internal sealed class TypeNameResolver
    {
        /// <summary>
        /// The static constructor runs before the first ResolveType or ResolveTypes call, so the
        /// handler is in place whenever Type.GetType needs it.
        /// </summary>
        static TypeNameResolver()
        {
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(OnAssemblyResolve);
        }

        internal static System.Type ResolveType(TypeName metaType)
        {
            // The assembly-qualified form is tried first; the plain full name then lets
            // Type.GetType search the calling assembly and the core library.
            System.Type type = System.Type.GetType(metaType.AssemblyQualifiedName);

            if (type == null)
                type = System.Type.GetType(metaType.FullName);

            // "<Module>", the name of a module's global type, may resolve to null instead of
            // throwing.
            if (type == null && metaType.FullName != "<Module>")
                throw new InvalidOperationException(string.Format("No Type: {0}", metaType.AssemblyQualifiedName));
            return type;
        }

        /// <summary>
        /// Resolves each name in order; the first one that cannot be resolved throws, and no
        /// partial array is returned.
        /// </summary>
        internal static System.Type[] ResolveTypes(TypeName[] metaTypes)
        {
            System.Type[] types = new System.Type[metaTypes.Length];
            for (int i = 0; i < metaTypes.Length; i++)
            {
                types[i] = TypeNameResolver.ResolveType(metaTypes[i]);
            }
            return types;
        }

        /// <summary>
        /// Returning null leaves the request to other handlers or to the default failure. The name
        /// is compared exactly against the full display name, including version, culture and public
        /// key token.
        /// </summary>
        private static Assembly OnAssemblyResolve(object s,
                                                  ResolveEventArgs m_a)
        {
            Assembly execAssembly = typeof(MethodEmitter).Assembly;
            if (m_a.Name == execAssembly.FullName)
                return execAssembly;
            return null;
        }
    }

}
