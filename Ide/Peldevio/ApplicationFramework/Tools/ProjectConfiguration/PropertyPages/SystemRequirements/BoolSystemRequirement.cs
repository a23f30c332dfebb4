/*
 * Presents a yes/no system setting as a two-choice enum requirement whose stored Value is one of
 * two localized texts, with BoolValue translating between that text and a bool and RequirementText
 * building the display sentence from it.
 */
using Peldevio.ApplicationFramework.Resources;
using Texts = Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal class BoolSystemRequirement : EnumSystemRequirement
    {
        public BoolSystemRequirement(SystemSetting setting)
            : base(setting, new[] { Texts.TextsIde.SystemRequirements_Yes, Texts.TextsIde.SystemRequirements_No })
        {
        }

        #region BoolValue

        public bool BoolValue
        {
            // Any Value other than the Yes text, including the No text or null, reads as false.
            get { return Value == Texts.TextsIde.SystemRequirements_Yes; }
            set { Value = value ? Texts.TextsIde.SystemRequirements_Yes : Texts.TextsIde.SystemRequirements_No; }
        }

        #endregion BoolValue

        #region RequirementText

        public override string RequirementText
        {
            get
            {
                // The base text and the active or inactive suffix are joined first, and the joined
                // string is then passed to string.Format with no arguments, so it serves as the
                // format itself.
                return string.Format(Texts.TextsIde.SystemRequirement_BoolText +
                    (BoolValue ? Texts.TextsIde.SystemRequirement_BoolActiveText : Texts.TextsIde.SystemRequirement_BoolInactiveText));
            }
        }

        #endregion RequirementText
    }
}
