using System.Reflection;

[assembly: System.Reflection.AssemblyVersion("2.46.49.0")]
