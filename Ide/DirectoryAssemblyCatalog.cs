/*
 * Builds a MEF aggregate catalog from the .dll files that sit directly in one directory, scanning
 * them once when the catalog is constructed. For each file whose assembly name can be read and
 * that passes the caller's filter, the caller's factory creates a part catalog, which is added as
 * a child. Files that are not .NET assemblies are skipped quietly. Other system errors for a
 * single file are logged as warnings unless ignoreExceptions is set, and the scan continues with
 * the next file.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using Core.Utilities.Assertion;
using Resources;

internal class DirectoryAssemblyCatalog : AggregateCatalog
{
    private static readonly log4net.ILog LogInstance = log4net.LogManager.GetLogger(typeof(DirectoryAssemblyCatalog));

    private readonly bool ignoreExceptions = false;

    private readonly Func<AssemblyName, ComposablePartCatalog> createCatalog;

    private readonly Func<AssemblyName, bool> filter;

    private readonly string path;

    public DirectoryAssemblyCatalog(Func<AssemblyName, ComposablePartCatalog> createCatalog, string path, Func<AssemblyName, bool> filter, bool ignoreExceptions = false)
    {
        Assert.IsNotNull(createCatalog, LogMessagesResources.Assert_Arguments);

        this.createCatalog = createCatalog;
        // A relative path resolves against the process's current directory at the moment of
        // construction.
        this.path = Path.GetFullPath(path);

        Assert.IsNotNull(filter, LogMessagesResources.Assert_Arguments);
        this.ignoreExceptions = ignoreExceptions;
        this.filter = filter;
        // Discovery runs inside the constructor, so every field it reads must be assigned before
        // this call.
        this.DiscoverAssemblies();
    }

    /// <summary>
    /// Discover the Assemblies within the specified path.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    private void DiscoverAssemblies()
    {
        // Only the top level of the folder is searched, and subfolders are ignored.
        var files = Directory.EnumerateFiles(this.path, "*.dll", SearchOption.TopDirectoryOnly).ToArray();
        foreach (var file in files)
        {
            try
            {
                var assemblyName = SafeGetAssemblyName(file);

                if (assemblyName != null && this.filter(assemblyName))
                {
                    this.AddPartCatalog(assemblyName);
                }
            }
            catch (SystemException e)
            {
                // An exception thrown by the filter or the factory only skips the file being
                // processed, and the remaining files are still handled.
                if (this.ignoreExceptions == false)
                {
                    LogInstance.Warn(e.Message);
                }
            }
        }
    }

    [System.Diagnostics.DebuggerStepThrough]
    private static AssemblyName SafeGetAssemblyName(string file)
    {
        try
        {
            return AssemblyName.GetAssemblyName(file);
        }
        catch (BadImageFormatException)
        {
            // A null name tells the caller to skip the file, for example a native DLL in the same
            // folder.
            return null;
        }
    }

    [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
    [System.Diagnostics.DebuggerStepThrough]
    private void AddPartCatalog(AssemblyName assemblyName)
    {
        this.Catalogs.Add(this.createCatalog(assemblyName));
    }
}
