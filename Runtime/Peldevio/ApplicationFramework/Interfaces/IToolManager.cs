/*
 * Starts and stops the set of tools, loads and saves them, and records an ExitCode. As an
 * IServiceProvider it can also return services.
 */
using System;
using Peldevio.ApplicationFramework.Attributes;


namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IToolManager : IServiceProvider
    {
        void Start();
        void Stop();
        string GetToolsPath();
        void LoadTools();
        void SaveTools();

        ExitCode ExitCode
        {
            get;
            set;
        }
        event EventHandler OnToolAdded;

        /// <summary>
        /// Read-only flag.
        /// </summary>
        bool RunTime
        {
            get;
        }

        ITools Tools
        {
            get;
        }

        string FileName
        {
            get;
            set;
        }
    }
}
