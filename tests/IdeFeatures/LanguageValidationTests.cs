using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeFeatures
{
    /// <summary>
    /// The IDE's build check of the project's languages, as the runtime's multi-language server holds
    /// them and the desktop multi-language service serves them: a language whose keyboard layout the
    /// panel's keyboard does not offer fails the build with an error naming the layout; languages
    /// with offered layouts pass.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class LanguageValidationTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void LanguageWithAKeyboardLayoutThePanelLacksFailsTheBuild()
        {
            // The service first, registered as the multi-language tool registers it: the server looks it up.
            ServiceContainerCF.Instance.Clear();
            var service = new MultiLanguageService();
            ServiceContainerCF.Instance.AddService(typeof(IMultiLanguageServiceCF), service);
            var server = new MultiLanguageServer();
            server.Languages.Add(new LanguageInfo("English", "US"));
            server.Languages.Add(new LanguageInfo("Klingon", "Klingon keyboard"));
            ((IMultiLanguageServiceCF)service).MultiLanguageServer = server;

            var layout = new ServiceDouble<IKeyboardLayoutInfo>().On("get_Name", args => "US").Service;
            var keyboard = new ServiceDouble<IKeyboardHelper>().On("get_KeyboardLayouts", args => new[] { layout }).Service;
            var errors = new List<CompilerError>();
            ServiceContainerCF.Instance.AddService(typeof(IErrorListService),
                new ServiceDouble<IErrorListService>().On("Add", args => { errors.Add((CompilerError)args[0]); return null; }).Service);

            var validatorType = typeof(MultiLanguageService).Assembly.GetType("Peldevio.ApplicationFramework.Tools.MultiLanguage.KeyboardLayoutValidator", true);
            var validator = (IProjectValidator)Activator.CreateInstance(validatorType,
                new LazyWrapper<IMultiLanguageService>(() => service), keyboard);

            Assert.False(validator.Validate());
            var error = Assert.Single(errors);
            Assert.Contains("Klingon keyboard", error.ErrorText);
            Assert.False(error.IsWarning);
        }
    }
}
