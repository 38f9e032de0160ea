using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Valnenix Power Controls for SharePoint")]
[assembly: AssemblyCompany("Valnenix")]
[assembly: AssemblyProduct("Power Controls for SharePoint")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Valnenix.Tests")]
