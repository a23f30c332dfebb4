/*
 * Declares a class attribute that holds display text and icon references for a designer item.
 * Every value is set by a constructor and is read-only afterwards. The six-argument constructor
 * needs only the group name, and the other arguments default to null. The nine-argument
 * constructor chains to it and adds three more values. Subclasses inherit the attribute, and a
 * class takes only one.
 */
using System;

namespace Core.Component.Api.ComponentModel
{
    #region Using Statements

    #endregion

    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DesignerPresentationAttribute : Attribute
    {
        /// <summary>
        /// Calls with six or fewer positional arguments bind here, and FontIcon, DarkIconUri and
        /// NewDarkIconUri then stay null.
        /// </summary>
        public DesignerPresentationAttribute(string groupDisplayName,
                                             string functionDisplayName = null,
                                             string iconUri = null,
                                             string newIconUri = null,
                                             string textResourceName = null,
                                             string textResourceAssembly = null)
        {
            IconUri = iconUri;
            NewIconUri = newIconUri;
            GroupDisplayName = groupDisplayName;
            FunctionDisplayName = functionDisplayName;
            TextResourceName = textResourceName;
            TextResourceAssembly = textResourceAssembly;
        }

        /// <summary>
        /// The form the runtime tools' designer items use: also a font icon (a glyph) and dark-theme icons.
        /// </summary>
        public DesignerPresentationAttribute(string groupDisplayName,
                                             string functionDisplayName,
                                             string iconUri,
                                             string newIconUri,
                                             string fontIcon,
                                             string textResourceName,
                                             string textResourceAssembly,
                                             string darkIconUri,
                                             string newDarkIconUri)
            : this(groupDisplayName, functionDisplayName, iconUri, newIconUri, textResourceName, textResourceAssembly)
        {
            // This runs after the chained constructor, so the six shared values are already set
            // and these three are the only additions.
            FontIcon = fontIcon;
            DarkIconUri = darkIconUri;
            NewDarkIconUri = newDarkIconUri;
        }

        public string FontIcon { get; private set; }
        public string DarkIconUri { get; private set; }
        public string NewDarkIconUri { get; private set; }

        public string FunctionDisplayName { get; private set; }

        public string GroupDisplayName { get; private set; }
        /// <summary>
        /// Either icon value may be null when it is not passed, and no check or fallback is made
        /// here.
        /// </summary>
        public string IconUri { get; private set; }
        public string NewIconUri { get; private set; }

        public string TextResourceName { get; private set; }
        public string TextResourceAssembly { get; private set; }
    }
}
