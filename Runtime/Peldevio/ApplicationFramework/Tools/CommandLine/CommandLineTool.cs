using Peldevio.ApplicationFramework.Common.CommandLine;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;
using System.Collections.Generic;
using Core.Api.DI;


namespace Peldevio.ApplicationFramework.Tools.CommandLine
{
	[PeldevioTool]
	public class CommandLineTool : ToolBase, ICommandLineService
	{
		protected override void RegisterServices()
		{
			RegisterService(typeof(ICommandLineService));
		}

		#region Private Fields
		private readonly List<string> m_arguments = new List<string>();
		#endregion

		#region Properties
		private string FilenameActual
		{
			get
			{
				foreach (string argument in m_arguments)
				{
					if (CommandLineParser.IsCommandLineSwitch(argument))
						continue;

					return CommandLineParser.RemoveFileUriPrefix(argument);
				}

				return string.Empty;
			}
		}

        private string Filename
        {
            get
            {
                string filenameActual = FilenameActual;
                if (string.IsNullOrEmpty(filenameActual)) return string.Empty;
                if (System.IO.File.Exists(filenameActual))
                {
                    return filenameActual;
                }

                return string.Empty;
            }
        }
	    #endregion

        #region Interface Implementations
        /// <summary>
		/// Gets or sets the arguments for the application.
		/// </summary>
		string[] ICommandLineService.Arguments
		{
			get
			{
				return m_arguments.ToArray();
			}
			set
			{
				m_arguments.Clear();
				m_arguments.AddRange(value);
			}
		}

		/// <summary>
		/// Gets the filename with URI prefix removed.
		/// </summary>
		string ICommandLineService.FilenameActual
		{
			get
			{
				return FilenameActual;
			}
		}

		/// <summary>
		/// Gets the filename.  If no filename exists, returns <see cref="F:System.String.Empty"/>.
		/// </summary>
		string ICommandLineService.Filename
		{
			get
			{
				return Filename;
			}
		}



		/// <summary>
		/// Checks the sent in string to see if it is a match for a switch of the command line.
		/// </summary>
		/// <param name="switchName">Filename of the switch.</param>
		/// <returns>
		/// <b>True</b> if it is a match, <b>False</b> otherwise
		/// </returns>
		bool ICommandLineService.CheckSwitch(string switchName)
		{

            return CommandLineParser.CheckSwitch(switchName, m_arguments.ToArray());
		}

		/// <summary>
		/// Gets the argument parameter for a give switch.
		/// </summary>
		/// <param name="switchName">filename of switch.</param>
		/// <returns>argument parameter - empty string if not found</returns>
		string ICommandLineService.GetSwitchArgumentParameter(string switchName)
		{

            return CommandLineParser.GetSwitchArgumentParameter(switchName, m_arguments.ToArray());
        }
        #endregion


    }

}
