/*
 * Extension helpers that translate WinForms controls and rescale their fonts for the active
 * language. Applying resources walks a control tree depth-first. Each child is handled before its
 * parent. Container controls then read string resources for their type and its base types through
 * MultiLanguageSystemTextResourceManager and write the translated text into named controls'
 * properties by reflection. Controls that implement ISupportApplyResource then translate
 * themselves. Font application records each IFontObject's initial family and size once, then
 * derives the current font from those values and the language's font name and offset.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Control = System.Windows.Forms.Control;
using Peldevio.ApplicationFramework.Common;


namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
    public static class MultiLanguageCFExtension
    {
        private const string ThisResourceKey = "$this";
        private const string EnglishCultureName = "en-US";
        private const string FontSizePixelsPropertyName = "FontSizePixels";

        /// <summary>
        /// Properties listed here are never written by resource translation, even without an
        /// Untranslatable attribute; the static constructor adds Form.WindowState.
        /// </summary>
        private static readonly IList<PropertyIdentifier> propertyInfosNotUsedForMultilanguages = new List<PropertyIdentifier>();
        /// <summary>
        /// Caches, per manifest resource name, whether the type's assembly embeds that resource, so
        /// each type is probed only once.
        /// </summary>
        private static readonly Dictionary<string, bool> untranslatableControls;
        private static CultureInfo englishCulture;

        static MultiLanguageCFExtension()
        {
            propertyInfosNotUsedForMultilanguages.Add(new PropertyIdentifier("Form", "WindowState"));
            untranslatableControls = new Dictionary<string, bool>(20);
        }

        public static CultureInfo EnglishCulture
        {
            get
            {
                // Created on first use and reused; RecurseTranslations reads resource sets for
                // this culture with parent fallback, so resource keys and values come from the
                // en-US set whatever the UI culture is.
                if (englishCulture == null)
                {
                    englishCulture = new CultureInfo("en-US");
                }
                return englishCulture;
            }
        }

        public static void ApplyResourcesOnForm(this Form form)
        {
            DoApplyResourcesOnControl(form);
        }

        /// <summary>
        /// Scales all fonts on a form to the appropriate size based on
        /// the current culture.  If the class hierarchy supports multiple
        /// fonts, they will all be scaled.
        /// </summary>
        public static void ApplyLanguageFont(this Form form, ILanguageInfo language, bool fontTemplatesEnabled)
        {
            // Set the font(s)
            if (fontTemplatesEnabled)
            {
                // Apply any fonts in the class hierarchy
                var fontForm = form as IForm;
                // Forms that do not implement IForm have no font hierarchy to scale, so nothing
                // changes.
                if (fontForm == null)
                {
                    // Font not supported
                    return;
                }

                // Drawing primitives and the form's direct child controls are scaled; entries that
                // are not IFontObject become null and are skipped inside ApplyLanguageFontIntance.
                var drawingPrimitives = fontForm.DrawingPrimitives;
                for (int i = 0; i < drawingPrimitives.Length; i++)
                {
                    // Apply the language font
                    ApplyLanguageFontIntance(drawingPrimitives[i] as IFontObject, language);
                }

                foreach (Control control in fontForm.Controls)
                {
                    // Apply the language font
                    ApplyLanguageFontIntance(control as IFontObject, language);
                }

            }
            else
            {
                return;
            }
        }


        /// <summary>
        /// Scales all fonts on a projectconfiguration to the appropriate size based on
        /// the current culture. 
        /// </summary>
        public static void ApplyLanguageFont(this IProjectConfiguration projectConfiguration, ILanguageInfo language, bool fontTemplatesEnabled)
        {
            // With font templates disabled the configuration keeps its current font.
            if (!fontTemplatesEnabled)
            {
                return;
            }

            // Apply the language font
            ApplyLanguageFontIntance(projectConfiguration as IFontObject, language);
        }

        public static void ApplyResourcesOnControl(this Control control)
        {
            DoApplyResourcesOnControl(control);
        }

        public static string GetTranslation(this string referenceText)
        {
            // Null and empty input are returned unchanged without creating a resource manager.
            if (string.IsNullOrEmpty(referenceText))
            {
                return referenceText;
            }

            // A new manager is built on every call, and its constructor loads the system text
            // table from the multi-language service. When that service is absent, the table is
            // empty and the reference text comes back.
            var manager = new MultiLanguageSystemTextResourceManager();
            string resource = manager.GetTranslation(referenceText);
            // The manager already returns the reference text when no entry exists; this check also
            // covers an entry whose translation is empty.
            if (string.IsNullOrEmpty(resource))
            {
                return referenceText;
            }

            return resource;
        }

        public static void ControlInstanceTranslation(object control)
        {
            // Objects without ISupportApplyResource are ignored, which lets
            // DoApplyResourcesOnControl call this for every control.
            ISupportApplyResource supportApplyResource = control as ISupportApplyResource;
            if (supportApplyResource == null)
            {
                return;
            }
            supportApplyResource.ApplyResources();
        }

        public static bool ShouldTranslateProperty(PropertyInfo propertyInfo)
        {
            // The attribute is checked on the declared property only (inherit is false), and the
            // exclusion list can then veto the result.
            bool shouldTranslateProperty = (propertyInfo.GetCustomAttributes(typeof(Untranslatable), false).Any() == false);
            if (propertyInfosNotUsedForMultilanguages.Contains(PropertyIdentifier.GetIdentifier(propertyInfo)))
            {
                shouldTranslateProperty = false;
            }

            return shouldTranslateProperty;
        }

        public static bool HasResources(Type controlType)
        {
            // Follows the embedded resource naming, e.g. type A.B.MainForm gives
            // A.B.MainForm.resources.
            string manifestResourceStreamName = controlType.FullName + ".resources";
            bool hasResources;
            if (untranslatableControls.TryGetValue(manifestResourceStreamName, out hasResources) == false)
            {
                // A null stream means the assembly has no such resource; the using block accepts
                // null, and only presence is recorded.
                Stream manifestResourceStream = controlType.Assembly.GetManifestResourceStream(manifestResourceStreamName);
                using(manifestResourceStream)
                {
                    hasResources = (manifestResourceStream != null);
                    untranslatableControls.Add(manifestResourceStreamName, hasResources);
                }
            }

            return hasResources;
        }

        public static bool IsSystemTextSupported(Type resourceType)
        {
            return resourceType.Assembly.GetCustomAttributes(typeof(AssemblyContainsSystemTextsCFAttribute), false).Any();
        }
        
        private static void DoApplyResourcesOnControl(Control control)
        {
            if (control == null)
            {
                return;
            }

            // Children are processed before their parent. When a container later applies its
            // resources to names in its subtree, its values overwrite whatever the children set.
            foreach (Control child in control.Controls)
            {
                DoApplyResourcesOnControl(child);
            }

            // Applise resources HMI_Application & HMI_Message
            if (IsControlContainer(control))
            {
                // Only ContainerControl instances apply designer resources; other controls are
                // reached by name from an enclosing container.
                ApplyResourcesForSystemTexts(control, control.GetType());
            }

            ControlInstanceTranslation(control);

            if (control.Visible)
            {
                control.Invalidate();
            }
        }

        /// <summary>
        /// Parent class resourecs apply first.
        /// </summary>
        private static void ApplyResourcesForSystemTexts(Control scopeOwner, Type resourceType)
        {
            // Recursion ends above the root type, where BaseType is null.
            if (resourceType == null)
            {
                return;
            }

            // Execute the base class translations first
            if (IsSystemTextSupported(resourceType) == false)
            {
                // The walk stops at the first type whose assembly lacks
                // AssemblyContainsSystemTextsCFAttribute, so its ancestors are skipped too.
                return;
            }
            // Base types are applied first, so a derived type's resources win when both name the
            // same control property.
            ApplyResourcesForSystemTexts(scopeOwner, resourceType.BaseType);


            if (HasResources(resourceType) == false)
            {
                // A type without its own resource file contributes nothing, but its base types
                // were already handled above.
                return;
            }
            var availableResourceManager = new MultiLanguageSystemTextResourceManager(resourceType);
            ApplyResourcesForSystemTexts(scopeOwner, availableResourceManager);
        }

        private static void ApplyResourcesForSystemTexts(Control scopeOwner, MultiLanguageSystemTextResourceManager resourceManager)
        {
            resourceManager.RecurseTranslations(
                (controlName, propertyName, translatedText) =>
                    {
                        object resourcedControl = null;
                        // Each resource entry starts a fresh depth-first search from the scope
                        // owner and uses the first control whose Name matches. Entries whose
                        // control is not found are dropped.
                        FindResourceControlByName(scopeOwner, controlName, ref resourcedControl);

                        if (resourcedControl == null)
                        {
                            return;
                        }

                        ApplyTranslatedTextToProperty(resourcedControl, propertyName, translatedText);
                    });
        }

        private static void FindResourceControlByName(Control scopeOwnerControl, string controlName, ref object resourcedControl)
        {
            // A non-null result means an earlier branch already matched, so remaining siblings
            // return at once.
            if (resourcedControl != null)
            {
                return;
            }

            // Keys that did not split into exactly ControlName.PropertyName arrive with an empty
            // name and are ignored.
            if (string.IsNullOrEmpty(controlName))
            {
                return;
            }

            // Entries for this name go to the control the search is currently at, which on the
            // first call is the scope owner.
            if (controlName == "AlarmBanner")
            {
                resourcedControl = scopeOwnerControl;
                return;
            }

            if (scopeOwnerControl.Name == controlName)
            {
                resourcedControl = scopeOwnerControl;
                return;
            }

            foreach (Control control in scopeOwnerControl.Controls)
            {
                FindResourceControlByName(control, controlName, ref resourcedControl);
            }
        }

        private static void ApplyTranslatedTextToProperty(object control, string propertyName, string translatedText)
        {
            // Public properties are looked up by exact name; an unknown property name skips the
            // entry.
            PropertyInfo propertyInfo = control.GetType().GetProperty(propertyName);

            if (propertyInfo == null)
            {
                return;
            }

            if (ShouldTranslateProperty(propertyInfo) == false)
            {
                return;
            }

            propertyInfo.SetValue(control, translatedText, null);
        }

        private static bool IsControlContainer(Control control)
        {
            return (control as ContainerControl) != null;
        }

        private static void ApplyLanguageFontIntance(IFontObject control, ILanguageInfo language)
        {
            if (control == null)
            {
                return;
            }

            // A null InitialFontFamily marks an object never localized; its current font becomes
            // the baseline.
            String initialFontFamily = control.InitialFontFamily;
            if (initialFontFamily == null)
            {
                
                StoreInitialFontValues(control);
            }
            //The language font object could be null when the project.conf is newly created and loaded 
            //without any language installation. At this point we will apply default font settings.
            if (language == null)
            {
                // Without a language the baseline is restored, undoing any earlier language font;
                // size is left alone when FontSizePixels is bound.
                control.FontFamily = control.InitialFontFamily;
                
                //if not a user control reensure size.
                if(!IsFontSizeAssigned(control, "FontSizePixels"))
                control.FontSize = control.InitialFontSize;
                return;
            }

            // If we didn't set an initial code font size, use the current
            // font size to store it.  NOTE: This will basically support
            // multiple installations correctly, even though installations
            // by themselves do not necessarily support theming fonts (since
            // installations don't typically have object hierarchies where
            // we store font information).
            if (control.InitialFontSize == 0)
            {
                // A zero initial size takes the current size as baseline, covering objects whose
                // family was stored but size was not.
                control.InitialFontSize = control.FontSize;
            }

            // Family and size are always derived from the stored baseline rather than current
            // values. This means repeated language switches do not compound scaling. Size is
            // skipped when FontSizePixels is bound.
            if (!string.IsNullOrEmpty(language.FontName))
            {
                control.FontFamily =  language.FontName;
            }
            else
            {
                // An empty language font name restores the baseline family instead of keeping a
                // previous language's font.
                control.FontFamily = control.InitialFontFamily;
            }
            
            //if not a user control rescale font size.
            if (!IsFontSizeAssigned(control, "FontSizePixels"))
            control.FontSize = Utilities.FontHelperCF.GetScaledFontSize(control.InitialFontSize, language.FontOffset);
        }

        /// <summary>
        /// Runs only when no baseline family exists; family and size are captured together.
        /// </summary>
        private static void StoreInitialFontValues(IFontObject control)
        {
            // Store the original font information (this will only execute
            // on the first time it's being localized).
            control.InitialFontFamily = control.FontFamily;
            control.InitialFontSize = control.FontSize;
        }

        private static bool IsFontSizeAssigned(IFontObject control, string propertyName)
        {
            // A UserControl counts as assigned when any of its data bindings targets the named
            // property.
            var bindableControl = control as UserControl;
            if (bindableControl != null)
            {
                foreach (Binding binding in ((Control)bindableControl).DataBindings)
                {
                    if (binding.PropertyName == propertyName)
                    {
                        return true;
                    }
                }
            }

            // Other objects are checked through the property binder of a BindableObject; objects
            // with neither, or without a binder, return false and get scaled.
            var obj = control as BindableObject;
            if (obj == null)
            {
                return false;
            }
            var propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(obj);
            if (propertyBinder == null)
            {
                return false;
            }
            else if (propertyBinder.GetBinding(obj, propertyName) != null)
            {
                //field is mapped to override with single window instruction.
                return true;
            }
            else
                return false;
        }
    }
}
