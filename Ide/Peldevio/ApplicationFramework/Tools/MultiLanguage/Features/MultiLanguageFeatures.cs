/*
 * Declares three feature classes that add no members of their own; each passes false as the first
 * argument to the Feature base constructor and passes its caller's isEnabled flag through as the
 * second.
 */
using Peldevio.ApplicationFramework.Common.Features;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Features
{
	public class MultiLanguageTextIdEnableCheckboxFeature : Common.Features.Feature
	{
		public MultiLanguageTextIdEnableCheckboxFeature(bool isEnabled) : base(false, isEnabled)
		{ }
	}

	public class MultiLanguageLanguageFeature : Common.Features.Feature
	{
		public MultiLanguageLanguageFeature(bool isEnabled)
			: base(false, isEnabled)
		{
		}
	}

	public class MultiLanguageSystemTextsFeature : Common.Features.Feature
	{
		public MultiLanguageSystemTextsFeature(bool isEnabled)
			: base(false, isEnabled)
		{
		}
	}
}
