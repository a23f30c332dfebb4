/*
 * Works out whether a project's target terminal is known and whether it is deprecated. It reads a
 * Terminal.xml descriptor from the project file's folder, deserializes it into a terminal, and
 * matches that against the terminal manager's list. When the descriptor has a name, it matches by
 * name. Otherwise it matches the descriptor's file name against each terminal's predecessor names.
 * Every outcome returns a TargetTypeSupport. Only a match yields a compiled target, and that
 * result carries the matched terminal's deprecation flag.
 */
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.IO;
using System.Linq;
using log4net;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.TargetSupport
{
    internal class TargetSupportChecker : ITargetSupportChecker
    {
        private const string TerminalDescriptorFileName = "Terminal.xml";

        /// <summary>
        /// The logger is keyed to the ProjectFactory type, so these messages appear under that
        /// logger's name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(global::Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectFactory));
        private readonly Core.Api.Utilities.ILazy<IObjectSerializerFactoryIde> _serializerFactory;
        private readonly Core.Api.Utilities.ILazy<ITerminalManagerService> _terminalManagerService;

        /// <summary>
        /// Resolves both services lazily from the service container; the internal constructor
        /// accepts them directly.
        /// </summary>
        public TargetSupportChecker() : this(
            ServiceContainerCF.GetServiceLazy<IObjectSerializerFactoryIde>(),
            ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
        {
        }

        internal TargetSupportChecker(
            Core.Api.Utilities.ILazy<IObjectSerializerFactoryIde> serializerFactory,
            Core.Api.Utilities.ILazy<ITerminalManagerService> terminalManagerService)
        {
            _serializerFactory = serializerFactory;
            _terminalManagerService = terminalManagerService;
        }

        /// <summary>
        /// A missing or unreadable descriptor gives an empty target name with both flags false.
        /// </summary>
        public TargetTypeSupport GetTargetTypeSupport(string targetProjectFilePath)
        {
            var terminalDescription = TryGetTerminalDescription(targetProjectFilePath);
            if (terminalDescription == null)
            {
                return new TargetTypeSupport(string.Empty);
            }
            
            // NOTE - Console write line is done here to ensure next Console write is on a new line, in case Visual Studio
            //        likes to write directly on the same line. Simple hack to make next message appear starting on a new line.
            System.Console.WriteLine("");

            var terminals = _terminalManagerService.Value.GetTerminalList(true);

            if (!string.IsNullOrEmpty(terminalDescription.Name))
            {
                // Names are compared ordinally and case-sensitively. A named descriptor with no
                // matching terminal still reports its name, but not as a compiled target.
                var currentTarget = terminals.FirstOrDefault(terminal => terminal.Name.Equals(terminalDescription.Name));
                if (currentTarget == null)
                {
                    return new TargetTypeSupport(terminalDescription.Name);
                }

                return new TargetTypeSupport(true, currentTarget.IsDeprecated, terminalDescription.Name);
            }
            else
            {
                // approach for terminal4 and greater, store the filename in the targetdata and get the targetname for the filename
                var terminalFileName = _terminalManagerService.Value.GetTerminalFileName(terminalDescription);
                // Without a resolvable file name there is nothing to match, so the name is empty.
                if (string.IsNullOrEmpty(terminalFileName))
                {
                    return new TargetTypeSupport(string.Empty);
                }

                // For example, "Foo.ext" becomes "Foo". This bare name is used both for matching
                // and as the reported target name.
                var terminalFileNameWithoutExtension = Path.GetFileNameWithoutExtension(terminalFileName);
                // Terminals without predecessors are skipped, and the comparison ignores case. The
                // first terminal listing the name wins.
                var currentTarget =
                    terminals.Where(x => x.Predecessors != null).FirstOrDefault(terminal => terminal.Predecessors.Contains(terminalFileNameWithoutExtension, StringComparer.InvariantCultureIgnoreCase));
                if (currentTarget == null)
                {
                    return new TargetTypeSupport(terminalFileNameWithoutExtension);
                }

                return new TargetTypeSupport(true, currentTarget.IsDeprecated, terminalFileNameWithoutExtension);
            }
        }

        private ITerminal TryGetTerminalDescription(string projectFile)
        {
            // GetDirectoryName gives null for a root or null path, which the assert rejects.
            var pathToDesc = Path.GetDirectoryName(projectFile);
            Assert.IsNotNull(pathToDesc, "Project path should not be null");
            var descriptorPath = Path.Combine(pathToDesc, TerminalDescriptorFileName);
            if (!File.Exists(descriptorPath))
            {
                // A missing descriptor is logged as information only, and the caller treats it as
                // an unknown target.
                Log.Info(string.Format("{0} not found", TerminalDescriptorFileName));
                return null;
            }

            // The cast with "as" turns any deserialized object that is not a terminal into null.
            var terminal = _serializerFactory.Value.GetSerializer(null, true).DeseralizeFile(descriptorPath) as ITerminal;
            if (terminal == null)
            {
                return null;
            }
            Log.InfoFormat("Deserialized terminal {0} from {1}", terminal.Name, descriptorPath);
            return terminal;
        }
    }
}
