/*
 * Upgrades project and designer XML to the 1.20.400 virtual keyboard format. ConvertProject works
 * on the attributes of the root's VirtualKeyboard element. It moves the VisibleEnable setting into
 * the Enable and EnableCondition values, then rewrites EnablePosition. ConvertDesigner applies
 * only the EnablePosition rewrite, to each Property under the language server's
 * BindingAttributeList. Both first load the shared Attributes field, and the private helpers read
 * whichever attribute set was loaded last; any exception is wrapped in an ApplicationException
 * that names the project or designer step.
 */
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// XmlConverter for VirtualKeyboard 1.20.400
    /// </summary>
    [XmlConverterVersion(@"1.20.400")]
    public class VirtualKeyboardConverter : XmlConverter
    {
        /// <summary>
        /// Attribute set every helper reads and writes; it must be assigned before a helper runs,
        /// and each assignment replaces the set used before.
        /// </summary>
        private IEnumerable<XAttribute> Attributes;

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            try
            {
                Attributes = document.Root.Element("VirtualKeyboard").Attributes();
                if (Attributes == null)
                {
                    return true;
                }
                // The two steps touch different attributes, so either can find nothing to do
                // without affecting the other.
                ChangeEnableAttributeName();
                ChangeEnablePosition();
            }
            catch (Exception e)
            {
                throw new ApplicationException(@"Error in VirtualKeyboard project upgrade converter", e);
            }
            return true;
        }

        protected override bool ConvertDesigner(string folderPath, XDocument document)
        {
            try
            {
                // Takes the first root-level Object whose type attribute begins with the
                // MultiLanguageServer full name; StartsWith also accepts names that continue past
                // it.
                var languageServer = document.Root.Elements("Object")
                    .Select(element => new
                    {
                        Element = element,
                        Type = element.Attribute(XmlConverterManager.TypeAttributeName).Value
                    })
                    .Where(item => item.Type.StartsWith(typeof(MultiLanguageServer).FullName))
                    .Select(item => item.Element)
                    .FirstOrDefault();

                if (languageServer == null)
                {
                    return false;
                }

                var keyboardAttributes = languageServer.Elements().Where(element => element.Name == "BindingAttributeList");
                // Exactly one BindingAttributeList is required; zero or several leave the document
                // untouched and report false.
                if (keyboardAttributes.Count() != 1)
                {
                    return false;
                }

                var keyboardProperty = keyboardAttributes.FirstOrDefault().Elements().Where(p => p.Name == "Property");
                foreach (var property in keyboardProperty)
                {
                    Attributes = property.Attributes();
                    if (Attributes == null)
                    {
                        continue;
                    }
                    ChangeEnablePosition();
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException(@"Error in VirtualKeyboard designer upgrade converter", e);
            }
            return true;
        }

        private void ChangeEnableAttributeName()
        {
            // Example: VisibleEnable="TwoSide" sets Enable to "Inherit" and EnableCondition to
            // "Insert", "None" sets Enable to "Inherit" only, and any other value sets Enable to
            // "BitState1".
            XAttribute enableAttribute = Attributes.Where(item => item.Name == @"VisibleEnable").FirstOrDefault();

            if (enableAttribute == null)
            {
                return;
            }

            bool converted;
            if (enableAttribute.Value == @"None")
            {
                converted = AddEmptyAttribute(@"Inherit", @"Enable");
            }
            else if (enableAttribute.Value == @"TwoSide")
            {
                converted = AddEmptyAttribute(@"Inherit", @"Enable");
                if (converted)
                {
                    // EnableCondition is written only after Enable was set, and a missing
                    // EnableCondition does not stop VisibleEnable from being removed.
                    AddEmptyAttribute(@"Insert", @"EnableCondition");
                }
            }
            else
            {
                converted = AddEmptyAttribute(@"BitState1", @"Enable");
            }
            // The old attribute is removed only when an Enable attribute was there to receive
            // its value.
            if (converted)
            {
                enableAttribute.Remove();
            }
        }

        private void ChangeEnablePosition()
        {
            XAttribute positionAttribute = Attributes.Where(item => item.Name == @"EnablePosition").FirstOrDefault();
            if (positionAttribute == null) { return; }

            // Only the value "After" is rewritten, to "Control"; any other value is kept.
            if (positionAttribute.Value == @"After")
            {
                AddEmptyAttribute(@"Control", @"EnablePosition");
            }
        }

        /// <summary>
        /// Overwrites the value of an existing attribute named name with value (note the argument
        /// order); when no such attribute exists nothing changes and false is returned, which
        /// ChangeEnableAttributeName uses to decide the follow-up steps.
        /// </summary>
        private bool AddEmptyAttribute(string value, string name)
        {
            var element = Attributes.FirstOrDefault(item => item.Name == name);
            if (element == null)
            {
                return false;
            }

            element.Value = value;

            return true;
        }
    }
}
