using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("TorlaRex.Tests")]
