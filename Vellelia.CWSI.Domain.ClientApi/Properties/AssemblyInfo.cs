using System.Reflection;

[assembly: AssemblyTitle("Vellelia.CWSI.Domain.ClientApi")]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]
