/*
 * Options for running a process through a console window; these take the wrapper batch file path
 * whenever any environment variable is given.
 */
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.CliProcess
{
   public class ConsoleWindowCliProcessOptions : CliProcessOptions
   {
      public ConsoleWindowCliProcessOptions(string workingDirectory, Dictionary<string, string> environmentVariables)
         : base(workingDirectory, null, null, null, environmentVariables, true)
      {
      }

      public bool UseWrapperBatchFile => EnvironmentVariables.Any();

      public ConsoleWindowCliProcessOptions CloneWithoutEnvironmentVariables()
      {
         return new ConsoleWindowCliProcessOptions(WorkingDirectory, null);
      }
   }
}
