using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyCulture("")]
[assembly: AssemblyTitle("Tools")]
[assembly: AssemblyDescription("Peldevio.ApplicationFramework.Tools.AuditTrailTool")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("PELDEVIO ApplicationFramework")]
[assembly: AssemblyProduct("Tools")]
[assembly: AssemblyCopyright("Copyright (c)2010 PELDEVIO ApplicationFramework. All rights reserved.")]
[assembly: AssemblyTrademark("PELDEVIO")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("2.52.48.0")]
[assembly: AssemblyMetadata("TPVersion", "17.0.0.0")]
