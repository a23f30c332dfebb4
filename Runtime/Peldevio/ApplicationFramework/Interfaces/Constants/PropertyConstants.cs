/*
 * Holds the string keys for property categories and property names. Category values start with
 * PropertyCategory_ and property values start with Property_, with Misc as the one category left
 * without a prefix. As const members, the values are copied into callers when those callers are
 * compiled, so a change needs a rebuild of each caller.
 */
namespace Peldevio.ApplicationFramework.Interfaces.Constants
{
    public class PropertyConstants
    {
        /// <summary>
        /// Each category value is PropertyCategory_ followed by the member name without
        /// CategoryName; for example, ColorsCategoryName gives PropertyCategory_Colors.
        /// </summary>
        public const string ColorsCategoryName = "PropertyCategory_Colors";
        public const string AppearanceCategoryName = "PropertyCategory_Appearance";
        public const string LayoutCategoryName = "PropertyCategory_Layout";
        public const string SecurityCategoryName = "PropertyCategory_Security";
        public const string ActionsCategoryName = "PropertyCategory_Actions";
        public const string PictureCategoryName = "PropertyCategory_Picture";
        public const string TextCategoryName = "PropertyCategory_Text";
        public const string DynamicsCategoryName = "PropertyCategory_Dynamics";
        public const string PasswordRulesCategoryName = "PropertyCategory_PasswordRules";
        public const string ContentCategoryName = "PropertyCategory_Content";
        public const string RegionCategoryName = "PropertyCategory_Region";   
        public const string ButtonsCategoryName = "PropertyCategory_Buttons";
        /// <summary>
        /// Misc has no PropertyCategory_ prefix, so a check for that prefix does not match it.
        /// </summary>
        public const string MiscCategoryName = "Misc";

        /// <summary>
        /// Each property value is Property_ followed by the member name without PropertyName; for
        /// example, IsEnabledPropertyName gives Property_IsEnabled.
        /// </summary>
        public const string ActionsPropertyName = "Property_Actions";
        public const string SecurityGroupsRequiredPropertyName = "Property_SecurityGroupsRequired";
        public const string VisibilityOnAccessDeniedPropertyName = "Property_VisibilityOnAccessDenied";
        public const string DelayMouseInputPropertyName = "Property_DelayMouseInput";
        /// <summary>
        /// This value breaks that pattern: it reads DelayMousePeriodInput, with Period placed
        /// before Input.
        /// </summary>
        public const string DelayMouseInputPeriodPropertyName = "Property_DelayMousePeriodInput";
        public const string TransparentPropertyName = "Property_Transparent";
        public const string IsEnabledPropertyName = "Property_IsEnabled";
        public const string StyleNamePropertyName = "Property_StyleName";
        public const string FontSizePropertyName = "Property_FontSize";
        public const string HeightPropertyName = "Property_Height";
        public const string WidthPropertyName = "Property_Width";
        public const string MaximumPropertyName = "Property_Maximum";
        public const string MinimumPropertyName = "Property_Minimum";
        /// <summary>
        /// The member lacks the PropertyName suffix, but its value, Property_TagName, keeps the
        /// usual prefix.
        /// </summary>
        public const string TagName = "Property_TagName";
        public const string IsReadOnlyPropertyName = "Property_IsReadOnly";
        public const string TextPropertyName = "Property_Text";
        public const string TextsPropertyName = "Property_Texts";
        public const string PictureNamePropertyName = "Property_PictureName";
        public const string TitlePropertyName = "Property_Title";
        public const string TextHorizontalAlignmentPropertyName = "Property_TextHorizontalAlignment";
        public const string TextVerticalAlignmentPropertyName = "Property_TextVerticalAlignment";
        public const string OrientationPropertyName = "Property_Orientation";
        public const string MoveDynamicsPropertyName = "Property_MoveDynamics";
        public const string SizeDynamicsPropertyName = "Property_SizeDynamics";
        public const string BlinkDynamicsPropertyName = "Property_BlinkDynamics";

        /// <summary>
        /// Set apart from the list above, but uses the same Property_ prefix.
        /// </summary>
        public const string ForceTransparencyPropertyName = "Property_ForceTransparency";
    }
}
