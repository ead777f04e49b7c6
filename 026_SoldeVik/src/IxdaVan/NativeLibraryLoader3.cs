using System.Runtime.InteropServices;

namespace IxdaVan
{
    /// <summary>
    /// 文件自销毁
    /// </summary>                     
    internal class NativeLibraryLoader3 : System.IDisposable, ILicenseSessionHolder
    {
        private delegate System.IntPtr NativeIntGetter();

        // HINSTANCE LoadLibrary(_In_z_ LPCSTR lpFileName);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "LoadLibrary", SetLastError = true)]
        private static extern System.IntPtr LoadLibrary(string fileName);
        // BOOL FreeLibrary(_In_ HMODULE hLibModule);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "FreeLibrary", SetLastError = true)]
        private static extern bool FreeLibrary(System.IntPtr module);
        [System.Runtime.InteropServices.DllImport("kernel32.dll", EntryPoint = "GetProcAddress", SetLastError = true)]
        private static extern System.IntPtr GetProcAddress(System.IntPtr module, string p1);
        /// <summary>
        /// 内部引用对象
        /// </summary>
        private NativeIntGetter getter;
        /// <summary>
        /// 库文件地址
        /// </summary>
        private string libraryPath;
        /// <summary>
        /// DLL句柄
        /// </summary>
        private System.IntPtr libraryHandle = System.IntPtr.Zero;

        /// <summary>
        /// 引用dll文件，并执行相关操作
        /// </summary>
        /// <param name="fileName">dll文件地址</param>
        public NativeLibraryLoader3(string fileName)
        {
            libraryPath = fileName;
            libraryHandle = LoadLibrary(fileName);
            if (libraryHandle == System.IntPtr.Zero) throw new System.Exception(string.Format("dll文件载入失败：{0}", System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
            System.IntPtr ip = GetProcAddress(libraryHandle, "dtm");
            if (ip == System.IntPtr.Zero) throw new System.Exception(string.Format("获取函数地址失败：{0}", System.Runtime.InteropServices.Marshal.GetLastWin32Error()));
            // 这里将动态库的方法映射
            getter = (NativeIntGetter)System.Runtime.InteropServices.Marshal.GetDelegateForFunctionPointer(ip, typeof(NativeIntGetter));
        }
        /// <summary>
        /// 引用对象
        /// </summary>                                         
        public INativeLicenseEngine Current
        {
            get
            {
                return DynamicProxyFactory.GetProxy<INativeLicenseEngine>(getter.Invoke());
            }
        }

        /// <summary>
        /// 释放库并删除库文件
        /// </summary>
        public void Dispose()
        {
            try
            {
                bool flag = libraryHandle != System.IntPtr.Zero;
                if (flag)
                {
                    bool flag2 = true;
                    int num = 0;
                    while (num < 10000 & flag2)
                    {
                        flag2 = FreeLibrary(libraryHandle);
                        num++;
                    }
                    System.IO.File.Delete(libraryPath);
                }
                libraryHandle = System.IntPtr.Zero;
            }
            catch
            {
            }
        }
    }
}
