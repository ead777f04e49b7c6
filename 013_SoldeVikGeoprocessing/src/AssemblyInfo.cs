using System;
using System.Reflection;

//
// Version information for an assembly consists of the following four values:
//
//      Major Version
//      Minor Version
//      Build Number
//      Revision
//
[assembly:AssemblyVersion("9.2.1006.0")]
