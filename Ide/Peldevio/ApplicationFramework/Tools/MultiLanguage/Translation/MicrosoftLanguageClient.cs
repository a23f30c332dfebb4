namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Translation
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.ServiceModel.Channels;

    [DebuggerStepThrough()]
    [GeneratedCode("System.ServiceModel", "3.0.0.0")]
    public class MicrosoftLanguageClient : ClientBase<ILanguageService>, ILanguageService
    {
        public MicrosoftLanguageClient()
        {
        }

        public MicrosoftLanguageClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public MicrosoftLanguageClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MicrosoftLanguageClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public MicrosoftLanguageClient(Binding binding, EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        protected virtual string[] GetLanguages(string appId)
        {
            return Channel.GetLanguagesForTranslate(appId);
        }

        protected virtual string[] GetLanguageNames(string appId, string locale)
        {
            return Channel.GetLanguageNames(appId, locale);
        }

        protected virtual string Detect(string appId, string text)
        {
            return Channel.Detect(appId, text);
        }

        protected virtual string Translate(string appId, string text, string from, string to)
        {
            return Channel.Translate(appId, text, from, to);
        }

        [DebuggerStepThrough()]
        string[] ILanguageService.GetLanguagesForTranslate(string a)
        {
            return this.GetLanguages(a);
        }

        [DebuggerStepThrough()]
        string[] ILanguageService.GetLanguageNames(string a, string b)
        {
            return this.GetLanguageNames(a, b);
        }

        [DebuggerStepThrough()]
        string ILanguageService.Detect(string a, string b)
        {
            return this.Detect(a, b);
        }

        [DebuggerStepThrough()]
        string ILanguageService.Translate(string a, string b, string from, string to)
        {
            return this.Translate(a, b, from, to);
        }
    }
}
