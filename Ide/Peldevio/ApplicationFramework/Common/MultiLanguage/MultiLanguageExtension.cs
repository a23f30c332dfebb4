namespace Peldevio.ApplicationFramework.Common.MultiLanguage
{
   using System.Linq;
   using System.Windows;
   using Core.Controls.Api.Designer;
   using Interfaces;
   using Peldevio.ApplicationFramework.Common.Utilities;

   /// <summary>
   /// Provides extension methods for applying multi-language support to <see cref="FrameworkElement" /> instances.
   /// </summary>
   public static class MultiLanguageExtension
   {
      /// <summary>
      /// Resource key that addresses the element being translated itself rather than a named child,
      /// so FindPathOfDependencyObject returns the window for it.
      /// </summary>
      private const string ContextRef = "$this";
      private const string FontSizePropertyName = "FontSize";
      private const string FontFamilyPropertyName = "FontFamily";

      /// <summary>
      /// Applies multi-language resources on the specified window and all its descendant elements.
      /// </summary>
      /// <param name="window">The window.</param>
      public static void ApplyResourcesOnWindow(this Window window)
      {
         ApplyResources(window);
      }

      /// <summary>
      /// Applies multi-language resources on the specified framework element and all its descendant elements.
      /// </summary>
      /// <param name="window">The framework element.</param>
      public static void ApplyResourcesOnWindow(this FrameworkElement window)
      {
         ApplyResources(window);
      }

      /// <summary>
      /// Applies the font sizes for the current language.
      /// </summary>
      /// <param name="window">The window.</param>
      /// <param name="fontTemplatesEnabled">If we implement Font class on .NET control</param>
      /// <param name="propertyBinderFactory">Used to check existing bindings</param>
      /// <param name="language">Language info.</param>
      public static void ApplyLanguageFont(this FrameworkElement window, ILanguageInfo language, bool fontTemplatesEnabled, IPropertyBinderFactory propertyBinderFactory)
      {
         // Try apply font sizes for WPF controls is font templates are enabled
         if (!fontTemplatesEnabled)
         {
            return;
         }

         // Only logical children that are FrameworkElement are visited; content such as plain
         // strings is skipped.
         foreach (FrameworkElement element in LogicalTreeHelper.GetChildren(window).OfType<FrameworkElement>())
         {
            // The element's own font is set before its children are visited, so each level is
            // handled parent first.
            ApplyControlLanguageFont(element, language, propertyBinderFactory);
            // Recurses with the same flag, which is already known to be true here, so the early
            // return is not taken again further down the tree.
            ApplyLanguageFont(element, language, fontTemplatesEnabled, propertyBinderFactory);
         }
      }

      #region Local methods

      /// <summary>
      /// Applies multi-language resources on the specified framework element and all its descendant elements.
      /// </summary>
      /// <param name="window">The framework element.</param>
      private static void ApplyResources(FrameworkElement window)
      {
         // Translation is skipped entirely in the designer.
         if (PeldevioDesignerProperties.IsInDesignMode)
         {
            return;
         }

         FrameworkElement canvas = window;

         // For a screen window the translatable content lives on its Canvas, so the walk starts
         // there instead of at the window.
         if (canvas is IScreenWindow screenWindow)
         {
            canvas = screenWindow.Canvas;
         }

         BeginDeepLanguageRecursion(canvas);
      }

      /// <summary>
      /// Goes through <see cref="FrameworkElement" /> hierarchy and prepares all controls for language change.
      /// </summary>
      /// <param name="window">Reference to the window.</param>
      private static void BeginDeepLanguageRecursion(FrameworkElement window)
      {
         if (window == null)
         {
            return;
         }

         // Children are translated before their parent, so a parent's own resources are applied
         // last and win over any child value for the same property.
         foreach (FrameworkElement child in LogicalTreeHelper.GetChildren(window).OfType<FrameworkElement>())
         {
            BeginDeepLanguageRecursion(child);
         }

         // A hosted Windows Forms control is handed to the Windows Forms translation path; the
         // host gets no WPF resource or instance translation of its own.
         if (window is System.Windows.Forms.Integration.WindowsFormsHost formsHost)
         {
            MultiLanguageCFExtension.ApplyResourcesOnControl(formsHost.Child);
            return;
         }

         // Only elements that own a name scope are looked up for registered resources, because
         // resource names are resolved with FindName against that scope.
         if (HasNameScope(window))
         {
            LanguageTranslationRegistrationRecursion(window, window.GetType());
         }

         MultiLanguageCFExtension.ControlInstanceTranslation(window);
      }

      /// <summary>
      /// Goes through registered resources of all baseTypes and applies translations on this source
      /// </summary>
      /// <param name="window">Reference to the window.</param>
      /// <param name="type">Reference to the type.</param>
      private static void LanguageTranslationRegistrationRecursion(FrameworkElement window, System.Type type)
      {
         if (type == null)
         {
            return;
         }

         // Stops at the first type in the base chain that does not support system texts, so its
         // bases are never visited either.
         if (!IsSystemTextSupported(type))
         {
            return;
         }

         //// Try translating all the bases
         LanguageTranslationRegistrationRecursion(window, type.BaseType);

         //// Only when there are resources
         if (HasLanguageResources(type))
         {
            SetContextAndRecurseResources(window, new MultiLanguageSystemTextResourceManager(type));
         }
      }

      /// <summary>
      /// Sets the content Solution to this source, and then goes recurse through all the Resources applying translations to dependency properties
      /// </summary>
      /// <param name="window">source object to be parsed for instances of DependencyProperties</param>
      /// <param name="systemTextResourceManager">System.Text resource .dll</param> 
      private static void SetContextAndRecurseResources(FrameworkElement window, MultiLanguageSystemTextResourceManager systemTextResourceManager)
      {
            systemTextResourceManager.RecurseTranslations((name, targetProperty, languageText) =>
            {
                // Resources whose name cannot be resolved on this element are silently skipped.
                DependencyObject result = FindPathOfDependencyObject(window, name);
                if (result != null)
                {
                    UpdateTextProperty(result, targetProperty, languageText);
                }
            });
      }

      /// <summary>
      /// Traverses the tree of DependencyObjects to find a node that has a name specified, that will be
      /// a way for us to discover unique resources that we would be looking for
      /// </summary>
      /// <param name="window">initial object to start traversal</param>
      /// <param name="name">name of node to find a specific DependencyObject </param>
      /// <returns>A DependencyObject that wa pointing to with the same name</returns>
      private static DependencyObject FindPathOfDependencyObject(FrameworkElement window, string name)
      {
         // A null or empty name resolves to nothing; the loop returns on its first pass.
         while (string.IsNullOrEmpty(name))
         {
            return null;
         }

         //// Not the same as our local Context
         if (!name.Equals(ContextRef))
         {
            // The name scope is searched first, then the control template, then the content
            // template.
            if (window.FindName(name) is DependencyObject source)
            {
               return source;
            }

            //// Look in the visual tree of this Window itself
            source = FindDependencyObjectFromControlTemplate(window, name);

            if (source == null)
            {
               //// Look in the content template of this control, if any
               source = FindDependencyObjectFromItemsPanelTemplate(window, name);
            }

            return source;
         }

         return window;
      }

      private static DependencyObject FindDependencyObjectFromControlTemplate(FrameworkElement window, string name)
      {
         // Only a Control has a Template; the loop runs at most once and acts as a type check.
         while (window is System.Windows.Controls.Control)
         {
            System.Windows.Controls.ControlTemplate template = ((System.Windows.Controls.Control)window).Template;
            while (template != null)
            {
               // Names inside a template are resolved against the templated parent, here the
               // window.
               return template.FindName(name, window) as DependencyObject;
            }

            break;
         }

         return null;
      }

      private static DependencyObject FindDependencyObjectFromItemsPanelTemplate(FrameworkElement window, string name)
      {
         while (window is System.Windows.Controls.ContentControl)
         {
            System.Windows.DataTemplate template = ((System.Windows.Controls.ContentControl)window).ContentTemplate;

            // Without a content template there is nothing to search.
            while (template == null)
            {
               return null;
            }

            System.Windows.Controls.ContentPresenter templater = null; 
            // The ContentPresenter found in the visual tree is the templated parent that the
            // content template names are resolved against.
            while (Peldevio.ApplicationFramework.Common.Utilities.ElementHelper.FindVisual(window, ref templater))
            {
               return template.FindName(name, templater) as DependencyObject;
            }

            break;
         }

         return null;
      }

      /// <summary>
      /// Sets the named property of the target to the given value when the property is to be translated.
      /// </summary>
      /// <param name="target">source DependencyObject to reflect on </param>
      /// <param name="property">the property name that DependencyObject has </param>
      /// <param name="value">the translated value</param>
      private static void UpdateTextProperty(DependencyObject target, string property, string value)
      {
         // The property is found by name through reflection; a missing property leaves the target
         // unchanged.
         var maybePeldevioPathResult = target.GetType().GetProperty(property);

         while (maybePeldevioPathResult != null)
         {
            // Only properties that pass the translation check are written; others with the same
            // name are left alone.
            if (MultiLanguageCFExtension.ShouldTranslateProperty(maybePeldevioPathResult))
            {
               maybePeldevioPathResult.SetValue(target, value, null);
            }
            break;
         }
      }

      /// <summary>
      /// Any failure, including an element that does not implement IFontInitialInfo or lacks
      /// FontFamily or FontSize, is swallowed and the element is left as it was.
      /// </summary>
      private static void ApplyControlLanguageFont(DependencyObject element, ILanguageInfo language, IPropertyBinderFactory propertyBinderFactory)
      {
         while (element != null)
         {
            System.Reflection.PropertyInfo fontFamilyPI = element.GetType().GetProperty(FontFamilyPropertyName);
            System.Reflection.PropertyInfo fontSizePI = element.GetType().GetProperty(FontSizePropertyName);

            try
            {
               IFontInitialInfo fontInitialInfo = (IFontInitialInfo)element;

               // The design-time font is captured once, on first call, so later language switches
               // always scale from the original size rather than compounding.
               if (fontInitialInfo.InitialFont == null)
               {
                  fontInitialInfo.InitialFont = (System.Windows.Media.FontFamily)fontFamilyPI.GetValue(element, null);
                  fontInitialInfo.InitialFontSize = (double)fontSizePI.GetValue(element, null);
               }

               if (language != null)
               {
                  // A language without its own font name falls back to the captured initial font.
                  fontFamilyPI.SetValue(element, language.FontName == null ? fontInitialInfo.InitialFont : new System.Windows.Media.FontFamily(language.FontName), null);

                  // A bound font size is left to its binding and is not overwritten.
                  if (!HasBinding(FontSizePropertyName, element, propertyBinderFactory))
                  {
                     fontSizePI.SetValue(element, FontHelperCF.GetScaledFontSize(fontInitialInfo.InitialFontSize, language.FontOffset), null);
                  }
               }
               else
               {
                  // With no language the captured initial font and size are restored.
                  fontFamilyPI.SetValue(element, fontInitialInfo.InitialFont, null);

                  if (!HasBinding(FontSizePropertyName, element, propertyBinderFactory))
                  {
                     fontSizePI.SetValue(element, fontInitialInfo.InitialFontSize, null);
                  }
               }
            }
            catch
            {
               // Do nothing
            }

            break;
         }
      }

      private static bool HasBinding(string propertyName, object element, IPropertyBinderFactory propertyBinderFactory)
      {
         // Only WPF binders are consulted; any other binder counts as no binding.
         IPropertyBinderWpf wpfBinder = propertyBinderFactory.GetPropertyBinder(element) as IPropertyBinderWpf;

         while (wpfBinder != null)
         {
            return wpfBinder.GetBinding(element, propertyName) != null;
         }

         return false;
      }

      private static bool HasNameScope(FrameworkElement element)
      {
         return NameScope.GetNameScope(element) != null;
      }

      private static bool HasLanguageResources(System.Type type)
      {
         return MultiLanguageCFExtension.HasResources(type);
      }

      private static bool IsSystemTextSupported(System.Type type)
      {
         var isTypeSupported = MultiLanguageCFExtension.IsSystemTextSupported(type);

         // An assembly marked as containing system texts is supported even if the type itself is
         // not.
         var isAssemblyMarked = type.Assembly.GetCustomAttributes(typeof(Attributes.AssemblyContainsSystemTextsAttribute), false).Any();

         return isTypeSupported || isAssemblyMarked;
      }

      #endregion
   }
}
