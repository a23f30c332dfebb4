/*
 * Adapts an imported screen to the current terminal and gathers the tag names it refers to.
 * SetCorrectScreenSizeAndScaleObjects reads the source screen size from the matching view document
 * and compares it with the terminal size. It asks the user how to scale, then passes the scale
 * factors and an offset to the terminal target change service.
 * ImportDataBindingsInImportedScreenAndAddToProject walks the designer's elements and collects
 * prefixed data items from bindings, data connections, actions and alias values. It strips the
 * prefix and hands the deduplicated list to the base class for confirmation. Both paths work on
 * the screen designer given at construction.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Xml.Linq;
using Core.Api.Actions.Interfaces;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    public class ImportScreenHelper : ImportDesignerHelper
    {
        #region finals

        /// <summary>
        /// Taken from the designer's ScreenWindow; it may be null, in which case
        /// SetCorrectScreenSizeAndScaleObjects does nothing.
        /// </summary>
        private readonly IScreen targetScreen;
        private readonly IScreenRootDesigner screenRootDesigner;
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactory;
        /// <summary>
        /// Lazy, so the loader is created only when GetScreenSize first runs.
        /// </summary>
        private readonly Lazy<IXDocumentLoader> documentLoader;

        #endregion

        #region construction

        public ImportScreenHelper(IScreenRootDesigner screenRootDesigner, Lazy<IXDocumentLoader> documentLoader)
        {
            // Resolved lazily from the service container; the factory is first needed when
            // bindings are scanned.
            propertyBinderFactory = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();

            this.documentLoader = documentLoader;
            targetScreen = screenRootDesigner.ScreenWindow;
            this.screenRootDesigner = screenRootDesigner;
        }

        #endregion

        #region methods

        public void SetCorrectScreenSizeAndScaleObjects(string filePath)
        {
            if (targetScreen == null)
                return;

            // Yields a 0x0 size when the view document has no screen element with both dimensions,
            // which the check below treats as unknown.
            Size sourceScreenSize = GetScreenSize(filePath);

            // Terminal is null when no target service is registered, since the property returns
            // null in that case.
            System.Windows.Size targetScreenSize = Terminal.ScreenSize;
            int targetTerminalHeight = Convert.ToInt32(targetScreenSize.Height);
            int targetTerminalWidth = Convert.ToInt32(targetScreenSize.Width);

            // A pop-up screen keeps its own size and is only shrunk to fit the terminal, so it
            // never asks about scaling. This holds even when the source size is unknown.
            if (targetScreen.PopupScreen)
            {
                SetTargetScreenSizeIfNecessary(targetTerminalWidth, targetTerminalHeight);
            }

            // Without a screen element carrying both width and height there is no source size to scale from.
            if (sourceScreenSize.Width <= 0 || sourceScreenSize.Height <= 0)
                return;

            // The source size is known to be non-empty here, so these divisions stay finite.
            double widthScale = (double) targetTerminalWidth / sourceScreenSize.Width;
            // Example: source 800x600 and terminal 1024x600 give widthScale 1.28 and heightScale
            // 1.0.
            double heightScale = (double) targetTerminalHeight / sourceScreenSize.Height;

            // Stays (0,0) unless the user chooses to keep the aspect ratio, which centres the
            // screen along one axis.
            Point translation = new Point(0, 0);

            // For a pop-up transformToFloat stays false, which leads to the aspect-ratio query
            // below.
            bool transformToFloat = false;
            if (!targetScreen.PopupScreen)
            {
                // True when both scales are exactly 1, or when the user agrees to the
                // transformation; false when the user answers No.
                transformToFloat = CalculateSizeAndTransformationFormat(widthScale, heightScale);
            }

            if (!transformToFloat)
            {
                //diff sizes ask if aspect ratio should be conserved
                double sourceScreenAspectRatio = (double) sourceScreenSize.Width / sourceScreenSize.Height;
                double terminalAspectRatio = (double) targetTerminalWidth / targetTerminalHeight;
                // Rounding to four decimals keeps tiny floating-point differences from triggering
                // the query; the dialog is shown only when the ratios really differ.
                if (!Math.Round(sourceScreenAspectRatio, 4).Equals(Math.Round(terminalAspectRatio, 4)) &&
                    MessageBox.Show(TextsIde.LockAspectRatioOnTerminalChangeQuery, TextsIde.AspectRatioDiffersHeader,
                        PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Warning, PeldevioMessageBoxDefaultButton.Button2) ==
                    PeldevioDialogResult.Yes)
                {
                    // The smaller factor is applied to both axes so the whole screen fits, and the
                    // leftover space on the other axis is split evenly.
                    if (widthScale < heightScale)
                    {
                        translation.Y = (targetTerminalHeight - sourceScreenSize.Height * widthScale) * 0.5;
                        heightScale = widthScale;
                    }
                    else
                    {
                        // With 800x600 onto 1024x600: heightScale 1.0 is smaller, so X = (1024 -
                        // 800 * 1.0) * 0.5 = 112 and widthScale becomes 1.0.
                        translation.X = (targetTerminalWidth - sourceScreenSize.Width * heightScale) * 0.5;
                        widthScale = heightScale;
                    }
                }
            }

            // Called in every case that reaches here, including when both scales are 1 and no
            // dialog appeared.
            TransformTargetScreen(transformToFloat, widthScale, heightScale, translation);
        }

        public void ImportDataBindingsInImportedScreenAndAddToProject()
        {
            IList<string> binderTags = new List<string>();
            // Each top-level element is scanned for bindings first and then for actions, adding to
            // the same growing list.
            foreach (FrameworkElement element in screenRootDesigner.Elements)
            {
                binderTags = ScanAndAddBindingsInElement(element, binderTags);
                binderTags = ScanAndAddActionsInElement(element, binderTags);
            }

            // Replaces binderTags with the union of the scanned tags and the alias values; Union
            // also drops duplicates.
            AddImportedBindingTagsToProject(ref binderTags);

            // The confirmation dialog is skipped when the screen refers to no prefixed tags at
            // all.
            if (binderTags.Count == 0)
                return;

            AddNewTagNamesToProjectAfterConfirmation(binderTags, TextsIde.ImportScreenTagsVerification,
                TextsIde.ImportScreenTagsVerificationHeader);
        }

        public Size GetScreenSize(string filePath)
        {
            // The size is read from the view file beside the imported file, not from the file
            // itself.
            string viewPath = Path.ChangeExtension(filePath, OpcClient.FileExtensions.View);
            XDocument document = documentLoader.Value.Load(viewPath);

            // The search starts at the root's first child and moves through its siblings.
            return RetrieveTerminalSizeFromScreenElement(document.Root?.FirstNode);
        }

        private void AddImportedBindingTagsToProject(ref IList<string> binderTags)
        {
            // Alias values are filtered and stripped in the same way as binding data items, so
            // both lists hold names without the prefix.
            IEnumerable<string> binderAliasTagsBindingTags = RetrieveBinderAliasTagsFromScreenRootComponent()
                .Where(HasTagsPrefix).Select(RemoveTagsPrefixFromDataItem).ToList();
            binderTags = binderTags.Union(binderAliasTagsBindingTags).ToList();
        }

        private IEnumerable<string> RetrieveBinderAliasTagsFromScreenRootComponent()
        {
            var binderAliases = new List<string>();

            //check if screenRoot designer available
            if (!(screenRootDesigner.DesignerHost.RootComponent is IScreenRootComponent screenRoot))
                return binderAliases;

            IAliasConfiguration aliases = screenRoot.AliasConfiguration;
            // Gathers every non-empty value of every alias instance.
            if (aliases.HasInstances())
                binderAliases.AddRange(aliases.Instances
                    .SelectMany(i => i.Values, (i, v) => v.Value)
                    .Where(x => string.IsNullOrEmpty(x) == false));

            // Default values of alias definitions are added as well; Distinct removes values that
            // occur in both sets.
            if (aliases.HasAliases())
                binderAliases.AddRange(aliases.Definitions.Select(d => d.DefaultValue)
                    .Where(x => string.IsNullOrEmpty(x) == false));

            return binderAliases.Distinct();
        }

        private Size RetrieveTerminalSizeFromScreenElement(XNode node)
        {
            // A null node or a non-element node gives a 0x0 size here.
            Size size = RetrieveTerminalSizeFromDependencyObject(node as XElement);
            // Recursion stops at the first non-empty size, at a node that is not an element, such
            // as a comment, or at the last sibling. A screen element whose size parses to 0x0 does
            // not end the search.
            return size != Size.Empty || (!(node is XElement) || node.NextNode == null)
                ? size
                : RetrieveTerminalSizeFromScreenElement(node.NextNode);
        }

        private Size RetrieveTerminalSizeFromDependencyObject(XElement element)
        {
            var size = new Size();
            if (element == null)
                return size;

            XAttribute typeAttribute = element.Attribute(OpcClient.ParidNames.PeldevioElement);
            // Only an element whose type attribute equals the screen name is accepted.
            if (typeAttribute == null || typeAttribute.Value.Equals(OpcClient.ParidNames.Screen) == false)
                return size;

            XAttribute heightAttribute = element.Attribute(OpcClient.ParidNames.HeightAttribute);
            XAttribute widthAttribute = element.Attribute(OpcClient.ParidNames.WidthAttribute);

            // Both attributes are needed; with only one, the size stays 0x0.
            if (heightAttribute == null || widthAttribute == null)
                return size;

            // Values are parsed with the invariant culture and truncated toward zero, so "1023.9"
            // becomes 1023. Text that is not a number makes double.Parse throw.
            size.Width = (int) double.Parse(widthAttribute.Value, CultureInfo.InvariantCulture);
            size.Height = (int) double.Parse(heightAttribute.Value, CultureInfo.InvariantCulture);

            return size;
        }

        private void TransformTargetScreen(bool transformToFloat, double widthScale, double heightScale, Point translation)
        {
            ITerminalTargetChangeService terminalTargetChangeService =
                ServiceContainerCF.GetServiceSafe<ITerminalTargetChangeService>();
            // Without the service nothing is scaled or moved, and the caller is not told.
            if (terminalTargetChangeService == null)
                return;

            terminalTargetChangeService.TranslateScaleRotateAndRemoveObjectsInScreen(screenRootDesigner, widthScale,
                heightScale, transformToFloat, translation);
        }

        private bool CalculateSizeAndTransformationFormat(double widthScale, double heightScale)
        {
            bool convertToFloat = false;
            string changeBackgroundQuery = string.Empty;


            // Double.Epsilon is the smallest positive double, so these tests amount to an exact
            // comparison with 1.0.
            if (Math.Abs(heightScale - 1.0) > Double.Epsilon ||
                Math.Abs(widthScale - 1.0) > Double.Epsilon)
            {
                changeBackgroundQuery = TextsIde.ChangePanelTransformationVerification;
            }

            // When both axes differ, the extra size-difference text is put before the verification
            // text.
            if (Math.Abs(widthScale - 1.0) > Double.Epsilon && Math.Abs(heightScale - 1.0) > Double.Epsilon)
            {
                changeBackgroundQuery = TextsIde.ChangePanelNewSizeDiffer + Environment.NewLine +
                                        TextsIde.ChangePanelTransformationVerification;
            }

            // Equal sizes return true without a dialog; otherwise the user decides, and only Yes
            // gives true.
            if ((Math.Abs(widthScale - 1.0) <= Double.Epsilon && Math.Abs(heightScale - 1.0) <= Double.Epsilon) || MessageBox.Show(
                    changeBackgroundQuery,
                    TextsIde.ImportScreen,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Warning,
                    PeldevioMessageBoxDefaultButton.Button2,
                    PeldevioDialogResult.No) == PeldevioDialogResult.Yes)
            {
                convertToFloat = true;
            }

            return convertToFloat;
        }

        private void SetTargetScreenSizeIfNecessary(int targetTerminalWidth, int targetTerminalHeight)
        {
            Size oldScreenSize = targetScreen.ScreenSize;

            // A screen that already fits inside the terminal is left untouched.
            if (oldScreenSize.Height <= targetTerminalHeight && oldScreenSize.Width <= targetTerminalWidth)
                return;

            oldScreenSize = targetScreen.ScreenSize;
            // Each dimension ends up as the smaller of the screen size and the terminal size. A
            // 1200x400 screen on a 1024x768 terminal becomes 1024x400.
            if (oldScreenSize.Height < targetTerminalHeight)
            {
                oldScreenSize = targetScreen.ScreenSize;
                targetTerminalHeight = oldScreenSize.Height;
            }

            oldScreenSize = targetScreen.ScreenSize;
            if (oldScreenSize.Width < targetTerminalWidth)
            {
                oldScreenSize = targetScreen.ScreenSize;
                targetTerminalWidth = oldScreenSize.Width;
            }

            targetScreen.UpdateScreenSize(new Size(targetTerminalWidth, targetTerminalHeight));
        }

        private IList<string> ScanAndAddBindingsInElement(DependencyObject element, IList<string> tags)
        {
            // Elements without a WPF property binder are skipped completely, including their
            // sub-items.
            IPropertyBinderWpf elementPropertyBinder = this.propertyBinderFactory.Value.GetPropertyBinder(element) as IPropertyBinderWpf;
            if (elementPropertyBinder == null)
                return tags;

            var subItemElement = element as ISubItems;
            if (subItemElement != null)
            {
                // Sub-items are scanned recursively before the element itself, so their tags land
                // earlier in the list.
                foreach (DependencyObject subObject in subItemElement.Items.OfType<DependencyObject>())
                {
                    if (subObject != null)
                        tags = ScanAndAddBindingsInElement(subObject, tags);
                }
            }

            // An element with a prefixed DataItem has that item added inside CanAddClass, and its
            // property bindings are not scanned.
            if (CanAddClass(element, tags))
                return tags;

            Dictionary<System.ComponentModel.DependencyPropertyDescriptor, BindingExpression> bindings =
                elementPropertyBinder.GetBindings(element);

            if (bindings.Count == 0)
                return tags;

            foreach (System.Collections.Generic.KeyValuePair<System.ComponentModel.DependencyPropertyDescriptor, BindingExpression> bind in bindings)
            {
                Binding binding = bind.Value.ParentBinding;
                // Only data items with the tags prefix are kept; the prefix is stripped and each
                // name is added once.
                string binderDataItem = elementPropertyBinder.GetBoundDataItemName(binding);

                if (HasTagsPrefix(binderDataItem) == false)
                    continue;

                binderDataItem = RemoveTagsPrefixFromDataItem(binderDataItem);
                if (tags.Contains(binderDataItem) == false)
                    tags.Add(binderDataItem);
            }

            return tags;
        }

        private bool CanAddClass(DependencyObject element, IList<string> dataItemList)
        {
            var dataConnectionElement = element as IDataConnection;
            if (dataConnectionElement == null)
                return false;
            if (HasTagsPrefix(dataConnectionElement.DataItem) == false)
                return false;

            // This adds to the list passed in, so the caller's list changes even though the method
            // only returns a flag.
            string item = RemoveTagsPrefixFromDataItem(dataConnectionElement.DataItem);
            if (dataItemList.Contains(item) == false)
                dataItemList.Add(item);

            return true;
        }

        private IList<string> ScanAndAddActionsInElement(FrameworkElement element, IList<string> tags)
        {
            // Without an action service, actions add no tags.
            var actionService = ServiceContainerCF.GetService<IActionService>();
            if (actionService == null)
                return tags;

            foreach (IAction action in actionService.GetFullActionList(element))
            {
                IActionMethodInfo actionMethodInfo = action.ActionMethodInfo;
                if (actionMethodInfo == null)
                    continue;

                // The action's full name is treated like a binding data item: it must carry the
                // prefix and is stored stripped and only once.
                string dataItem = GetFullName(actionMethodInfo);
                if (string.IsNullOrEmpty(dataItem))
                    continue;

                if (HasTagsPrefix(dataItem) == false)
                    continue;

                dataItem = RemoveTagsPrefixFromDataItem(dataItem);
                if (tags.Contains(dataItem) == false)
                    tags.Add(dataItem);
            }

            return tags;
        }

        private ITerminal Terminal
        {
            // Null when no target service is available; otherwise the current target's terminal
            // description, cast to ITerminal.
            get { return targetInfo?.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>(); }
        }

        private ITargetService targetInfo
        {
            // Looked up again on every access instead of being cached.
            get { return ServiceContainerCF.GetServiceSafe<ITargetService>(); }
        }

        #endregion
    }
}
