/*
 * Models type names as a small object tree: a TypeName holds a plain name and an assembly, and
 * ElementTypeName subclasses wrap another TypeName to describe a pointer, by-ref or array of it.
 * Each subclass reports its shape through Kind. Each builds FullName and AssemblyQualifiedName by
 * taking the wrapped name and appending "*", "&" or a bracketed rank suffix before the assembly
 * name. On a wrapper, Assembly reads and writes the innermost wrapped name's identity, so a whole
 * chain shares one assembly. ParseState is a plain holder of public fields.
 */
using System;
using System.Text;

namespace IxdaVan
{
    class TypeName : BaseMethod
    {
        private AssemblyIdentity m_assembly;
        private string m_assemblyQualifiedName;
        public int Flags;

        public TypeName(string name) : base(name)
        {
        }

        /// <summary>
        /// Subclasses override Kind, and the Is* properties below compare against it, so
        /// ArrayTypeName reports IsArray while the pointer and by-ref wrappers report none of the
        /// three.
        /// </summary>
        public virtual Status2 Kind
        {
            get { return Status2.Simple; }
        }

        public bool IsSimple
        {
            get { return this.Kind == Status2.Simple; }
        }

        public bool IsArray
        {
            get { return this.Kind == Status2.Array; }
        }

        public bool IsGeneric
        {
            get { return this.Kind == Status2.Generic; }
        }

        public virtual AssemblyIdentity Assembly
        {
            get { return this.m_assembly; }
            set { this.m_assembly = value; }
        }

        /// <summary>
        /// Built on first read from base.FullName and Assembly.Name and then cached, so Assembly
        /// must be set before that read, and later changes to the name or assembly are not
        /// reflected.
        /// </summary>
        public virtual string AssemblyQualifiedName
        {
            get
            {
                if (this.m_assemblyQualifiedName == null)
                    this.m_assemblyQualifiedName = base.FullName + ", " + this.Assembly.Name;
                return this.m_assemblyQualifiedName;
            }
        }
    }

    sealed class AssemblyIdentity
    {
        private string m_name;

        public AssemblyIdentity(string name)
        {
            this.m_name = name;
        }

        public string Name
        {
            get { return this.m_name; }
            set { this.m_name = value; }
        }
    }

    sealed class ParseState
    {
        public Status Owner;
        public int Start;
        public int End;
        public int Depth;
        public int Position;
        public TypeName Element;
        public int Count;
    }

    sealed class PointerTypeName : ElementTypeName
    {
        public PointerTypeName(TypeName elementType) : base(elementType)
        {
        }

        public override Status2 Kind
        {
            get { return Status2.Pointer; }
        }

        /// <summary>
        /// base.FullName here is ElementTypeName's, which is the wrapped type's full name; for
        /// System.Int32 this gives "System.Int32*".
        /// </summary>
        public override string FullName
        {
            get
            {
                return base.FullName + "*";
            }
        }

        public override string AssemblyQualifiedName
        {
            get
            {
                // Built fresh on each read rather than cached; with element System.Int32 in
                // assembly mscorlib it yields "System.Int32*, mscorlib". The Assembly here is the
                // wrapped type's, reached through ElementTypeName.
                return base.FullName + "*, " + this.Assembly.Name;
            }
        }
    }

    sealed class ByRefTypeName : ElementTypeName
    {
        public ByRefTypeName(TypeName elementType) : base(elementType)
        {
        }

        public override Status2 Kind
        {
            get { return Status2.ByRef; }
        }

        public override string FullName
        {
            get
            {
                return base.FullName + "&";
            }
        }

        public override string AssemblyQualifiedName
        {
            get
            {
                // Same as the pointer form but with "&": "System.Int32&, mscorlib" for the same
                // element.
                return base.FullName + "&, " + this.Assembly.Name;
            }
        }
    }

    sealed class ArrayTypeName : ElementTypeName
    {
        /// <summary>
        /// Number of dimensions; used only to size the bracket suffix.
        /// </summary>
        private int m_rank;

        public ArrayTypeName(TypeName elementType, int rank) : base(elementType)
        {
            this.m_rank = rank;
        }

        public int Rank
        {
            get { return this.m_rank; }
        }

        public override Status2 Kind
        {
            get { return Status2.Array; }
        }

        public override string FullName
        {
            get
            {
                return base.FullName + GetRankSuffix();
            }
        }

        public override string AssemblyQualifiedName
        {
            get
            {
                // Example: rank 2 over System.Int32 in mscorlib gives "System.Int32[,], mscorlib".
                // Nesting works because base.FullName is the element's full name, so an array of
                // pointers reads "System.Int32*[]".
                return base.FullName + GetRankSuffix() + ", " + this.Assembly.Name;
            }
        }

        /// <summary>
        /// Writes one comma between each pair of dimensions: rank 1 gives "[]", rank 2 gives "[,]"
        /// and rank 3 gives "[,,]"; rank 0 also gives "[]".
        /// </summary>
        private string GetRankSuffix()
        {
            StringBuilder suffix = new StringBuilder();
            suffix.Append("[");
            for (int i = 0; i < this.m_rank; i++)
            {
                if (i < this.m_rank - 1)
                    suffix.Append(",");
            }
            suffix.Append("]");
            return suffix.ToString();
        }
    }

    abstract class ElementTypeName : TypeName
    {
        /// <summary>
        /// The wrapper's own name is empty; every name it reports comes from the wrapped TypeName.
        /// </summary>
        internal ElementTypeName(TypeName underlyingType) : base(string.Empty)
        {
            this.m_underlyingType = underlyingType;
        }

        private TypeName m_underlyingType;
        public TypeName Element
        {
            get { return this.m_underlyingType; }
        }

        public override string FullName
        {
            get
            {
                return this.m_underlyingType.FullName;
            }
            set
            {
                // A wrapper's name is derived from its element, so it cannot be set directly.
                throw new NotSupportedException();
            }
        }

        public override string AssemblyQualifiedName
        {
            get
            {
                return this.m_underlyingType.AssemblyQualifiedName;
            }
        }

        /// <summary>
        /// Reads and writes go to the wrapped type, so setting the assembly on any wrapper in a
        /// chain changes it for the innermost TypeName and for every wrapper around it.
        /// </summary>
        public override AssemblyIdentity Assembly
        {
            get { return this.m_underlyingType.Assembly; }
            set { this.m_underlyingType.Assembly = value; }
        }
    }
}
