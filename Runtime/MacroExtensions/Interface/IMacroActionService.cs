/*
 * Declares two macro actions, one for a button switched on and one for it switched off, each
 * addressed by a screen name and a button name. The Action attributes attach each action's
 * metadata.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;

namespace MacroExtensions.Interface
{
    public interface IMacroActionService
    {
        [Action(Name = "ButtonOnMacro", ActionName = "Button On Macro", Image = "pack://application:,,,/MacroExtensionsIde;component/Images/Macro_32x32.png", ReferenceType = ReferenceType.Double, EditorTypeName = "MacroExtensions.Action.MacroActionEditor, MacroExtensionsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", KeyPanelIsSupported = KeyPanelSupport.Required, HeadlessIsSupported = HeadlessSupport.Supported)]
        void ButtonOnMacro(string screenName, string buttonName);

        /// <summary>
        /// Matches ButtonOnMacro in its icon, editor type, key panel requirement and headless
        /// support; only Name, ActionName and the method differ.
        /// </summary>
        [Action(Name = "ButtonOffMacro", ActionName = "Button Off Macro", Image = "pack://application:,,,/MacroExtensionsIde;component/Images/Macro_32x32.png", ReferenceType = ReferenceType.Double, EditorTypeName = "MacroExtensions.Action.MacroActionEditor, MacroExtensionsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null", KeyPanelIsSupported = KeyPanelSupport.Required, HeadlessIsSupported = HeadlessSupport.Supported)]
        void ButtonOffMacro(string screenName, string buttonName);
    }
}
