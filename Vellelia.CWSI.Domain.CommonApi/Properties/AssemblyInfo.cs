using System.Reflection;

[assembly: AssemblyTitle("Vellelia.CWSI.Domain.CommonApi")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
