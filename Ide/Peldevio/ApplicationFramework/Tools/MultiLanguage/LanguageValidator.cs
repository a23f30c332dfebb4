/*
 * Build-time project check that warns about languages whose name is not the English name of any
 * culture known to .NET. Each such language adds one warning to the error list, with the name as
 * its error number, and validation always passes.
 */
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	[Export(typeof(IProjectValidator))]
	internal sealed class LanguageValidator : ProjectValidatorBase
	{
		private readonly ILazy<IMultiLanguageService> multiLanguageService;

		public LanguageValidator() : this(ServiceContainerCF.GetServiceLazy<IMultiLanguageService>())
		{
		}

		public LanguageValidator(ILazy<IMultiLanguageService> multiLanguageService)
		{
			this.multiLanguageService = multiLanguageService;
		}

		public override bool Validate()
		{
			foreach (string invalidLanguage in multiLanguageService.Value.Languages.Where(language => !IsLanguageValidatable(language.Name)).Select(language => language.Name).ToArray())
			{
				var compilerError = new CompilerError();
				compilerError.IsWarning = true;
				compilerError.FileName = "Makefile";
				compilerError.ErrorText = string.Format(TextsIde.InvalidLanguage, invalidLanguage);
				compilerError.ErrorNumber = invalidLanguage;
				ErrorListService.Add(compilerError);
			}

			return true;
		}

		private static bool IsLanguageValidatable(string name)
		{
			// Matching is exact and case-sensitive against CultureInfo.EnglishName: "German
			// (Germany)" matches but "german" does not. The culture list is rebuilt on every call.
			return CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(ci => ci.EnglishName.Equals(name)) != null;
		}
	}
}
