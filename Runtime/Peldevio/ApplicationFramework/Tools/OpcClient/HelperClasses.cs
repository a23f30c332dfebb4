/*
 * Scans a configuration text file for the first quoted FieldbusDriverDLLName1 value and returns
 * only its file name part, or null if no line matches; it also declares a serializable exception
 * that carries a message and an inner exception.
 */
using System;
using System.Text.RegularExpressions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using System.IO;
using Peldevio.ApplicationFramework.Common;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    public static class GDCHelper
    {
        public static string GetGenericDriverConfigFromCfgFile(string cfgFileName)
        {
			string result = null;
			// The using block closes the reader even though the method returns from inside it.
			using (StreamReader sr = new StreamReader(cfgFileName))
			{
				string strInput;

				// Look for the line naming the fieldbus driver DLL in the cfg file
				Regex pattern = new Regex("FieldbusDriverDLLName1=\\\"([^\"]*)\\\"");                

				// Reading stops at the first matching line, so later FieldbusDriverDLLName1
				// entries are ignored.
				while ((strInput = sr.ReadLine()) != null)
				{
					Match match = pattern.Match(strInput);

					if (match.Success)
					{
						// Group 1 is the text between the quotes, and GetFileName drops any
						// directory, so C:\Drivers\bus.dll becomes bus.dll.
						result = Path.GetFileName(match.Groups[1].Value);
						break;								
					}
				}

                return result;
			}
        }
    }

    [Serializable]
    internal class Gen2DriverLoadException : Exception
    {
        public Gen2DriverLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

}
