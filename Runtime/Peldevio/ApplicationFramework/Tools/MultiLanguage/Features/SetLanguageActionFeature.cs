/*
 * Defines a Feature for a set-language action; its enabled state comes from the caller, and the
 * base's first flag is always false.
 */
using Peldevio.ApplicationFramework.Common.Features;



namespace Peldevio.ApplicationFramework.Tools.MultiLanguage.Features
{
	public class SetLanguageActionFeature : Feature
	{
        #region Constructors

        public SetLanguageActionFeature(bool isEnabled) : base(false, isEnabled)
        {
        } 
        #endregion Constructors

    }
}
