/*
 * Converts a jump element as static text and, unless the element already carries its own action
 * node, gives it a jump to screen ScreenNr on ClickAction. Click-through setup is turned off by an
 * empty override.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System.Windows;
    using System.Xml;

    [ElementConverter("GrJump")]
    public class JumpConverter : StaticTextConverter
    {
        #region Methods

        protected override void SetAdditionalProperties(UIElement control)
        {
            base.SetAdditionalProperties(control);

            if (HasChildJumpActionNode(XmlNode.ChildNodes))
            {
                return;
            }

            SetScreenJumpAction(ConvertedControl, GetValueAsInt("ScreenNr"), "ClickAction");
        }

        /// <summary>
        /// Searches children in order: CA0 or SCA0 returns true. The first FunctionList decides the
        /// result from its own children, so siblings after it are not checked. Null or an empty
        /// list returns false.
        /// </summary>
        private bool HasChildJumpActionNode(XmlNodeList childNodes)
        {
            if (childNodes is null)
            {
                return false;
            }

            foreach (XmlNode childNode in childNodes)
            {
                switch (childNode.Name)
                {
                    case "FunctionList":
                        return HasChildJumpActionNode(childNode.ChildNodes);
                    case "CA0":
                        return true;
                    case "SCA0":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Empty so that the base click-through setup does nothing for jump controls.
        /// </summary>
        protected override void SetClickThroughProperties(UIElement control)
        {
        }

        #endregion
    }
}
