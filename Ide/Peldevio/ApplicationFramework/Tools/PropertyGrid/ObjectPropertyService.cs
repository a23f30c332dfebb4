/*
 * Supplies property-grid metadata for inspected objects: whether a property is hidden, whether it
 * can be bound, and its display name, category and sort order. The constructor loads six XML
 * documents from manifest resources once, but the lookup dictionaries stay empty until a
 * project-opened or target-changed event triggers RefreshPlatformProperties. That refresh clears
 * every dictionary, imports the general blacklist and then the lists for the target and project
 * kind, imports the appearance document, and finally clears the WPF property grid's
 * MetadataRepository and raises PropertyGridMetadataCacheCleared. Every query resolves keys
 * through TryGetLookupResult, trying the inspected type, then the descriptor's component type,
 * then the bare property name. Disposing unhooks the project-opened handler.
 */
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Commands;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Tools.Configurations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.WpfPropertyGrid;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.PropertyGrid
{
    public class ObjectPropertyService : IObjectPropertyService, IDisposable
    {
        #region FIELDS

        private readonly ILazy<ITargetService> m_targetService;
        /// <summary>
        /// Keys of blacklist entries without an "onlybindable" marker; the stored value is always
        /// true.
        /// </summary>
        private readonly Dictionary<string, bool> m_forcedBlacklist;
        /// <summary>
        /// Keys of "onlybindable" blacklist entries. AdjustForForcedDynamics compares these keys
        /// with the part of a dotted property name before its first dot.
        /// </summary>
        private readonly Dictionary<string, bool> m_forcedBindable;
        /// <summary>
        /// Property types are compared by exact equality through List.Contains, so a derived type
        /// such as a concrete brush class does not count as Brush here.
        /// </summary>
        private readonly List<Type> m_forcedBindableTypes;
        private readonly XDocument m_blacklister;
        private readonly XDocument m_blacklistCF;
        private readonly XDocument m_blacklistCF8;
        private readonly XDocument m_blacklistKeyPanel;
        private readonly XDocument m_blacklistPC;
        private readonly XDocument m_appearance;
        /// <summary>
        /// Maps a property key to the text of its appearance element. The same instance is handed
        /// out through DisplayNames, and each refresh clears and refills it in place.
        /// </summary>
        private readonly Dictionary<string, string> m_displayNames;
        private readonly Dictionary<string, string> m_categories;
        /// <summary>
        /// Filled from the appearance document's "order" attribute. GetPropertyOrder returns null
        /// for keys that are missing.
        /// </summary>
        private readonly Dictionary<string, int> m_displayOrders;
        /// <summary>
        /// Filled from "isTargetBindable" attributes. ImplIsBindable uses true as the default when
        /// a key is absent, so entries here matter mainly when they hold false.
        /// </summary>
        private readonly Dictionary<string, bool> m_isBindableNames;
        /// <summary>
        /// Type-qualified keys ("TypeFullName.Property") of "onlybindable" entries that carry a
        /// "name" attribute. A hit here makes ImplIsBlacklisted report the property as visible.
        /// </summary>
        private readonly Dictionary<string, bool> m_forcedBindableForTypeProperty;
        private IProjectManager m_projectManager;
        private EventHandler PropertyGridMetadataCacheCleared;

        #endregion

        #region CONSTRUCTION

        /// <summary>
        /// Uses a lazily resolved target service and fresh empty dictionaries for display names and
        /// bindability.
        /// </summary>
        public ObjectPropertyService()
            : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), new Dictionary<string, string>(), new Dictionary<string, bool>())
        {
        }

        /// <summary>
        /// Lets the caller supply the display-name and bindability dictionaries. Both are cleared
        /// and refilled on every refresh, so anything placed in them beforehand does not survive.
        /// </summary>
        internal ObjectPropertyService(ILazy<ITargetService> targetService, Dictionary<string, string> displayNames, Dictionary<string, bool> isBindableNames)
        {
            Assert.IsNotNull(targetService, "You must have a target service!");
            Assert.IsNotNull(displayNames, "You must have a target service!");

            m_targetService = targetService;
            m_displayNames = displayNames;
            m_isBindableNames = isBindableNames;
            m_blacklistCF = LoadBlacklistDocument(ConfigurationUtility.PropertyBlacklistCFResourcePath);
            m_blacklistPC = LoadBlacklistDocument(ConfigurationUtility.PropertyBlacklistPCResourcePath);
            m_blacklistCF8 = LoadBlacklistDocument(ConfigurationUtility.PropertyBlacklistCF8ResourcePath);
            m_blacklistKeyPanel = LoadBlacklistDocument(ConfigurationUtility.PropertyBlacklistKeyPanelResourcePath);
            m_blacklister = LoadBlacklistDocument(ConfigurationUtility.PropertyBlacklistResourcePath);
            m_appearance = LoadBlacklistDocument(ConfigurationUtility.PropertyAppeareanceResourcePath);
            // A property can only be bound when its type is exactly one of these, unless an
            // IsBindableAttribute decides instead.
            m_forcedBindableTypes = new List<Type> { typeof(Brush), typeof(Boolean), typeof(Int32), typeof(Double), typeof(String), typeof(Visibility) };
            m_forcedBlacklist = new Dictionary<string, bool>();
            m_categories = new Dictionary<string, string>();
            m_displayOrders = new Dictionary<string, int>();
            m_forcedBindable = new Dictionary<string, bool>();
            m_forcedBindableForTypeProperty = new Dictionary<string, bool>();

            // No refresh happens here, so every lookup falls back to its default until the first
            // project-opened or target-changed event.
            RegisterForEvents();
        }

        #endregion

        #region METHODS

        private void RefreshPlatformProperties()
        {
            // Resolves the target service at call time instead of through the lazy field.
            var targetService = ServiceContainerCF.GetService<ITargetService>();
            RefreshPlatformProperties(targetService.CurrentTarget);
        }

        private void RefreshPlatformProperties(ITarget target)
        {
            // All dictionaries are emptied first so that entries from a previous target or project
            // cannot survive. Within one refresh, later imports overwrite earlier ones that use
            // the same key.
            m_displayNames.Clear();
            m_categories.Clear();
            m_displayOrders.Clear();
            m_isBindableNames.Clear();
            m_forcedBlacklist.Clear();
            m_forcedBindable.Clear();
            m_forcedBindableForTypeProperty.Clear();

            // The general list applies to every target. The lists below only add to it or
            // overwrite its keys.
            ImportPropertyBlacklist(m_blacklister);

            // A Compact Framework target whose version is neither CE6 nor CE8 gets only the
            // general list.
            if (target.Id == TargetPlatform.CompactFramework)
            {
                if (target.PlatformVersion == TargetPlatformVersion.CE6)
                {
                    ImportPropertyBlacklist(m_blacklistCF);
                }
                else if (target.PlatformVersion == TargetPlatformVersion.CE8)
                {
                    ImportPropertyBlacklist(m_blacklistCF8);
                }
            }

            // m_projectManager is only assigned in RegisterForEvents and is nulled on dispose, so
            // without it the key panel list is skipped.
            if (m_projectManager != null && m_projectManager.Project.IsKeyPanel)
            {
                ImportPropertyBlacklist(m_blacklistKeyPanel);
            }

            if (target.Id == TargetPlatform.Pc)
            {
                ImportPropertyBlacklist(m_blacklistPC);
            }

            // Appearance is imported after the blacklists. ResetAppearance comes last so that the
            // grid re-queries against the complete dictionaries.
            ImportPropertyAppearance(m_appearance);
            ResetAppearance();
        }

        private Boolean ImplIsBlacklisted(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            // The Name property of any component implementing IExtenderProvider is hidden before
            // any list is consulted.
            if ((propertyDescriptor.Name == FrameworkElement.NameProperty.Name) && (typeof(IExtenderProvider).IsAssignableFrom(propertyDescriptor.ComponentType)))
            {
                return true;
            }

            // Any "onlybindable" element carrying a non-empty "name" attribute in a blacklist document
            // is recorded here as type-qualified. A match with that type-and-property key makes the
            // property visible, and the forced blacklist is not consulted for it.
            Boolean onlyBindable;
            TryGetLookupResult(objectType, propertyDescriptor, false, m_forcedBindableForTypeProperty.TryGetValue, out onlyBindable);
            if (onlyBindable)
            {
                return false;
            }

            var result = false;
            // With no entry, result stays false and the property is visible. Any key found in the
            // forced blacklist holds true.
            TryGetLookupResult(objectType, propertyDescriptor, false, m_forcedBlacklist.TryGetValue, out result);
            // Example: if m_forcedBindable holds "Text" and the descriptor is named "Text.Length"
            // with no blacklist hit, the lookup of "Text" sets result to true and the property is
            // hidden. A prefix that is not in the dictionary sets it back to false.
            AdjustForForcedDynamics(propertyDescriptor, ref result);

            return result;
        }

        /// <summary>
        /// Tries in order: a mapped name from the appearance document, a DisplayNameAttribute, then
        /// the descriptor's DisplayName. Whichever wins goes through
        /// OptimizedResourceLocator.LookupTranslation for the inspected type.
        /// </summary>
        private String GetDisplayName(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            String displayName;
            if (TryGetLookupResult(objectType, propertyDescriptor, propertyDescriptor.DisplayName, m_displayNames.TryGetValue, out displayName))
            {
                return OptimizedResourceLocator.LookupTranslation(objectType, displayName);
            }

            var displayNameAttributeOfAnyType = propertyDescriptor.Attributes.OfType<DisplayNameAttribute>().FirstOrDefault();
            if (displayNameAttributeOfAnyType != null)
            {
                return OptimizedResourceLocator.LookupTranslation(objectType, displayNameAttributeOfAnyType.DisplayName);
            }

            return OptimizedResourceLocator.LookupTranslation(objectType, propertyDescriptor.DisplayName);
        }

        /// <summary>
        /// A category mapped from the appearance document's "displayname" attribute wins. Otherwise
        /// Brush-typed properties get "Color", the listed graphics dependency properties get
        /// "Transform", and all others keep the descriptor's category. Each result is translated.
        /// </summary>
        private String ImplGetCategory(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            String strCategory;
            if (TryGetLookupResult(objectType, propertyDescriptor, propertyDescriptor.Category, m_categories.TryGetValue, out strCategory))
            {
                return OptimizedResourceLocator.LookupTranslation(objectType, strCategory);
            }

            // Checked before the graphics list, so a Brush-typed property from that list is
            // reported as "Color".
            if (IsBrushProperty(propertyDescriptor))
            {
                strCategory = "Color";
            }
            else
            {
                if (IsGraphicsProperty(propertyDescriptor))
                {
                    strCategory = "Transform";
                }
                else
                {
                    strCategory = propertyDescriptor.Category;
                }
            }
            return OptimizedResourceLocator.LookupTranslation(objectType, strCategory);
        }

        /// <summary>
        /// Applies the checks in order: empty display name, an explicit BindableAttribute set to
        /// false, an IsBindableAttribute that decides alone, the supported-type list, and finally
        /// the isTargetBindable lookup.
        /// </summary>
        private Boolean ImplIsBindable(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            // if the property name is NULL or a string with zero length, the property is not bindable
            if (String.IsNullOrEmpty(GetDisplayName(objectType, propertyDescriptor)))
            {
                return false;
            }

            var bindableAttribute = propertyDescriptor.Attributes[typeof(BindableAttribute)] as BindableAttribute;
            // Only a BindableAttribute instance other than BindableAttribute.Default whose
            // Bindable is false rejects the property. Any other case continues to the next checks.
            if (bindableAttribute != BindableAttribute.Default)
            {
                if ((bindableAttribute != null) && !bindableAttribute.Bindable)
                {
                    return false;
                }
            }
            
            // do a sub type is bindable check if we have one
            var isBindableAttribute = propertyDescriptor.Attributes[typeof(IsBindableAttribute)] as IsBindableAttribute;
            if (isBindableAttribute != null)
            {
                // When this attribute is present, the type list and the isTargetBindable lookup
                // are not consulted.
                return ImplIsBindable(isBindableAttribute);
            }

            // only properties of the supported types can be bound
            if (!m_forcedBindableTypes.Contains(propertyDescriptor.PropertyType))
            {
                return false;
            }

            // look up the bindable setting and return the result
            var result = false;
            // The default is true, so a supported type with no isTargetBindable entry is bindable.
            // An entry holding false overrides this.
            TryGetLookupResult(objectType, propertyDescriptor, true, m_isBindableNames.TryGetValue, out result);
            return result;
        }

        /// <summary>
        /// Decides from the target the lazy target service reports now. All flags always pass. PC
        /// passes only on a PC target, and CE passes only on a Compact Framework target. Example: a
        /// PC-only attribute on a Compact Framework target yields false.
        /// </summary>
        private Boolean ImplIsBindable(IsBindableAttribute a)
        {
            if (a.BindableTargets == BindableTargets.All)
            {
                return true;
            }

            if ((m_targetService.Value.CurrentTarget.Id == TargetPlatform.Pc) && ((a.BindableTargets & BindableTargets.PC) == BindableTargets.PC))
            {
                return true;
            }

            if ((m_targetService.Value.CurrentTarget.Id != TargetPlatform.CompactFramework) || ((a.BindableTargets & BindableTargets.CE) != BindableTargets.CE))
            {
                return false;
            }

            return true;
        }

        private void RegisterForEvents()
        {
            // Both services are optional. Without a project manager no refresh happens on project
            // open, and a target change skips the key panel list. The event-broker subscription is
            // not removed on dispose.
            m_projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (m_projectManager != null)
            {
                m_projectManager.ProjectOpened += ProjectManager_ProjectOpened;
            }

            var eventBroker = ServiceContainerCF.GetServiceSafe<IEventBrokerService>();
            if (eventBroker != null)
            {
                eventBroker.Subscribe<TargetChangedEvent, TargetChangedEventArgs>(TargetChangedHandler, null);
            }
        }

        private void UnregisterForEvents()
        {
            if (m_projectManager != null)
            {
                m_projectManager.ProjectOpened -= ProjectManager_ProjectOpened;
                // Clearing the field also makes any later refresh skip the key panel list.
                this.m_projectManager = null;
            }
        }

        /// <summary>
        /// Each child element becomes one key from AnalyzePropertyDisplayName. Example: an element
        /// named Width with is="onlybindable" sets m_forcedBindable["Width"]. An element named
        /// Width without that marker sets m_forcedBlacklist["Width"].
        /// </summary>
        private void ImportPropertyBlacklist(XDocument xmlToHandle)
        {
            foreach (var child in xmlToHandle.Root.Elements())
            {
                var strPropertyName = AnalyzePropertyDisplayName(child);

                var attribute = child.Attribute("is"); // is the property bindable?
                // The prefix match ignores case under the current culture. An "is" attribute with
                // any other value falls through to the blacklist.
                if (attribute != null
                    && attribute.Value.StartsWith("onlybindable", StringComparison.CurrentCultureIgnoreCase))
                {
                    m_forcedBindable[strPropertyName] = true;
                    // "onlybindable" entries skip the blacklist and may also be recorded under a
                    // type-qualified key.
                    AnalyzeDisplayOrder(child);
                    continue;
                }

                m_forcedBlacklist[strPropertyName] = true;
            }
        }

        /// <summary>
        /// Each element's text becomes the display name, even when the text is empty. Optional
        /// attributes add a category, a display order and a bindability flag under the same key.
        /// </summary>
        private void ImportPropertyAppearance(XDocument xmlToHandle)
        {
            foreach (var child in xmlToHandle.Root.Elements())
            {
                var strPropertyName = AnalyzePropertyDisplayName(child);
                m_displayNames[strPropertyName] = child.Value;

                var categoryAttribute = child.Attribute("displayname");
                if (categoryAttribute is not null
                    && !String.IsNullOrEmpty(categoryAttribute.Value))
                {
                    m_categories[strPropertyName] = categoryAttribute.Value;
                }

                var orderAttribute = child.Attribute("order");
                if (orderAttribute is not null
                    && !String.IsNullOrEmpty(orderAttribute.Value))
                {
                    // A non-numeric order value makes Int32.Parse throw a FormatException, which
                    // aborts the rest of the refresh.
                    m_displayOrders[strPropertyName] = Int32.Parse(orderAttribute.Value);
                }

                HandlePlatformBindableization(child, strPropertyName);
            }
        }

        private void HandlePlatformBindableization(XElement child, String strPropertyName)
        {
            var targetBindableBool = child.Attribute("isTargetBindable");
            if (targetBindableBool is null
                || String.IsNullOrEmpty(targetBindableBool.Value))
            {
                // No such XML attribute. Return early.
                return;
            }

            Boolean value;
            if (!Boolean.TryParse(targetBindableBool.Value, out value))
            {
                // The XML was badly formated. The bool could not be parsed. No OP.
                return;
            }

            // Store value for strPropertyName.
            m_isBindableNames[strPropertyName] = value;
        }

        private void ResetAppearance()
        {
            // The cached grid metadata is cleared before the event is raised, so handlers that
            // rebuild the grid read the new dictionaries.
            MetadataRepository.Clear();
            OnPropertyGridMetadataCacheCleared();
        }

        private void OnPropertyGridMetadataCacheCleared()
        {
            // The delegate is copied to a local so that an unsubscribe between the null check and
            // the call cannot leave a null delegate to invoke.
            var handler = PropertyGridMetadataCacheCleared;
            if (handler == null)
            {
                return;
            }

            handler(this, EventArgs.Empty);
        }

        private static XDocument LoadBlacklistDocument(String resourcePath)
        {
            // Resources are read from the assembly that defines ConfigurationUtility. The document
            // is fully loaded before the stream is disposed.
            using (var stream = typeof(ConfigurationUtility).Assembly.GetManifestResourceStream(resourcePath))
            {
                return XDocument.Load(stream);
            }
        }

        /// <summary>
        /// Only the attribute literally called "name" is read here, whereas
        /// AnalyzePropertyDisplayName reads XmlConstants.attributeNameName. Entries are cleared
        /// and rebuilt on each refresh.
        /// </summary>
        private void AnalyzeDisplayOrder(XElement element)
        {
            var strPropertyName = element.Name.LocalName;

            var nameAttribute = element.Attribute("name"); // is there a property name?
            if ((nameAttribute != null)
                && !String.IsNullOrEmpty(nameAttribute.Value))
            {
                // Should creates a string like this:
                //
                // System.Collections.Generic.Sample+SampleDisplayClass.PublicField
                //
                var propertyStoreKey = String.Format("{0}.{1}", nameAttribute.Value, strPropertyName);

                // TryGetLookupResult builds its first two keys from Type.FullName, so the "name"
                // value must be a full type name to match.
                m_forcedBindableForTypeProperty[propertyStoreKey] = true;
            }
        }

        /// <summary>
        /// Example: an element named Width whose name attribute holds "Ns.Panel" yields
        /// "Ns.Panel.Width". Without that attribute, or when its value is empty, the key is just
        /// "Width".
        /// </summary>
        private String AnalyzePropertyDisplayName(XElement element)
        {
            var strPropertyName = element.Name.LocalName;

            var nameAttribute = element.Attribute(XmlConstants.attributeNameName); // is there a property name?
            if (nameAttribute is not null)
            {
                if (!String.IsNullOrEmpty(nameAttribute.Value))
                {
                    strPropertyName = String.Format("{0}.{1}", nameAttribute.Value, strPropertyName);
                }
            }

            return strPropertyName;
        }

        /// <summary>
        /// Example: for inspected type "A.Derived", component type "A.Base" and property "Width",
        /// it tries "A.Derived.Width", then "A.Base.Width", then "Width". The first hit wins. When
        /// nothing matches, result is set to defaultResult and false is returned; several callers
        /// ignore the return value and rely on that default.
        /// </summary>
        private static Boolean TryGetLookupResult<T>(Type type, PropertyDescriptor descriptor, T defaultResult, LookupDelegate<T> handler, out T result)
        {
            var propertyName = descriptor.Name;
            var typeAndParameterKey = String.Format("{0}.{1}", type.FullName, propertyName);

            if (handler(typeAndParameterKey, out result))
            {
                return true;
            }

            typeAndParameterKey = String.Format("{0}.{1}", descriptor.ComponentType.FullName, propertyName);

            if (handler(typeAndParameterKey, out result))
            {
                return true;
            }

            if (handler(propertyName, out result))
            {
                return true;
            }

            result = defaultResult;
            return false;
        }

        private void AdjustForForcedDynamics(PropertyDescriptor propertyDescriptor, ref Boolean blacklisted)
        {
            // Applies only when "onlybindable" entries exist and the property name contains a dot.
            // A property that is already blacklisted stays blacklisted.
            if (this.m_forcedBindable.Count > 0 && propertyDescriptor.Name.Contains("."))
            {
                if (!blacklisted)
                {
                    var forcedDynamicKey = propertyDescriptor.Name.Substring(0, propertyDescriptor.Name.IndexOf('.'));
                    this.m_forcedBindable.TryGetValue(forcedDynamicKey, out blacklisted);
                }
            }
        }

        private void ProjectManager_ProjectOpened(Object sender, ProjectOpenedEventArgs e)
        {
            RefreshPlatformProperties();
        }

        private void TargetChangedHandler(TargetChangedEventArgs e)
        {
            RefreshPlatformProperties(e.TargetInfo);
        }

        private static Boolean IsGraphicsProperty(PropertyDescriptor propertyDescriptor)
        {
            // A descriptor that has no dependency property behind it is never treated as a
            // graphics property.
            var dependencyProperty = PropertyFacade.GetDependencyProperty(propertyDescriptor);
            if (dependencyProperty == null)
            {
                return false;
            }

            // The dependency properties are compared by reference against the static WPF fields.
            if (dependencyProperty == Rectangle.RadiusXProperty ||
                dependencyProperty == Rectangle.RadiusYProperty ||
                dependencyProperty == Shape.StrokeThicknessProperty ||
                dependencyProperty == Control.BorderBrushProperty ||
                dependencyProperty == UIElement.VisibilityProperty ||
                dependencyProperty == UIElement.OpacityProperty ||
                dependencyProperty == UIElement.EffectProperty)
            {
                return true;
            }

            return false;
        }

        private static Boolean IsBrushProperty(PropertyDescriptor propertyDescriptor)
        {
            // Brush and every type derived from it count as brush properties.
            return typeof(Brush).IsAssignableFrom(propertyDescriptor.PropertyType);
        }

        #endregion

        #region IObjectPropertyService Members

        Boolean IObjectPropertyService.IsBlacklisted(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            return ImplIsBlacklisted(objectType, propertyDescriptor);
        }

        Boolean IObjectPropertyService.IsBlacklisted(Object objectToInspect, String propertyName)
        {
            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor == null)
            {
                // A name that resolves to no descriptor is reported as not blacklisted.
                return false;
            }

            return ImplIsBlacklisted(objectToInspect.GetType(), descriptor);
        }

        String IObjectPropertyService.GetDisplayNameFromName(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            String displayName;
            // Uses the descriptor's programmatic Name as the fallback instead of DisplayName, and
            // skips the DisplayNameAttribute step that GetDisplayName takes.
            if (TryGetLookupResult(objectType, propertyDescriptor, propertyDescriptor.Name, m_displayNames.TryGetValue, out displayName))
            {
                return OptimizedResourceLocator.LookupTranslation(objectType, displayName);
            }
            return OptimizedResourceLocator.LookupTranslation(objectType, propertyDescriptor.Name);
        }

        String IObjectPropertyService.GetDisplayName(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            return GetDisplayName(objectType, propertyDescriptor);
        }

        String IObjectPropertyService.GetCategory(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            return ImplGetCategory(objectType, propertyDescriptor);
        }

        Boolean IObjectPropertyService.IsBindable(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            return ImplIsBindable(objectType, propertyDescriptor);
        }

        String IObjectPropertyService.GetDisplayName(Object objectToInspect, String propertyName)
        {
            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor is null)
            {
                // An unresolved name is returned as given, without translation.
                return propertyName;
            }

            return GetDisplayName(objectToInspect.GetType(), descriptor);
        }

        String IObjectPropertyService.GetCategory(Object objectToInspect, String propertyName)
        {
            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor is null)
            {
                // An unresolved name yields an empty category.
                return String.Empty;
            }

            return ImplGetCategory(objectToInspect.GetType(), descriptor);
        }

        Int32? IObjectPropertyService.GetPropertyOrder(Type objectType, PropertyDescriptor propertyDescriptor)
        {
            Int32 result;
            // The default of 0 is never returned, because a failed lookup takes the null branch.
            if (TryGetLookupResult(objectType, propertyDescriptor, 0, this.m_displayOrders.TryGetValue, out result))
            {
                return result;
            }
            return null;
        }

        Boolean IObjectPropertyService.IsBindable(Object objectToInspect, String propertyName)
        {
            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor == null)
            {
                return false;
            }

            return ImplIsBindable(objectToInspect.GetType(), descriptor);
        }

        Boolean IObjectPropertyService.SupportsDynamics(Object objectToInspect, String propertyName)
        {
            // Screens and null objects never support dynamics. For any other object, a property
            // must resolve, must not be blacklisted, and must be bindable.
            if ((objectToInspect == null) || (objectToInspect is IScreen))
            {
                return false;
            }

            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor == null)
            {
                return false;
            }

            if (ImplIsBlacklisted(objectToInspect.GetType(), descriptor))
            {
                return false;
            }

            return ImplIsBindable(objectToInspect.GetType(), descriptor);
        }

        Boolean IObjectPropertyService.ShouldBeOneWayBinding(Object objectToInspect, String propertyName)
        {
            var descriptor = PropertyFacade.GetPropertyDescriptor(objectToInspect, propertyName);
            if (descriptor == null)
            {
                return false;
            }
            var bindableAttribute = descriptor.Attributes[typeof(BindableAttribute)] as BindableAttribute;
            // A non-default BindableAttribute whose direction is anything other than TwoWay forces
            // one-way binding.
            if ((bindableAttribute != null) && (bindableAttribute != BindableAttribute.Default) && (bindableAttribute.Direction != BindingDirection.TwoWay))
            {
                return true;
            }

            var peldevioAttribute = descriptor.Attributes[typeof(PeldevioBindableAttribute)] as PeldevioBindableAttribute;
            // Checked only when the standard attribute did not already decide.
            if ((peldevioAttribute != null) && (peldevioAttribute.Direction == PeldevioBindingDirection.OneWay))
            {
                return true;
            }

            return false;
        }

        Dictionary<String, String> IObjectPropertyService.DisplayNames
        {
            // Returns the live dictionary, whose contents are replaced on every refresh.
            get { return this.m_displayNames; }
        }

        void IObjectPropertyService.ClearPropertyGridMetadataCache()
        {
            // Only clears the cached grid metadata and raises the event. The XML is not
            // re-imported and the dictionaries are not rebuilt.
            this.ResetAppearance();
        }

        event EventHandler IObjectPropertyService.PropertyGridMetadataCacheCleared
        {
            // Forwards to the private delegate field that OnPropertyGridMetadataCacheCleared
            // invokes.
            add { this.PropertyGridMetadataCacheCleared += value; }
            remove { this.PropertyGridMetadataCacheCleared -= value; }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false, nothing is released. A second call does nothing, because the
        /// project manager field is already null.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                this.UnregisterForEvents();
            }
        }

        #endregion

        #region EMBEDDED TYPES

        /// <summary>
        /// Matches the signature of Dictionary&lt;String, T&gt;.TryGetValue, so any of the
        /// dictionaries' TryGetValue method groups can be passed to TryGetLookupResult.
        /// </summary>
        private delegate Boolean LookupDelegate<T>(String propertyName, out T result);

        #endregion
    }
}
