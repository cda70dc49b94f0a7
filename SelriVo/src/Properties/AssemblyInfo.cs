using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("SelriVo.Tests")]
