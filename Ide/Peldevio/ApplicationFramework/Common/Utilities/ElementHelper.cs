/*
 * Provides helpers for WPF designer elements: z-order queries over Panel.ZIndex, depth-first
 * searches of logical trees, visual trees and render transforms, and object naming. Designer and
 * variable names come from a replaceable IObjectNameImpl held in a static field, which the static
 * constructor sets to the default and ResetObjectNameImpl restores. Full names are built by
 * walking up through GetParent and collecting a name per level until a level reports an
 * IDesignerHost root component name; the parts are then reversed and joined with the separator
 * char. Expression names are read from a property binder that is resolved through the service
 * container.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
   public static partial class ElementHelper
   {
        /// <summary>
        /// Read only in GetExpressionNames, through Value, so the binder factory is fetched on
        /// first use and not when the type initializes.
        /// </summary>
        private static readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        private static IObjectNameImpl objectNameImpl;
        /// <summary>
        /// The getter is private, so outside code can swap the naming strategy but not read it
        /// back. GetDesignerName, GetVariableName and GetDisplayName all call through it without a
        /// null check, so a null assignment makes them throw until ResetObjectNameImpl is called.
        /// </summary>
        public static IObjectNameImpl ObjectNameImpl
        {
            private get
            {
                return objectNameImpl;
            }
            set
            {
                objectNameImpl = value;
            }
        }

        /// <summary>
        /// The default naming strategy is installed first, so the name methods work even before any
        /// caller assigns ObjectNameImpl.
        /// </summary>
        static ElementHelper()
        {
            ResetObjectNameImpl();
            propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
        }

        public interface IObjectNameImpl
        {
            string GetDesignerName(object namedObject);
            string GetVariableName(object namedObject);
        }

        /// <summary>
        /// 將命名實作還原為預設實作。
        /// </summary>
        public static void ResetObjectNameImpl()
        {
            ObjectNameImpl = new DefaultObjectNameImpl();
        }

        private sealed class DefaultObjectNameImpl : IObjectNameImpl
        {
            /// <summary>
            /// Order matters: an object that is both a FrameworkElement and an IParentContainer is
            /// named by its designer host's root site name and not by its parent chain. Any other
            /// type gets an empty string.
            /// </summary>
            string IObjectNameImpl.GetDesignerName(object namedObject)
            {
                FrameworkElement o = namedObject as FrameworkElement;
                if (o != null)
                {
                    return GetScreenName(o);
                }

                IParentContainer parentContainer = namedObject as IParentContainer;
                if (parentContainer != null)
                {
                    return GetRootName(parentContainer);
                }

                return string.Empty;
            }

            /// <summary>
            /// Precedence is a non-empty FrameworkElement Name, then a sited component's Site.Name,
            /// then IName.Name, then IDisplayName.DisplayName, else an empty string. A
            /// FrameworkElement with an empty Name falls through to the later checks.
            /// </summary>
            string IObjectNameImpl.GetVariableName(object namedObject)
            {
                FrameworkElement frameworkElement = namedObject as FrameworkElement;
                if (frameworkElement != null)
                {
                    if (string.IsNullOrEmpty(frameworkElement?.Name) == false)
                    {
                        return frameworkElement.Name;
                    }
                }

                IComponent component = namedObject as IComponent;
                if (component?.Site != null)
                {
                    return component.Site.Name;
                }

                IName nameObject = namedObject as IName;
                if (nameObject != null)
                {
                    return nameObject.Name;
                }

                IDisplayName displayName = namedObject as IDisplayName;
                if (displayName != null)
                {
                    return displayName.DisplayName;
                }

                return string.Empty;
            }

            /// <summary>
            /// GetNameParts adds at least one entry for any non-null object, so index 0 exists;
            /// after its reversal, that entry is the outermost name, which is the root component
            /// name if the walk reached one.
            /// </summary>
            private static string GetRootName(IParentContainer c)
            {
                return ElementHelper.GetNameParts(c)[0];
            }
        }

        /// <summary>
        /// 取得 z-Index 數值最大的元素的 z-Index 數值。
        /// </summary>
        /// <param name="elements">要比較的元素集合。</param>
        /// <returns>z-Index 數值最大的元素的 z-Index 數值。</returns>
        public static int GetMaxZIndex(IEnumerable<FrameworkElement> elements)
        {
            // Starting from int.MinValue lets the first element always win. Example: ZIndex values
            // 3, -1, 5 give 5. An empty sequence leaves int.MinValue, which is reported as 0, and
            // so is a sequence whose elements all sit at int.MinValue.
            int zIndex = int.MinValue;
            foreach (FrameworkElement element in elements)
            {
                int zIndex2 = Panel.GetZIndex(element);
                if (zIndex2 > zIndex)
                {
                    zIndex = zIndex2;
                }
            }

            if (zIndex == int.MinValue)
            {
                zIndex = 0;
            }

            return zIndex;
        }

        /// <summary>
        /// 取得 z-Index 數值最小的元素的 z-Index 數值。
        /// </summary>
        /// <param name="elements">要比較的元素集合。</param>
        /// <returns>z-Index 數值最小的元素的 z-Index 數值。</returns>
        public static int GetMinZIndex(IEnumerable<FrameworkElement> elements)
        {
            // Mirror of GetMaxZIndex. Values 3, -1, 5 give -1; an empty sequence, or one whose
            // elements are all at int.MaxValue, gives 0.
            int zIndex = int.MaxValue;
            foreach (FrameworkElement element in elements)
            {
                int zIndex2 = Panel.GetZIndex(element);
                if (zIndex2 < zIndex)
                {
                    zIndex = zIndex2;
                }
            }

            if (zIndex == int.MaxValue)
            {
                zIndex = 0;
            }

            return zIndex;
        }

        /// <summary>
        /// 取得最上層的元素。
        /// </summary>
        /// <param name="elements">要比較的元素集合。</param>
        /// <returns>最上層的元素。</returns>
        public static FrameworkElement GetTopMostElement(IEnumerable<FrameworkElement> elements)
        {
            // The strict comparison keeps the first of several elements that share the highest
            // ZIndex. An empty sequence returns null, and so does one whose elements are all at
            // int.MinValue, because none of them beats the start value.
            int zIndex = int.MinValue;
            FrameworkElement topMostElement = null;
            foreach (FrameworkElement element in elements)
            {
                int zIndex2 = Panel.GetZIndex(element);
                if (zIndex2 > zIndex)
                {
                    topMostElement = element;
                    zIndex = zIndex2;
                }
            }

            return topMostElement;
        }

        /// <summary>
        /// 尋找指定的 dependencyObject 所包含的所有類型為 T 的邏輯子類別。
        /// </summary>
        /// <typeparam name="T">要搜尋的型別。</typeparam>
        /// <param name="depObj">要搜尋的物件。</param>
        /// <returns>指定的 dependencyObject 所包含的所有類型為 T 的邏輯子類別。</returns>
        public static IEnumerable<T> FindLogicalChildren<T>(DependencyObject depObj)
        {
            // Runs lazily in pre-order: a match is yielded before its own descendants, and the
            // search keeps descending below matches, so nested matches are returned too. Children
            // that are not DependencyObjects can still match T, but they are not descended into.
            if (depObj == null)
            {
                yield break;
            }

            foreach (object logicalChild in LogicalTreeHelper.GetChildren(depObj))
            {
                if (logicalChild is T child)
                {
                    yield return child;
                }

                DependencyObject dependencyObject = logicalChild as DependencyObject;
                if (dependencyObject != null)
                {
                    foreach (T childOfChild in FindLogicalChildren<T>(dependencyObject))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// <para>搜尋 dependencyObject 指定型別的所有視覺元素樹子物件。</para>
        /// <para>若找不到指定型別的視覺元素，則回傳 null。</para>
        /// </summary>
        /// <typeparam name="T">要搜尋的型別。</typeparam>
        /// <param name="dependencyObject">要搜尋的物件。</param>
        /// <returns>dependencyObject 指定型別的視覺元素樹子物件。</returns>
        public static T FindVisual<T>(DependencyObject dependencyObject) where T : DependencyObject
        {
            // Returns null when FindVisual reports no match, because the ref variable starts as
            // null and is only written on success.
            T visual = null;
            FindVisual(dependencyObject, ref visual);
            return visual;
        }

        /// <summary>
        /// Searches the visual tree below dependencyObject, depth-first, for the first element of
        /// type T; sets visual to it and returns true, or returns false when there is none.
        /// </summary>
        public static bool FindVisual<T>(DependencyObject dependencyObject, ref T visual) where T : DependencyObject
        {
            // The starting object itself is never tested. Each child is tested before its subtree
            // is searched, so a match deep under the first child wins over a direct match in a
            // later child. On failure, visual is left as it was.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(dependencyObject, i);
                T match = child as T;
                if (match != null)
                {
                    visual = match;
                    return true;
                }

                if (FindVisual(child, ref visual))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 取得具備命名能力的物件的全名。
        /// </summary>
        /// <param name="namedObject">具備命名能力的物件。</param>
        /// <returns>具備命名能力的物件的全名。</returns>
        public static string GetFullName(this object namedObject)
        {
            // FrameworkElements and parent containers get the joined path from BuildFullName. A
            // sited component gets only its site name, and anything else gets an empty string.
            FrameworkElement frameworkElement = namedObject as FrameworkElement;
            if (frameworkElement != null)
            {
                return BuildFullName(namedObject);
            }

            IParentContainer parentContainer = namedObject as IParentContainer;
            if (parentContainer != null)
            {
                return BuildFullName(namedObject);
            }

            IComponent component = namedObject as IComponent;
            if (component?.Site == null)
            {
                return string.Empty;
            }

            return component.Site.Name;
        }

        /// <summary>
        /// 取得最後一個 object track 標記字串中最右邊的 object name。
        /// </summary>
        /// <param name="targetFullName">最後一個 object track 標記字串。</param>
        /// <returns>最後一個 object track 標記字串中最右邊的 object name。</returns>
        public static string GetElementName(string targetFullName)
        {
            // Returns the text after the last separator. A string with no separator is returned
            // whole, and a trailing separator yields an empty string.
            var lastDotIndex = targetFullName.LastIndexOf(StringConstants.ObjectNameSeparatorChar);
            if (lastDotIndex < 0)
            {
                return targetFullName;
            }

            return targetFullName.Substring(lastDotIndex + 1);
        }

        /// <summary>
        /// 取得設計時元素的根元素的名稱。
        /// </summary>
        /// <param name="element">取得根元素名稱的元素。</param>
        /// <returns>設計時元素的根元素的名稱。</returns>
        public static string GetScreenName(FrameworkElement element)
        {
            // Returns an empty string when the element offers no IDesignerHost; otherwise returns
            // the site name of the host's root component.
            var service = element.GetServiceSafe<IDesignerHost>();
            if (service == null)
            {
                return string.Empty;
            }

            return service.RootComponent.Site.Name;
        }

        /// <summary>
        /// 執行指定的遞迴式行為。
        /// </summary>
        /// <param name="dependencyObject">要執行的物件。</param>
        /// <param name="action">要執行的動作。</param>
        public static void PerformActionRecursively(DependencyObject dependencyObject, Action<DependencyObject> action)
        {
            // Pre-order over the visual tree: the action runs on the starting object itself first,
            // unlike FindVisual, and then on each child subtree in index order.
            action(dependencyObject);
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(dependencyObject); i++)
            {
                PerformActionRecursively(VisualTreeHelper.GetChild(dependencyObject, i), action);
            }
        }

        /// <summary>
        /// 取得傳入底層元素上的實作屬性變數名稱字典集合。
        /// </summary>
        /// <param name="dependencyObject">將要進行字典集合提取動作的底層元素。</param>
        /// <returns>傳入底層元素上的實作屬性變數名稱字典集合。</returns>
        public static IDictionary<string, string> GetExpressionNames(DependencyObject dependencyObject)
        {
            // Returns null for a null object, for a binder that is missing or not an
            // IPropertyBinderWpf, or when there are no bindings. Otherwise it returns a
            // dictionary, which can still be empty if no converter carries an expression name.
            if (dependencyObject == null)
            {
                return null;
            }

            IPropertyBinderWpf propertyBinder = propertyBinderFactory.Value.GetPropertyBinder(dependencyObject) as IPropertyBinderWpf;
            if (propertyBinder == null)
            {
                return null;
            }

            var dependencyPropertyList = propertyBinder.GetBindings(dependencyObject);
            if (dependencyPropertyList.Count == 0)
            {
                return null;
            }

            IDictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<DependencyPropertyDescriptor, BindingExpression> item in dependencyPropertyList)
            {
                // Only bindings whose converter implements IExpressionConverter and has a
                // non-empty ExpressionName are kept. Keys are the property descriptor names, and
                // Dictionary.Add throws if two bindings share one.
                IExpressionConverter expressionConverter = item.Value.ParentBinding.Converter as IExpressionConverter;
                if (expressionConverter != null && !string.IsNullOrEmpty(expressionConverter.ExpressionName))
                {
                    dictionary.Add(item.Key.Name, expressionConverter.ExpressionName);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// 取得傳入底層元素上的實作屬性變數名稱。
        /// </summary>
        /// <param name="dependencyObject">將要進行實作屬性變數名稱提取動作的底層元素。</param>
        /// <param name="propertyName">實作屬性的名稱。</param>
        /// <returns>傳入底層元素上的實作屬性變數名稱。</returns>
        public static string GetExpressionName(DependencyObject dependencyObject, string propertyName)
        {
            // Returns an empty string when there are no expression names at all. When names exist
            // but propertyName is not among them, TryGetValue leaves value at its default, so the
            // result is null.
            IDictionary<string, string> expressionNames = GetExpressionNames(dependencyObject);
            if (expressionNames == null || expressionNames.Count == 0)
            {
                return string.Empty;
            }

            expressionNames.TryGetValue(propertyName, out var value);
            return value;
        }

        /// <summary>
        /// 取得具備命名能力的物件的設計者名稱。
        /// </summary>
        /// <param name="namedObject">具備命名能力的物件。</param>
        /// <returns>具備命名能力的物件的設計者名稱。</returns>
        public static string GetDesignerName(this object namedObject)
        {
            // Delegates to the current ObjectNameImpl, so a strategy assigned by other code
            // changes every caller's result.
            return ObjectNameImpl.GetDesignerName(namedObject);
        }

        /// <summary>
        /// 取得具備命名能力的物件的變數名稱。
        /// </summary>
        /// <param name="namedObject">具備命名能力的物件。</param>
        /// <returns>具備命名能力的物件的變數名稱。</returns>
        public static string GetVariableName(this object namedObject)
        {
            return ObjectNameImpl.GetVariableName(namedObject);
        }

        /// <summary>
        /// 取得具備命名能力的物件的顯示名稱。
        /// </summary>
        /// <param name="namedObject">具備命名能力的物件。</param>
        /// <returns>具備命名能力的物件的顯示名稱。</returns>
        public static string GetDisplayName(this object namedObject)
        {
            // An IDisplayName wins here; any other object falls back to the variable-name
            // precedence of the current strategy.
            IDisplayName displayName = namedObject as IDisplayName;
            if (displayName != null)
            {
                return displayName.DisplayName;
            }

            return GetVariableName(namedObject);
        }

        /// <summary>
        /// Only an object that is itself an IServiceProvider and returns an IDesignerHost has a
        /// root name. A non-empty result ends the upward walk in GetNameParts.
        /// </summary>
        private static string GetRootComponentName(object c)
        {
            IServiceProvider serviceProvider = c as IServiceProvider;
            object sp = serviceProvider?.GetService(typeof(IDesignerHost));
            IDesignerHost designerHost = sp as IDesignerHost;
            if (designerHost == null)
            {
                return string.Empty;
            }

            return designerHost.RootComponent.Site.Name;
        }

        /// <summary>
        /// A non-null IParentContainer.Parent is preferred. An IParentContainer with no parent that
        /// is also a FrameworkElement falls back to its logical Parent. Anything else has no
        /// parent, and null input gives null.
        /// </summary>
        private static object GetParent(object c)
        {
            IParentContainer parentContainer = c as IParentContainer;
            if (parentContainer != null)
            {
                if (parentContainer.Parent != null)
                {
                    return parentContainer.Parent;
                }
            }

            FrameworkElement frameworkElement = c as FrameworkElement;
            if (frameworkElement == null)
            {
                return null;
            }

            return frameworkElement.Parent;
        }

        /// <summary>
        /// Walks upward and collects one name per level, innermost first. Example: if Button1 sits
        /// in Panel1, whose parent reports root name Screen1, the list becomes Button1, Panel1,
        /// Screen1 and is then reversed. A level that reports a root name contributes that name
        /// instead of its own and ends the walk.
        /// </summary>
        private static string[] GetNameParts(object c)
        {
            List<string> list = new List<string>();
            object current = c;
            while (current != null)
            {
                // This check comes before the root-name check, so a marked object never ends the
                // walk. It is named by its variable name, and its parent is skipped by jumping to
                // the grandparent, or to the parent when there is no grandparent.
                if (current.IsExcludingGroupsFromFullName())
                {
                    list.Add(GetVariableName(current));
                    object parent = GetParent(current);
                    object grandParent = GetParent(parent);
                    current = grandParent ?? parent;
                    continue;
                }

                string rootComponentName = GetRootComponentName(current);
                if (!string.IsNullOrEmpty(rootComponentName))
                {
                    list.Add(rootComponentName);
                    break;
                }

                list.Add(GetDisplayName(current));
                current = GetParent(current);
            }

            // Reversal puts the outermost name first, which GetRootName relies on.
            list.Reverse();
            return list.ToArray();
        }

        private static string BuildFullName(object c)
        {
            string[] nameParts = GetNameParts(c);
            // Example: the parts Screen1, Panel1, Button1 become Screen1, Panel1 and Button1 with
            // the separator char between each pair.
            return string.Join(StringConstants.ObjectNameSeparatorChar.ToString(), nameParts);
        }

        /// <summary>
        /// 判斷物件的型別是否標記為不將群組納入全名。
        /// </summary>
        /// <param name="c">要判斷的物件。</param>
        /// <returns>物件的型別是否標記為不將群組納入全名。</returns>
        private static bool IsExcludingGroupsFromFullName(this object c)
        {
            // The attribute is looked up on the runtime type with inherit set to false, so
            // subclasses of a marked type are not treated as marked.
            if (c == null)
            {
                return false;
            }

            return c.GetType().GetCustomAttributes(typeof(ElementHelperExcludeGroupsFromFullNameAttribute), inherit: false).Any();
        }

        /// <summary>
        /// The first transform of type T in a render transform: the transform itself, or the first
        /// one found in a transform group (searched in order, groups within groups included); null
        /// if there is none.
        /// </summary>
        public static T FindTransform<T>(Transform transform) where T : Transform
        {
            // The transform itself is tested before looking inside it, so asking for
            // TransformGroup returns the outer group. A null transform falls through both casts
            // and returns null.
            T match = transform as T;
            if (match != null)
            {
                return match;
            }

            TransformGroup transformGroup = transform as TransformGroup;
            if (transformGroup == null)
            {
                return null;
            }

            // Children are searched in order, each one fully (nested groups included) before the
            // next, so the first match in that order wins.
            foreach (Transform child in transformGroup.Children)
            {
                match = FindTransform<T>(child);
                if (match != null)
                {
                    return match;
                }
            }

            return null;
        }
    }
}
