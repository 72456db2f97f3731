using System;
using System.Reflection;
using System.Runtime.InteropServices;


[assembly: Guid("e8260ccb-b253-4d72-98e1-344cef292c01")]
[assembly: Obfuscation(Exclude = false)]
[assembly: AssemblyVersion("2.0.0.0")]
