using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Valnenix.Tests")]
