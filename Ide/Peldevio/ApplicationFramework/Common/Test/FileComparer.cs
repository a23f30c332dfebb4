/*
 * Decides whether two files hold identical bytes: identical path strings match without opening
 * either file, unequal lengths fail early, and otherwise both files are read in step byte by byte.
 */
using System.IO;
using System.Resources;

namespace Peldevio.ApplicationFramework.Common.Test
{
    public class FileComparer
    {
        public static bool Compare(string file1, string file2)
        {
            if (file1 == file2)
            {
                return true;
            }

            FileStream fileStream1 = new FileStream(file1, FileMode.Open, FileAccess.Read, FileShare.Read);
            FileStream fileStream2 = new FileStream(file2, FileMode.Open, FileAccess.Read, FileShare.Read);
            if (fileStream1.Length != fileStream2.Length)
            {

                fileStream1.Close();
                fileStream2.Close();
                return false;
            }

            int file1byte;
            int file2byte;

            do
            {
                file1byte = fileStream1.ReadByte();
                file2byte = fileStream2.ReadByte();
            }
            while ((file1byte == file2byte) && (file1byte != -1));

            fileStream1.Close();
            fileStream2.Close();
            // The loop stops at the first unequal pair or at end of file (-1), and with equal
            // lengths zero here means both ended together. For "ab" versus "ac", 'b' minus 'c' is
            // -1, so the result is false.
            return ((file1byte - file2byte) == 0);
        }
    }
}
