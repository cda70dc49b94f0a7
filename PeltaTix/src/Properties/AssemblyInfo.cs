using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaTix.Tests")]
[assembly: InternalsVisibleTo("SimulatedMC4")]
