/*
 * Defines a feature that starts disabled, is not a runtime feature, requires developer-only
 * security and is not essential. It is identified by a fixed GUID and external id 300, and its
 * name and description come from the IDE texts.
 */
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Resources.Texts;
using System;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
	public class WordWrapAdjustFeature : SecuredFeature
	{
		private static readonly Guid InternalIdConstant = new Guid("{F631E8E5-948E-41DF-89BF-90668FF5C762}");

		public WordWrapAdjustFeature()
			: base(isRuntimeFeature: false, isEnabled: false)
		{
		}

		protected override Guid InternalId => InternalIdConstant;

		protected override int ExternalId => 300;

		protected override SecurityLevel RequiredSecurityLevel => SecurityLevel.DeveloperOnly;

		protected override string FriendlyName => TextsIde.WordWrapAdjustFeature_FriendlyName;

		protected override string Description => TextsIde.WordWrapAdjustFeature_Description;

		protected override bool IsEssential => false;
	}
}
