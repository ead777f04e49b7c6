using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyVersion("25.0.4906.0")]
[assembly: AssemblyFileVersion("25.0.4906.0")]

[assembly: ComVisible(false)]
