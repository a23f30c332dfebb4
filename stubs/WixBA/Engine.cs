// Stand-in for the WiX Burn engine as a bootstrapper application sees it (not served): variables, log and quit code are kept here; the bundle has no packages, so detect, plan and apply report success at once.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    /// <summary>The engine's variables of one kind, by name.</summary>
    public sealed class Variables<T>
    {
        private readonly Dictionary<string, T> m_Values = new Dictionary<string, T>(StringComparer.OrdinalIgnoreCase);

        public T this[string name]
        {
            get
            {
                T value;
                if (!m_Values.TryGetValue(name, out value))
                {
                    throw new KeyNotFoundException("The engine has no variable '" + name + "'.");
                }

                return value;
            }

            set
            {
                m_Values[name] = value;
            }
        }

        public bool Contains(string name)
        {
            return m_Values.ContainsKey(name);
        }
    }

    /// <summary>The engine that runs the bootstrapper application.</summary>
    public sealed class Engine
    {
        private readonly BootstrapperApplication m_Application;

        internal Engine(BootstrapperApplication application)
        {
            m_Application = application;
            StringVariables = new Variables<string>();
        }

        public Variables<string> StringVariables { get; private set; }

        /// <summary>The code the engine exits with; set by <see cref="Quit"/>.</summary>
        public int? ExitCode { get; private set; }

        /// <summary>Replaces each [Name] with the string variable of that name; unknown names become empty.</summary>
        public string FormatString(string format)
        {
            return Regex.Replace(format ?? string.Empty, @"\[(\w+)\]", m => StringVariables.Contains(m.Groups[1].Value) ? StringVariables[m.Groups[1].Value] : string.Empty);
        }

        public void Log(LogLevel level, string message)
        {
            System.Diagnostics.Trace.WriteLine(level + ": " + message);
        }

        public void Detect()
        {
            m_Application.RaiseDetectBegin(new DetectBeginEventArgs(false, 0));
            m_Application.RaiseDetectComplete(new DetectCompleteEventArgs(0));
        }

        public void Plan(LaunchAction action)
        {
            m_Application.RaisePlanComplete(new PlanCompleteEventArgs(0));
        }

        public void Apply(IntPtr hwndParent)
        {
            m_Application.RaiseApplyComplete(new ApplyCompleteEventArgs(0, ApplyRestart.None));
        }

        public void Quit(int exitCode)
        {
            ExitCode = exitCode;
        }
    }

    /// <summary>How the bundle was started.</summary>
    public sealed class Command
    {
        private readonly string[] m_Arguments;

        public Command(LaunchAction action, Display display, RelationType relation, ResumeType resume, params string[] arguments)
        {
            Action = action;
            Display = display;
            Relation = relation;
            Resume = resume;
            m_Arguments = arguments ?? new string[0];
        }

        public LaunchAction Action { get; private set; }

        public Display Display { get; private set; }

        public RelationType Relation { get; private set; }

        public ResumeType Resume { get; private set; }

        public string[] GetCommandLineArgs()
        {
            return (string[])m_Arguments.Clone();
        }
    }
}
