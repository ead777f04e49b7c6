/*
 * Wraps a native library that is loaded at runtime: a static loader picks the 32- or 64-bit DLL
 * beside the executing assembly, binds three of its exports to delegates, and exposes them as
 * static calls. NativeBridge and GridBridge each ask the loader for a native provider object on
 * construction and keep one context from it. Every public bridge method then forwards its
 * arguments to a single call on that context. Because each bridge constructor calls GetInstance,
 * creating either bridge first runs the loader's static constructor.
 */
using System;
using System.Runtime.InteropServices;
using SoldeVik.IxdaVan.Logging;
using SoldeVik.IxdaVan.Tools.GridFromContours;

namespace IxdaVan
{
    internal sealed class NativeBridge
    {
        private readonly INativeRenderContext renderContext;

        /// <summary>
        /// Calls GetInstance on every construction, so each bridge keeps the render context from
        /// its own call to the native provider.
        /// </summary>
        public NativeBridge()
        {
            renderContext = NativeLibraryLoader.GetInstance().GetRenderContext();
        }

        public void AttachHandle(IntPtr profiter)
        {
            renderContext.Attach(profiter);
        }

        public void DetachAll()
        {
            renderContext.Release();
        }

        public void ReleaseHandle(IntPtr gradx)
        {
            renderContext.Detach(gradx);
        }

        public void RegisterHandle(IntPtr profiter)
        {
            renderContext.Unbind(profiter);
        }

        public void UnregisterHandle(IntPtr quadtree)
        {
            renderContext.Register(quadtree);
        }

        public void SetHandleMode(IntPtr profiter, int x)
        {
            renderContext.SetOption(profiter, x);
        }

        public void SetScale(double width)
        {
            renderContext.SetScale(width);
        }

    }

    internal static class NativeLibraryLoader
    {

        /// <summary>
        /// Set only by the static constructor; each stays null if binding failed at or before its
        /// export.
        /// </summary>
        private static GetInstanceDelegate getInstanceFunction;

        private static QueryDelegate queryFunction;
        private static TransformDelegate transformFunction;

        private const string LibraryName = "IxdaVan.dll";
        private const string LibraryName64 = "IxdaVan64.dll";

        [DllImport("kernel32.dll", EntryPoint = "LoadLibrary")]
        private static extern IntPtr LoadLibrary(string dllToLoad);
        [DllImport("kernel32.dll", EntryPoint = "GetProcAddress")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procedureName);

        /// <summary>
        /// LoadLibrary and GetProcAddress run on each call, and the raw pointer is wrapped as a
        /// delegate of type T0. GetDelegateForFunctionPointer throws when the lookup returns
        /// IntPtr.Zero, so a missing export shows up here as an exception.
        /// </summary>
        public static Delegate GetFunctionDelegate<T0>(string dllPath, string functionName)
        {
            return Marshal.GetDelegateForFunctionPointer(GetProcAddress(LoadLibrary(dllPath), functionName), typeof(T0));
        }

        static NativeLibraryLoader()
        {
            var directory = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            // For example, in a 64-bit process this becomes the assembly's directory, a separator,
            // then IxdaVan64.dll.
            var dllPath = directory + System.IO.Path.DirectorySeparatorChar + (is64Bits() ? LibraryName64 : LibraryName);
            // Exports are bound in this order, and an exception stops the sequence: fields bound
            // earlier keep their delegates and the later ones stay null. The error is logged, not
            // rethrown.
            try
            {
                getInstanceFunction = (GetInstanceDelegate)GetFunctionDelegate<GetInstanceDelegate>(dllPath, "getXTPointHandler");
                queryFunction = (QueryDelegate)GetFunctionDelegate<QueryDelegate>(dllPath, "computePoissonInterpolation");
                transformFunction = (TransformDelegate)GetFunctionDelegate<TransformDelegate>(dllPath, "computePoissonInterpolationRectange");
            }
            catch (Exception e)
            {
                Logger.Error(e, string.Format("Unable to load library {0}", dllPath));
            }
        }

        public static INativeContextProvider GetInstance()
        {
            return getInstanceFunction.Invoke();
        }

        /// <summary>
        /// Passes -1 for both ref arguments and drops whatever the native call writes back;
        /// InvokeQuery lets the caller supply and read those two values.
        /// </summary>
        public static double QueryValue(IntPtr profiter, IntPtr width, IntPtr height, IntPtr points)
        {
            int num = -1;
            int num2 = -1;
            return queryFunction.Invoke(profiter, width, height, points, ref num, ref num2);
        }

        public static double InvokeQuery(IntPtr profiter, IntPtr width, IntPtr height, IntPtr points, ref int withdraw, ref int keyfier)
        {
            return queryFunction.Invoke(profiter, width, height, points, ref withdraw, ref keyfier);
        }

        public static double InvokeTransform(IntPtr profiter, IntPtr width, IntPtr height, IntPtr points, double x, double y, double w, double h)
        {
            return transformFunction.Invoke(profiter, width, height, points, x, y, w, h);
        }

        private static bool is64Bits()
        {
            return Environment.Is64BitProcess;
        }

        private delegate INativeContextProvider GetInstanceDelegate();

        private delegate double QueryDelegate(IntPtr profiter, IntPtr width, IntPtr height, IntPtr points,
                                              ref int withdraw, ref int keyfier);

        private delegate double TransformDelegate(IntPtr profiter, IntPtr width, IntPtr height, IntPtr points,
                                                  double x, double y, double w, double h);
    }
    internal sealed class GridBridge
    {
        /// <summary>
        /// Taken from the provider's GetPrimaryContext, unlike NativeBridge, which keeps the render
        /// context.
        /// </summary>
        private readonly INativeContourGrid grid;

        public GridBridge()
        {
            grid = NativeLibraryLoader.GetInstance().GetPrimaryContext();
        }

        public void ConnectPoints(XTPoint x, XTPoint y)
        {
            grid.AddSegment(x, y);
        }

        public void SetPointWeight(XTPoint x, double y)
        {
            grid.AddPointWithValue(x, y);
        }

        /// <summary>
        /// The count comes from x.Length, so a null array throws NullReferenceException here before
        /// the native call.
        /// </summary>
        public void SetContourValues(XTPoint[] x, double length)
        {
            grid.AddPointArray(x, x.Length, length);
        }

        public void ConnectPointsWithValue(XTPoint x, XTPoint y, double origCD)
        {
            grid.AddSegmentWithValue(x, y, origCD);
        }

        /// <summary>
        /// As with SetContourValues, the element count is x.Length and a null array fails before
        /// reaching the native grid.
        /// </summary>
        public void SetBoundary(XTPoint[] x, double origCD)
        {
            grid.AddPointArrayWithValue(x, x.Length, origCD);
        }

        public bool TryGetValue(XTPoint x, out double y)
        {
            return grid.TryGetValue(x, out y);
        }

        /// <summary>
        /// The native grid fills out_z and check, and this wrapper does not check their lengths
        /// against x.
        /// </summary>
        public void Evaluate(XTPoint[] x, out double[] out_z, out bool[] check)
        {
            grid.GetGridResults(x, x.Length, out out_z, out check);
        }

        public void Build()
        {
            grid.Build();
        }

        /// <summary>
        /// Forwards to EndBuild on the grid rather than clearing anything in managed code.
        /// </summary>
        public void Reset()
        {
            grid.EndBuild();
        }
    }
}
