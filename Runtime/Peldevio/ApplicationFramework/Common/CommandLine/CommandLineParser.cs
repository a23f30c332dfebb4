using System;

namespace Peldevio.ApplicationFramework.Common.CommandLine
{
	/// <summary>
	/// Contains utility methods used to parse command line arguments
	/// </summary>
	public static class CommandLineParser
	{
		/// <summary>
		/// Check to see if the commandline switch exists in the list of arguments.
		/// </summary>
		/// <param name="commandLineArgument">The commandline switch we're checking for. - example : /t </param>
		/// <param name="arguments">Parameters passed in the app at the command line</param>
		/// <returns>True if the switch exists in the list of arguments</returns>
		public static bool CheckSwitch(string commandLineArgument, string[] arguments)
		{
			return GetSwitchIndex(commandLineArgument, arguments) >= 0;
		}

		/// <summary>
		/// Find a command line switch that has an argument - example /d=filename.txt
		/// </summary>
		/// <param name="commandLineArgument">ex: /d</param>
		/// <param name="arguments">args passed into the program from the command line</param>
		/// <returns>An empty string if not found, otherwise the argument</returns>
		public static string GetSwitchArgumentParameter(string commandLineArgument, string[] arguments)
		{
			return GetSwitchArgument(commandLineArgument, arguments);
		}

		private const char argumentSeparator = '=';

		//command lines start with a / or a -
		//maybe this is too brittle - it's ok to call with with a - or a / and it will still find
		//the command line. If we aren't given a / or a -, it will check to see if we are given
		//a command line with the switch regardless of it having /, - or neither. For instance, the
		//strings '/t' 't' '-t' will all match. So do not +  us arguments that don't have / or -
		private static int GetSwitchIndex(string commandLineArgument, string[] arguments)
		{
			//normalize the comparison
			commandLineArgument = removeCommandLineIdentifier(commandLineArgument.ToLower());
			return findCommandLineArgumentIndex(commandLineArgument, arguments);
		}

		public static bool IsCommandLineSwitch(string argument)
		{
			return argument.StartsWith("-") || argument.StartsWith("/");
		}

		private static string GetSwitchArgument(string commandLineArgument, string[] arguments)
		{
			int switchIndex = GetSwitchIndex(commandLineArgument, arguments);

			if (switchIndex < 0)
				return string.Empty;

			int switchArgIndex = arguments[switchIndex].IndexOf(argumentSeparator);

			if (switchArgIndex < 0)
				return string.Empty;

			return arguments[switchIndex].Substring(switchArgIndex + 1);
		}

		private static string removeCommandLineIdentifier(string commandLineArgument)
		{
			//strip off the common command line prefixes that might have gotten passed in
			if (commandLineArgument.StartsWith("/"))
				commandLineArgument = commandLineArgument.Substring(1);
			else
				if (commandLineArgument.StartsWith("-"))
					commandLineArgument = commandLineArgument.Substring(1);
			return commandLineArgument;
		}

		private static int findCommandLineArgumentIndex(string commandLineArgument, string[] arguments)
		{
			int index = 0;
			int separatorIndex;
			string parameter;
			foreach (string arg in arguments)
			{
				parameter = arg;
				separatorIndex = parameter.IndexOf(argumentSeparator);
				if (separatorIndex > 0)
					parameter = parameter.Substring(0, separatorIndex);

				//only switches are compared with the switch we're looking for
				if (IsCommandLineSwitch(parameter.ToLower()) &&
					removeCommandLineIdentifier(parameter.ToLower()) == commandLineArgument)
					return index;
				++index;
			}
			return -1;
		}


		/// <summary>
		/// This function provides an alternate method of dealing with URI's as arguments
		/// by removing the file URI prefix of "file://" that Vista uses.
		/// It may need to be modified to support http or ftp URI's
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public static string RemoveFileUriPrefix(string filename)
		{
			// check and remove file URI prefix, if existing
			if (filename.StartsWith("file://"))
				filename = filename.Remove(0, "file://".Length);

			return filename;
		}
	}
}
