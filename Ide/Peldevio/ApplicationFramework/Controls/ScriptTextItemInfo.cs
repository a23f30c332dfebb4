using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// An item of an <see cref="ImageTextComboBox"/> that names a script function: its name, the
    /// text of its parameters and the parameters themselves.
    /// </summary>
    public class ScriptTextItemInfo : ImageTextItemInfo
    {
        public ScriptTextItemInfo(string name, string parametersText, ActionParameterInfoList parameterInfos)
            : base(name)
        {
            ParametersText = parametersText;
            ParameterInfos = parameterInfos;
        }

        public string ParametersText { get; }

        public ActionParameterInfoList ParameterInfos { get; }
    }
}
