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

    public class TFlexCelUserFunction
    {
        public virtual object Evaluate(object[] parameters)
        {
            return null;
        }
    }
}
