using System.Text;

namespace Peldevio.ApplicationFramework.Tools.SMS
{
    /// <summary>
    /// Encodes a message for the SMS gateway's URL: the text's bytes in the device's code page, percent-encoded.
    /// </summary>
    public static class SMSTextEncoder
    {
        private const string Unreserved = "-_.~";

        public static string EncodeString(string text, Encoding encoding)
        {
            var result = new StringBuilder();
            foreach (var b in encoding.GetBytes(text))
            {
                var c = (char)b;
                if (b < 0x80 && (char.IsLetterOrDigit(c) || Unreserved.IndexOf(c) >= 0))
                {
                    result.Append(c);
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2"));
                }
            }

            return result.ToString();
        }
    }
}
