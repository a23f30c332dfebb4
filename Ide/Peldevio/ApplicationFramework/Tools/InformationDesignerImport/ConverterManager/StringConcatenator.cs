using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager
{
    /// <summary>
    /// Class to simplify the use of the string class for concatenation
    /// </summary>
    public class StringConcatenator
    {
        public const string NewLine = "\r\n";

        /// <summary>
        /// Shared by every call, and it holds the result only until the next call.
        /// </summary>
        private static string m_sb;
        
        /// <summary>
        /// Concatenates strings in a collection before a new line
        /// </summary>
        /// <param name="strings">The collection of strings to be concatenated</param>
        /// <returns>The concatenated string</returns>
        public static string Concatenate(List<string> strings)
        {
            if (strings == null)
                return null;

            m_sb = string.Empty;
            // Walks backwards and prepends, so a newline is only added once something after it
            // exists. For example, ["a", "", "b", ""] gives "a\r\n\r\nb".
            for (int i = strings.Count - 1; i >= 0; --i)
            {
                  string s = strings[i];

                  if (!string.IsNullOrEmpty(s))
                  {
                        if (!string.IsNullOrEmpty(m_sb))                        
                              AddNewLine();                        

                        m_sb = s + m_sb;
                  }                  
                  else
                  {
                        // An empty item still adds a line break, but only between text already
                        // collected and earlier items, never at the end.
                        if (!string.IsNullOrEmpty(m_sb))
                              AddNewLine();
                  }
            }
            return m_sb;            
        }

        private static void AddNewLine()
        {
            m_sb = NewLine + m_sb;
        }
    }
}
