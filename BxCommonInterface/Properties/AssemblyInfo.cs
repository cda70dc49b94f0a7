using System.Reflection;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("BxCommonInterface")]
[assembly: AssemblyDescription("Calibrator driver interface and data model")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.6.204.0")]
[assembly: AssemblyFileVersion("1.6.204.0")]
