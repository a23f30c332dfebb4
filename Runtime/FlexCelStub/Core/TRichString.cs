/*
 * Holds a rich string's text and run count as plain settable values, alongside a formatter with
 * color, date and time outputs and a base class for user functions.
 */
using FlexCelStub.XlsAdapter;

namespace FlexCelStub.Core
{
    public sealed class TRichString
    {
        private int _rtfRunCount;
        private string _value;
        public int RTFRunCount
        {
            get { return _rtfRunCount; }
            set { _rtfRunCount = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public TRTFRun RTFRun(int i)
        {
            throw new System.NotImplementedException();
        }
    }

    public static class StringFormatter
    {
        /// <summary>
        /// Color is passed by ref, so the call can change the caller's variable as well as
        /// returning the formatted string.
        /// </summary>
        public static TRichString Format(object value, object format, ref System.Drawing.Color color, object workbook, out bool hasDate, out bool hasTime)
        {
            throw new System.NotImplementedException();
        }
    }

    public class TFlexCelUserFunction
    {
        /// <summary>
        /// Returns null for any parameters unless a subclass overrides it.
        /// </summary>
        public virtual object Evaluate(object[] parameters)
        {
            return null;
        }
    }
}
