using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PeltaTix.Tests")]
