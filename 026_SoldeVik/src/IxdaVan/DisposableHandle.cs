/*
 * Wraps a native object pointer so that a native constructor runs when the wrapper is created and
 * a native destructor runs at most once, on Dispose or finalization. Both functions come from the
 * object's vtable as thiscall delegates and are cached per vtable in a shared dictionary. Each
 * live wrapper holds one ResourceLoader reference.
 */
using System;
using System.Collections.Generic;

namespace IxdaVan
{
    public class DisposableHandle : IDisposable
    {
        private IntPtr handle;
        private NativeCallbacks callbacks;

        private class NativeCallbacks
        {
            public ConstructorCallback Constructor;
            public DestructorCallback Destructor;
        }

        [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.ThisCall)]
        private delegate void ConstructorCallback(IntPtr instance);

        [System.Runtime.InteropServices.UnmanagedFunctionPointerAttribute(System.Runtime.InteropServices.CallingConvention.ThisCall)]
        private delegate void DestructorCallback(IntPtr instance);

        public IntPtr Handle
        {
            get
            {
                return handle;
            }

            private set
            {
                handle = value;
            }
        }

        /// <summary>
        /// Shared by all instances and keyed by vtable address, so objects with the same vtable
        /// reuse one delegate pair; entries are never removed.
        /// </summary>
        private static IDictionary<IntPtr, NativeCallbacks> callbackCache = new Dictionary<IntPtr, NativeCallbacks>();

        public DisposableHandle(IntPtr nativeHandle)
        {
            Handle = nativeHandle;
            // Callbacks must be resolved before the constructor call below can use them.
            callbacks = GetCallbacks(nativeHandle);
            callbacks.Constructor(nativeHandle);
            ResourceLoader.AddReference();
        }

        ~DisposableHandle()
        {
            Dispose();
        }

        public void Dispose()
        {
            // The zero check makes repeated Dispose calls, or finalization after Dispose, do
            // nothing.
            if (Handle != IntPtr.Zero)
            {
                callbacks.Destructor(Handle);
                Handle = IntPtr.Zero;
                ResourceLoader.ReleaseReference();
            }
        }

        private static NativeCallbacks GetCallbacks(IntPtr nativeHandle)
        {
            // The object's first pointer-sized word is read as its vtable address.
            IntPtr vtable = System.Runtime.InteropServices.Marshal.ReadIntPtr(nativeHandle);
            lock (callbackCache)
            {
                NativeCallbacks entry;
                if (callbackCache.TryGetValue(vtable, out entry)) return entry;
                entry = new NativeCallbacks();
                entry.Constructor = (ConstructorCallback)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(System.Runtime.InteropServices.Marshal.ReadIntPtr(vtable), typeof(ConstructorCallback));
                // Slot 1 sits at offset IntPtr.Size, e.g. 8 bytes on a 64-bit process.
                entry.Destructor = (DestructorCallback)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(System.Runtime.InteropServices.Marshal.ReadIntPtr(vtable, IntPtr.Size), typeof(DestructorCallback));
                callbackCache[vtable] = entry;
                return entry;
            }
        }
    }

}
