namespace CrtImplementationDetails;

using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Threading;

/// <summary>
/// Singleton object that is used to notify the C++ Native class when
/// the AppDomain is unloaded, so that it can perform equivalent global shutdowns at the correct time.
/// </summary>
internal class ModuleUninitializer : System.Collections.Stack
{
    /// <summary>
    /// The lock object.
    /// </summary>
    static object @lock = new object();

    /// <summary>
    /// The Module uninitializer.
    /// </summary>
    internal static ModuleUninitializer _ModuleUninitializer;

    /// <summary>
    /// Adds the handler.
    /// </summary>
    /// <param name="handler">The handler.</param>
    [SecuritySafeCritical]
    internal void AddHandler(System.EventHandler handler)
    {
        // Tracks whether the lock was really taken, so finally only releases a lock that is held.
        bool flag = false;
        // Constrained regions and PrepareDelegate prepare the code ahead of time so that the later
        // unload path is less likely to fail while the lock is held.
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref flag);
            RuntimeHelpers.PrepareDelegate(handler);
            // Stored on a stack, so handlers run in reverse order of registration at unload.
            this.Push(handler);
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(@lock);
            }
        }
    }

    /// <summary>
    /// Initializes static members of the <see cref="ModuleUninitializer"/> class.
    /// </summary>
    [SecurityCritical]
    static ModuleUninitializer()
    {
        _ModuleUninitializer = new ModuleUninitializer();
    }

    /// <summary>
    /// Registers the unload handler for domain unload and process exit.
    /// </summary>
    [SecuritySafeCritical]
    private ModuleUninitializer()
    {
        // One handler covers both events, so cleanup runs when the AppDomain unloads and also at
        // process exit.
        System.EventHandler eventHandler = this.SingletonDomainUnload;
        AppDomain.CurrentDomain.DomainUnload += eventHandler;
        AppDomain.CurrentDomain.ProcessExit += eventHandler;
    }

    /// <summary>
    /// Singletons the domain unload.
    /// </summary>
    /// <param name="source">The source.</param>
    /// <param name="arguments">The arguments.</param>
    [SecurityCritical]
    [PrePrepareMethod]
    private void SingletonDomainUnload(
        object source,
        EventArgs arguments)
    {
        bool flag = false;
        RuntimeHelpers.PrepareConstrainedRegions();
        try
        {
            RuntimeHelpers.PrepareConstrainedRegions();
            Monitor.Enter(@lock, ref flag);
            // Enumerating the stack runs the most recently added handler first; the lock keeps
            // AddHandler from changing the stack during the loop.
            foreach (System.EventHandler eventHandler in this)
            {
                eventHandler(source, arguments);
            }
        }
        finally
        {
            if (flag)
            {
                Monitor.Exit(@lock);
            }
        }
    }
}
