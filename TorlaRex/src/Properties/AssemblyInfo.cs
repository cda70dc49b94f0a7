using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TorlaRex.Tests")]
[assembly: InternalsVisibleTo("SimulatedMC6")]
