/*
 * Supplies assembly names from the cache of a WinCeGacLoader, constructing a new loader on every
 * lookup and ignoring the processor architecture argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Ide.AssemblyReference;
using Peldevio.ApplicationFramework.Common.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Toolbox.Model
{
  /// <summary>
  /// Class provides functionality to load assemblies from the GAC.
  /// </summary>
  public class GACCF : GACBase
  {
    protected override IEnumerable<AssemblyName> GetAssemblyNames( string assemblyName, ProcessorArchitectures processorArchitectures )
    {
      var directoryLoader = new WinCeGacLoader();
      // A null or empty name returns every cached name; otherwise only exact, case-sensitive name
      // matches are kept.
      if( String.IsNullOrEmpty( assemblyName ) )
      {
        return directoryLoader.AssemblyCache.Keys;
      }

      return directoryLoader.AssemblyCache.Keys.Where( a => a.Name == assemblyName );
    }

    /// <summary>
    /// There is no version filtering, so this returns the same set as GetAssemblyNames.
    /// </summary>
    protected override IEnumerable<AssemblyName> GetNewestAssemblyNames( string assemblyName, ProcessorArchitectures processorArchitectures )
    {
      return GetAssemblyNames( assemblyName, processorArchitectures );
    }
  }
}
