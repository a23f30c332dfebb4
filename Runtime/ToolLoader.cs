/*
 * Creates tools from descriptors. CreateTool loads the assembly named by the descriptor's Name,
 * resolves the type named by its Value, creates an instance and casts it to ITool. Failures are
 * logged and then rethrown, so callers still see the original exception.
 */
#region Using Directives

using System;
using System.IO;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Core.Api.Tools;
using log4net;

#endregion

internal sealed class ToolLoader : IToolFactory
{
    private static readonly ILog _log = LogManager.GetLogger(typeof(ToolLoader));
    private readonly IToolManager _toolManager;

    public ToolLoader(IToolManager toolManager)
    {
        _toolManager = toolManager;
    }

    private static Type GetType(Assembly assembly, IDescriptor info)
    {
        try
        {
            return assembly.GetType(info.Value, true);
        }
        catch (TypeLoadException e)
        {
            _log.Error(e);
            throw;
        }
    }

    [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods")]
    private Assembly LoadAssembly(IDescriptor info)
    {
        try
        {
            return Assembly.LoadFrom(info.Name);
        }
        catch (ArgumentException e)
        {
            _log.Error(e);
        }
        catch (FileNotFoundException e)
        {
            _log.Error(e);
        }

        // If loading the path as given fails with ArgumentException or FileNotFoundException, only
        // its file name is retried in the tools folder. For example, bin\Old\Foo.dll becomes
        // Foo.dll under GetToolsPath(). Errors from this second attempt are not caught here.
        var fileName = Path.GetFileName(info.Name);
        return Assembly.LoadFrom(Path.Combine(_toolManager.GetToolsPath(), fileName));
    }

    private ITool LoadTool(IDescriptor info)
    {
        ITool myTool;

        try
        {
            // Activator.CreateInstance needs a public parameterless constructor on the resolved
            // type.
            var objectInstance = Activator.CreateInstance(GetType(LoadAssembly(info), info));

            try
            {
                myTool = (ITool)objectInstance;
            }
            catch (Exception e)
            {
                // A failed cast is logged here at debug level and again as an error by the outer
                // handler before it propagates.
                _log.Debug(e);
                throw;
            }
        }
        catch (Exception e)
        {
            _log.Error(string.Empty, e);
            throw;
        }
        return myTool;
    }

    [DebuggerStepThrough]
    ITool IToolFactory.CreateTool(IDescriptor info)
    {
        return LoadTool(info);
    }
}
