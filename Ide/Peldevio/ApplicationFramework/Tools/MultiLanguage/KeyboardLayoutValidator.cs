/*
 * Build-time project check that reports each keyboard layout named by the project's languages that
 * the keyboard helper does not list. Available layout names are captured once at construction.
 * Validate adds one error per distinct unsupported layout to the error list and fails if there is
 * any.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectValidation;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	[Export(typeof(IProjectValidator))]
	internal sealed class KeyboardLayoutValidator : ProjectValidatorBase
	{
		private readonly HashSet<string> availableKeyboardLayouts;
		private readonly ILazy<IMultiLanguageService> multiLanguageService;

		/// <summary>
		/// The parameterless constructor, which the export uses, takes the service lazily and the
		/// shared keyboard helper.
		/// </summary>
		public KeyboardLayoutValidator() : this(ServiceContainerCF.GetServiceLazy<IMultiLanguageService>(), KeyboardHelperFactory.KeyboardHelper)
		{
		}

		public KeyboardLayoutValidator(ILazy<IMultiLanguageService> multiLanguageService, IKeyboardHelper keyboardHelper)
		{
			this.multiLanguageService = multiLanguageService;
			// The set uses the default string comparer, so layout matching is case-sensitive.
			availableKeyboardLayouts = keyboardHelper.KeyboardLayouts.Select(keyboardLayoutInfo => keyboardLayoutInfo.Name).ToHashSet();
		}

		public override bool Validate()
		{
			// Distinct ignores case, so unknown layouts "Foo" and "foo" yield one error, naming
			// whichever came first.
			List<string> distinctUnsupportedKeyboardLayouts =
				multiLanguageService.Value.Languages
					.Select(language => language.KeyboardLayoutName)
					.Where(IsNotSupportedKeyboardLayout)
					.Distinct(StringComparer.OrdinalIgnoreCase)
					.ToList();

			foreach (string unsupportedLayout in distinctUnsupportedKeyboardLayouts)
			{
				ErrorListService.Add(new CompilerError { ErrorText = string.Format(TextsIde.KeyboardLayoutNotSupported, unsupportedLayout), FileName = "Makefile", IsWarning = false });
			}

			return distinctUnsupportedKeyboardLayouts.Count == 0;
		}

		private bool IsNotSupportedKeyboardLayout(string layoutName)
		{
			return availableKeyboardLayouts.Contains(layoutName) == false;
		}
	}
}
