/*
 * Bridges managed code and a native license engine. NativeLibraryLoader2 loads a shared library
 * with dlopen, binds its exported descriptor function and wraps the pointer it returns in an
 * INativeLicenseEngine proxy. NativeMarshal converts values in both directions: strings and byte
 * arrays go into blocks from ResourceLoader.Instance.Allocate, and native results come back as
 * strings, byte arrays, license records, variants and small structs. The read methods free the
 * block they are given, so a native pointer can be passed to only one of them. ProductInfo and
 * LicenseBlobs are plain holders that those readers fill.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using SoldeVik;
using ObriNo.Licensing.Core;

namespace IxdaVan
{
    /// <summary>
    /// Attribute that holds one integer given where it is applied and exposes it read-only through
    /// Value.
    /// </summary>
    class CodeAttribute : System.Attribute
    {
        readonly int value;
        public int Value { get { return value; } }
        public CodeAttribute(int a)
        {
            value = a;
        }
    }

    /// <summary>
    /// Describes a product's name and version
    /// </summary>
    public class ProductInfo
    {
        int version;
        string name;

        public int Version { get { return version; } set { version = value; } }
        public string Name { get { return name; } set { name = value; } }
    }

    /// <summary>
    /// Holds license data and its signature
    /// </summary>
    public class LicenseBlobs
    {
        byte[] signature;
        byte[] licenseData;

        public byte[] Signature { get { return signature; } set { signature = value; } }
        public byte[] LicenseData { get { return licenseData; } set { licenseData = value; } }
    }

    /// <summary>
    /// Loads a shared lib from disk using POSIX functions
    /// </summary>
    class NativeLibraryLoader2 : IDisposable, ILicenseSessionHolder
    {
        /// <summary>
        /// Flag for dlopen that resolves all undefined symbols at load time. A missing dependency
        /// then makes dlopen fail here instead of failing at a later call.
        /// </summary>
        const int RTLD_NOW = 2;

        string name;
        IntPtr handle = IntPtr.Zero;
        /// <summary>
        /// Bound at the end of the constructor. Each call returns the native pointer that Session
        /// wraps.
        /// </summary>
        NativeGetter Descriptor_Func;

        // Create a delegate to match native code signature
        delegate IntPtr NativeGetter();

        /// <summary>
        /// The argument is a path to a library file on disk. Mode 448 is octal 0700, which gives
        /// the owner read, write and execute. If dlopen fails, the exception carries the dlerror
        /// text and is thrown before the file is deleted.
        /// </summary>
        public NativeLibraryLoader2(string libbytes)
        {
            name = libbytes;
            Chmod(libbytes, 448);
            handle = dlopen(libbytes, RTLD_NOW);
            if (handle == IntPtr.Zero)
            {
                string errorMessage = Marshal.PtrToStringAnsi(dlerror());
                throw new Exception("dlopen failure: " + errorMessage + StringLookup.Decrypt("", 58668));
            }

            // The path is removed only after a successful dlopen. The mapping that is already
            // loaded stays usable once the file is gone.
            File.Delete(libbytes);

            IntPtr funcPtr = dlsym(handle, "descriptor");
            if (funcPtr == IntPtr.Zero)
            {
                throw new Exception("Could not find descriptor in dynamically loaded native lib");
            }

            // Turns the exported descriptor symbol into a callable delegate with no arguments that
            // returns a pointer.
            Descriptor_Func = (NativeGetter)Marshal.GetDelegateForFunctionPointer(funcPtr, typeof(NativeGetter));
        }

        /// <summary>
        /// Each read calls descriptor again and builds a new proxy over the returned pointer.
        /// Nothing is cached.
        /// </summary>
        public INativeLicenseEngine Session { get { return DynamicProxyFactory.GetProxy<INativeLicenseEngine>(Descriptor_Func()); } }

        /// <summary>
        /// After dlclose, proxies obtained from Session point into an unloaded library.
        /// </summary>
        public void Dispose()
        {
            dlclose(handle);
        }

		#region Pinvoke

        [DllImport("libc", SetLastError = true, EntryPoint = "chmod")]
        static extern int Chmod(string pathname, int mode);

        [DllImport("libdl.so.2", EntryPoint = "dlopen")]
        static extern IntPtr dlopen(
            string libname,
            int flags
        );

        [DllImport("libdl.so.2", EntryPoint = "dlsym")]
        static extern IntPtr dlsym(
            IntPtr handle,
            string symbol
        );

        [DllImport("libdl.so.2", EntryPoint = "dlclose")]
        static extern int dlclose(
            IntPtr handle
        );

        [DllImport("libdl.so.2", EntryPoint = "dlerror")]
        static extern IntPtr dlerror();

		#endregion
    }

    /// <summary>
    /// Helper functions for marhsalling native pointers to managed objects, and vice versa
    /// </summary>
    public static class NativeMarshal
    {
        // IntPtr.Zero is the null pointer
        public static IntPtr StringToUnmanaged(string a)
        {
            // A null string maps to the null pointer. Otherwise the text is encoded as UTF-8 into
            // a block one byte longer, with a terminating zero. For example, "héllo" is 6 UTF-8
            // bytes, so 7 bytes are allocated and byte 6 is 0.
            if (a == null)
            {
                return IntPtr.Zero;
            }
            var bytes = Encoding.UTF8.GetBytes(a);
            var pointer = ResourceLoader.Instance.Allocate(bytes.Length + 1);
            Marshal.Copy(bytes, 0, pointer, bytes.Length);
            Marshal.WriteByte(pointer, bytes.Length, 0);
            return pointer;
        }

        public static IntPtr ByteArrayToUnmanaged(byte[] a)
        {
            if (a == null)
            {
                return IntPtr.Zero;
            }
            // The layout is a 4-byte Int32 length followed by the bytes. A 3-byte array gives a
            // 7-byte block whose first Int32 is 3, and an empty array gives a 4-byte block holding
            // 0.
            var pointer = ResourceLoader.Instance.Allocate(4 + a.Length);
            Marshal.WriteInt32(pointer, a.Length);
            Marshal.Copy(a, 0, IntPtr.Add(pointer, 4), a.Length);
            return pointer;
        }

        public static IntPtr ToHandle<T0>(T0 a) where T0 : class
        {
            if (a == null)
            {
                return IntPtr.Zero;
            }
            // Expects the argument to be a DisposableHandle and passes back the native handle it
            // stores.
            return (a as DisposableHandle).Handle;
        }

        public static string NativeToString(IntPtr a)
        {
            // Counts bytes up to the first zero and decodes them as UTF-8. The finally block frees
            // the block even if decoding throws, so the pointer is invalid after this call.
            if (a == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                var length = 0;
                while (Marshal.ReadByte(a, length) != 0)
                {
                    ++length;
                }
                var bytes = new byte[length];
                Marshal.Copy(a, bytes, 0, bytes.Length);
                return Encoding.UTF8.GetString(bytes);
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static byte[] ReadByteArray(IntPtr a)
        {
            if (a == IntPtr.Zero)
            {
                return null;
            }
            try
            {
                // Reads the length prefix of the ByteArrayToUnmanaged layout, then copies that
                // many bytes starting at offset 4.
                var bytes = new byte[Marshal.ReadInt32(a)];
                Marshal.Copy(IntPtr.Add(a, 4), bytes, 0, bytes.Length);
                return bytes;
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static ProductLicense[] ReadRecordArray(IntPtr a)
        {
            try
            {
                var licenses = new List<ProductLicense>();
                // Each node holds a next pointer, four string pointers (name, key, owner, email)
                // and three Int32 values. With 8-byte pointers the offsets are 0, 8, 16, 24, 32,
                // 40, 44 and 48.
                var nextOffset = 0;
                var productNameOffset = nextOffset + IntPtr.Size;
                var productKeyOffset = productNameOffset + IntPtr.Size;
                var ownerOffset = productKeyOffset + IntPtr.Size;
                var emailOffset = ownerOffset + IntPtr.Size;
                var typeOffset = emailOffset + IntPtr.Size;
                var seatsOffset = typeOffset + 4;
                var isActiveOffset = seatsOffset + 4;

                // A null pointer marks the end of the list
                while (a != IntPtr.Zero)
                {
                    var license = new ProductLicense();
                    // NativeToString frees each string it reads, so every node's strings are
                    // released as the list is walked.
                    license.ProductName = NativeToString(Marshal.ReadIntPtr(a, productNameOffset));
                    license.ProductKey = NativeToString(Marshal.ReadIntPtr(a, productKeyOffset));
                    license.Type = (LicenseType)Marshal.ReadInt32(a, typeOffset);
                    license.Seats = Marshal.ReadInt32(a, seatsOffset);
                    license.Owner = NativeToString(Marshal.ReadIntPtr(a, ownerOffset));
                    license.Email = NativeToString(Marshal.ReadIntPtr(a, emailOffset));
                    license.IsActive = Marshal.ReadInt32(a, isActiveOffset) != 0;

                    // The next pointer is read before its node is freed, because it lives inside
                    // that node.
                    var next = Marshal.ReadIntPtr(a, nextOffset);
                    ResourceLoader.Instance.Free(a);
                    a = next;

                    licenses.Add(license);
                }
                return licenses.ToArray();
            }
            finally
            {
                // After a normal walk a is IntPtr.Zero here. If reading a node throws, a is still
                // that node and this frees it.
                ResourceLoader.Instance.Free(a);
            }
        }

        public static T0 FromHandle<T0>(IntPtr a) where T0 : class
        {
            // Wraps the pointer in a proxy that implements T0. This method has no null check.
            return DynamicProxyFactory.GetProxy<T0>(a);
        }


        public static Guid ReadGuid(IntPtr a)
        {
            // Reads a length-prefixed byte array and hands it to the Guid byte-array constructor,
            // which takes exactly 16 bytes.
            return new Guid(ReadByteArray(a));
        }

        public static object ReadVariant(IntPtr a)
        {
            if (a == IntPtr.Zero)
            {
                return null;
            }
            // The first Int32 is a type tag, and each case reads its value at offset
            // ResourceLoader.BuildId. The block is freed in finally even when an unknown tag
            // throws.
            var tag = Marshal.ReadInt32(a);
            try
            {
                switch (tag)
                {
                    case 1:
                        return Marshal.ReadInt32(a, ResourceLoader.BuildId) != 0;
                    case 2:
                        return Marshal.ReadInt32(a, ResourceLoader.BuildId);
                    case 3:
                        return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(a, ResourceLoader.BuildId));
                    case 4:
                        // The string pointer is freed by NativeToString, and the outer block is
                        // freed by the finally below.
                        return NativeMarshal.NativeToString(Marshal.ReadIntPtr(a, ResourceLoader.BuildId));
                    case 5:
                        // The value is stored as an OLE Automation date (a day count with a
                        // fraction), converted and marked as UTC.
                        return DateTime.SpecifyKind(DateTime.FromOADate(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(a, ResourceLoader.BuildId))), DateTimeKind.Utc);
                    default:
                        throw new NotSupportedException(string.Format("There was an error parsing a Union from native code. The type tag was {0}. The types supported by managed union parsing are Boolean, Int32, Double, String, and DateTime", tag));
                }
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static LicenseBlobs ReadLicenseBlobs(IntPtr a)
        {
            try
            {
                // The struct holds two pointers to length-prefixed arrays: license data at offset
                // 0 and signature at IntPtr.Size. Each array is freed when read, then the struct
                // itself is freed.
                return new LicenseBlobs
                {
                    LicenseData = ReadByteArray(Marshal.ReadIntPtr(a)),
                    Signature = ReadByteArray(Marshal.ReadIntPtr(a, IntPtr.Size))
                };
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static ProductInfo ReadProductInfo(IntPtr a)
        {
            try
            {
                var result = new ProductInfo();
                // The layout is a name string pointer at offset 0 followed by an Int32 version at
                // IntPtr.Size.
                result.Name = NativeToString(Marshal.ReadIntPtr(a));
                result.Version = Marshal.ReadInt32(a, IntPtr.Size);
                return result;
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static ActivationInfo ReadActivationInfo(IntPtr a)
        {
            try
            {
                // The layout is a license data array pointer at offset 0 followed by an Int32
                // status code at IntPtr.Size.
                return new ActivationInfo
                {
                    LicenseData = ReadByteArray(Marshal.ReadIntPtr(a)),
                    Status = (ActivationError)Marshal.ReadInt32(a, IntPtr.Size)
                };
            }
            finally
            {
                ResourceLoader.Instance.Free(a);
            }
        }

        public static void ReleaseAs<T0>(IntPtr a)
        {
            // If T0 is object, then we're actually talking about stuff like int or float.
            if (typeof(T0).Equals(typeof(object)))
            {
                ReadVariant(a);
                return;
            }
            if (typeof(T0).IsInterface)
            {
                return;
            }
            ResourceLoader.Instance.Free(a);
        }
    }
}
