/*
 * Shows a tree of script-bindable events for designer objects and lets the user wire, rewire or
 * remove script handlers for them. Each root node carries its owner object in Tag and each child
 * node carries an event name in Name. The ScriptEditor property must be set first: it resolves the
 * IScriptEditorService that every hookup call relies on, and it subscribes to the designer's
 * component-change notifications. Add fills the tree. Later handler changes, whether made here or
 * elsewhere in the designer, come back through ComponentChanged and recolor the matching nodes.
 * Clicks on a node also push its owner into the global selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Media;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Tools.ScreenObjectDecorator;
using Peldevio.ApplicationFramework.Tools.Event;
using Peldevio.ApplicationFramework.Tools.PropertySheet;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using Core.Api.Service;

using SD = System.Drawing;
using Peldevio.ApplicationFramework.Resources.Texts;
namespace Peldevio.ApplicationFramework.Tools.Script.Editor
{
    public class EventTreeView : TreeView
    {
        /// <summary>
        /// Color.Empty makes a node fall back to the tree's own background, so assigning it clears
        /// a highlight rather than painting a color.
        /// </summary>
        static readonly SD.Color DefaultBackColor = SD.Color.Empty;

        /// <summary>
        /// Highlight for event nodes that have a handler, and for owner nodes that have at least
        /// one such event.
        /// </summary>
        static readonly SD.Color UsedBackColor = SD.Color.FromArgb(0x98, 0x37, 0xCE);

        IScriptEditor scriptEditor;

        IScriptEditorService scriptEditorService;

        public EventTreeView()
        {
            // Sorting keeps roots alphabetical, so SetDefaultSelectedNode's Nodes[0] is the first
            // owner by name.
            Sorted = true;
            NodeMouseDoubleClick += EventTreeView_NodeMouseDoubleClick;
            HideSelection = false;
            // The menu stays empty until Popup, which rebuilds its items for whichever node is
            // selected at that moment.
            ContextMenu = new System.Windows.Forms.ContextMenu();
            ContextMenu.Popup += ContextMenu_Popup;
            NodeMouseClick += EventTreeView_NodeMouseClick;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (ContextMenu != null)
                {
                    // The context menu is created by this control, so it is released here along
                    // with it.
                    ContextMenu.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // Items are rebuilt on every popup, so the menu always matches the current node and
            // the current hookup state.
            ContextMenu.MenuItems.Clear();
            if (SelectedNode == null)
            {
                return;
            }
            // A root (owner) node offers only the bulk action; the per-event actions below need a
            // parent's Tag as the owner.
            if (SelectedNode.Parent == null)
            {
                ContextMenu.MenuItems.Add(TextsIde.EventTreeView_HookupAllExistingEventHandlerForAllTags, OnHookupAllEventHandlerForAllTags);
                return;
            }
            var eventName = SelectedNode.Name;
            var owner = SelectedNode.Parent.Tag;
            var eventDescriptor = scriptEditorService.ScriptEventService.GetEventDescriptor(owner, eventName);

            var renameMethodItem = ContextMenu.MenuItems.Add(TextsIde.EventTreeView_RenameEventHandler, OnRenameMethodName);
            renameMethodItem.Shortcut = Shortcut.CtrlF2;
            // Renaming needs an existing handler name to replace, so the item is greyed out while
            // the event is unhooked.
            renameMethodItem.Enabled = scriptEditorService.ScriptEventService.IsEventHookedUp(owner, eventDescriptor);

            // This item has no Tag, which OnHookupNewEventHandler reads as "let the service pick
            // the handler name".
            ContextMenu.MenuItems.Add(TextsIde.EventTreeView_HookupNewEventHandler, OnHookupNewEventHandler);
            var menuItem = ContextMenu.MenuItems.Add(TextsIde.EventTreeView_HookupExistingEventHandler);
            {
                menuItem.MenuItems.Add(TextsIde.EventTreeView_HookupAllExistingEventHandler, OnHookupAllEventHandler);
                menuItem.MenuItems.Add(new MenuItem("-"));
                var currentEventHandlerName = scriptEditorService.ScriptEventService.GetEventHandlerName(owner, eventDescriptor);
                var compatibleMethods = scriptEditorService.GetCompatibleMethods(eventDescriptor);
                foreach (string entry in compatibleMethods)
                {
                    // Existing-method items reuse OnHookupNewEventHandler; their Tag holds the
                    // method name to bind.
                    var item = menuItem.MenuItems.Add(entry, OnHookupNewEventHandler);
                    item.Tag = entry;
                    if (entry == currentEventHandlerName)
                    {
                        item.Checked = true;
                    }
                }
                // With no compatible methods the submenu would list only the "all" entry and the
                // separator, so the whole submenu is disabled.
                menuItem.Enabled = compatibleMethods.Count > 0;
            }

            ContextMenu.MenuItems.Add(TextsIde.EventTreeView_UnhookEventHandler, OnUnhookEventHandler);
        }
        private void OnRenameMethodName(object sender, EventArgs e)
        {
            var nameService = ServiceContainerCF.GetServiceSafe<INameService>();
            if (nameService == null)
            {
                return;
            }
            // Root nodes have no event to rename.
            if (SelectedNode.Parent == null)
            {
                return;
            }
            var eventName = SelectedNode.Name;
            var owner = SelectedNode.Parent.Tag;
            var componentEventNameToken = this.scriptEditorService.ScriptEventService.GetEventHandlerName(owner, eventName);
            if (string.IsNullOrEmpty(componentEventNameToken))
            {
                return;
            }
            // An empty result, such as a cancelled dialog, leaves both the script and the binding
            // untouched.
            var newComponentEventNameToken = nameService.ShowRenameDialog(componentEventNameToken);
            if (string.IsNullOrEmpty(newComponentEventNameToken))
            {
                return;
            }
            // The word boundaries restrict the match to whole identifiers; e.g. with old name
            // "Button1_Click", "Button1_Click(" is replaced but "Button1_ClickCount" is not.
            var oldEventHandler = new Regex(string.Format(@"\b{0}\b", componentEventNameToken));

            // Every whole-word occurrence in the script text is rewritten before the event is
            // rebound to the new name.
            scriptEditor.ScriptText = oldEventHandler.Replace(scriptEditor.ScriptText, newComponentEventNameToken);
            scriptEditorService.ScriptEventService.HookupEvent(owner, eventName, newComponentEventNameToken);
        }
        private void OnHookupAllEventHandlerForAllTags(object sender, EventArgs e)
        {
            // Owner nodes with no Tag are skipped because they have no object to look events up
            // on.
            foreach (TreeNode node in this.Nodes)
            {
                if (node.Tag == null)
                {
                    continue;
                }
                OnHookupAllEventHandler(node);
            }
        }
        private void OnHookupAllEventHandler(object sender, EventArgs e)
        {
            var tempNode = this.SelectedNode;
            if (tempNode != null && tempNode.Parent != null)
            {
                // The handler works from the parent of the selected event node, so it covers every
                // event of that owner.
                OnHookupAllEventHandler(SelectedNode.Parent);
            }
        }
        /// <summary>
        /// For each event of the owner that has no handler yet, binds a method only if the script
        /// already contains a compatible method with the name the service would generate. No new
        /// methods are created, and events that are already hooked up are left alone.
        /// </summary>
        private void OnHookupAllEventHandler(TreeNode node)
        {
            var owner = node.Tag;
            foreach (TreeNode eventNode in node.Nodes)
            {
                EventDescriptor eventDescriptor = scriptEditorService.ScriptEventService.GetEventDescriptor(owner, eventNode.Name);
                if (!string.IsNullOrEmpty(
                    scriptEditorService.ScriptEventService.GetEventHandlerName(owner, eventDescriptor)))
                {
                    continue;
                }
                // The generated name serves purely as a lookup key against the existing compatible
                // methods.
                var eventHandlerName = scriptEditorService.ScriptEventService.CreateUniqueMethodName(owner, eventDescriptor);
                var compatibleMethods = scriptEditorService.GetCompatibleMethods(eventDescriptor);
                foreach (string method in compatibleMethods)
                {
                    if (method == eventHandlerName)
                    {
                        scriptEditorService.ScriptEventService.HookupEvent(owner, eventNode.Name, eventHandlerName);
                        break;
                    }
                }
            }
        }
        private void OnHookupNewEventHandler(object sender, EventArgs e)
        {
            var menuItem = ((MenuItem)sender);
            // The clicked item is checked at once; the tree highlight follows later through
            // ComponentChanged.
            menuItem.Checked = true;
            var tag = menuItem.Tag as string;
            var owner = SelectedNode.Parent.Tag;
            var componentEventName = SelectedNode.Name;
            // A missing Tag means the "new handler" item, so the service chooses the name;
            // otherwise the tagged existing method is bound.
            if (string.IsNullOrEmpty(tag))
            {
                scriptEditorService.ScriptEventService.HookupEvent(owner, componentEventName);
                return;
            }
            scriptEditorService.ScriptEventService.HookupEvent(owner, componentEventName, tag);
        }
        private void OnUnhookEventHandler(object sender, EventArgs e)
        {
            var eventName = this.SelectedNode.Name;
            var owner = this.SelectedNode.Parent.Tag;
            scriptEditorService.ScriptEventService.UnhookEvent(owner, eventName);
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IScriptEditor ScriptEditor
        {
            get { return scriptEditor; }
            // Detaches from the old designer host before switching, so change notifications from a
            // previous document cannot recolor this tree.
            set
            {
                IDesignerProjectItem projectItem = null;
                if (scriptEditor != null)
                {
                    projectItem = scriptEditor.ScriptOwner as IDesignerProjectItem;
                    if (projectItem != null)
                    {
                        RemoveDesignerHostEventHandlers(projectItem.DesignerHost);
                    }
                }
                scriptEditor = value;
                // When the new editor is null, or its owner is not a designer project item, no new
                // handlers are added and scriptEditorService keeps its previous value.
                if (scriptEditor == null)
                {
                    return;
                }
                projectItem = scriptEditor.ScriptOwner as IDesignerProjectItem;
                if (projectItem == null)
                {
                    return;
                }
                // The service is taken from the designer host of the edited item; Add and every
                // hookup action depend on it.
                scriptEditorService = (IScriptEditorService)projectItem.DesignerHost.GetService(typeof(IScriptEditorService));
                AddDesignerHostEventHandlers(projectItem.DesignerHost);
            }
        }
        private void AddDesignerHostEventHandlers(IDesignerHost host)
        {
            // Without a change service the tree still fills, but highlights are no longer
            // refreshed after later hookups.
            IComponentChangeService changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
            {
                changeService.ComponentChanged += changeService_ComponentChanged;
            }
        }
        private void RemoveDesignerHostEventHandlers(IDesignerHost host)
        {
            IComponentChangeService changeService = host.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            if (changeService != null)
            {
                changeService.ComponentChanged -= changeService_ComponentChanged;
            }
        }
        private IGlobalSelectionService GlobalSelectionService
        {
            get { return ServiceContainerCF.GetServiceSafe<IGlobalSelectionService>(); }
        }
        /// <summary>
        /// After adding the components, selects the node that matches the current global selection.
        /// </summary>
        public void Add(ComponentCollection components)
        {
            foreach (IComponent item in components)
            {
                Add(item);
            }
            HookupGlobalSelectionEventHandlers();
        }
        public void Add(IList<FrameworkElement> elements)
        {
            foreach (FrameworkElement item in elements)
            {
                Add(item);
            }
            HookupGlobalSelectionEventHandlers();
        }
        /// <summary>
        /// Adds one root node per object, with a child node for each event the service reports.
        /// Nothing is added when the service is missing or the object has no events. The root's
        /// Name is the key that Nodes.Find uses when matching selections and change notifications
        /// back to nodes.
        /// </summary>
        public void Add(object objectToAdd)
        {
            if (scriptEditorService == null)
            {
                return;
            }
            EventDescriptorCollection events = scriptEditorService.ScriptEventService.GetEvents(objectToAdd);
            if (events.Count == 0)
            {
                return;
            }
            string nodeName = GetName(objectToAdd);
            var node = Nodes.Add(nodeName);
            node.Tag = objectToAdd;
            node.Name = nodeName;
            foreach (EventDescriptor e in events)
            {
                var name = e.DisplayName;
                var childNode = node.Nodes.Add(name);
                // Text shows the display name, while Name keeps the event name that the hookup
                // calls pass to the service.
                childNode.Name = e.Name;
                if (scriptEditorService.ScriptEventService.IsEventHookedUp(objectToAdd, e))
                {
                    SetNodeBackColor(childNode, UsedBackColor);
                }
            }
        }

        /// <summary>
        /// Selects the root node whose name matches the global primary selection. If there is no
        /// selection service, no selection, or not exactly one match, it falls back to the first
        /// root node.
        /// </summary>
        private void HookupGlobalSelectionEventHandlers()
        {
            var globalSelectionService = GlobalSelectionService;
            if (globalSelectionService == null || globalSelectionService.PrimarySelection == null)
            {
                this.SetDefaultSelectedNode();
                return;
            }
            string name = GetName(globalSelectionService.PrimarySelection);
            var nodes = Nodes.Find(name, false);
            // Duplicate or empty names can give zero or several matches; both cases fall through
            // to the default.
            if (nodes != null && nodes.Length == 1)
            {
                SelectedNode = nodes[0];
                return;
            }
            this.SetDefaultSelectedNode();
        }
        private void SetDefaultSelectedNode()
        {
            if (Nodes.Count > 0)
            {
                SelectedNode = Nodes[0];
            }
        }

       /// <summary>
       /// Gives the key used for root nodes. An IScreen name is preferred over the FrameworkElement
       /// name, and a sited IComponent uses its site name. Anything else, including an unsited
       /// component, gets an empty string.
       /// </summary>
       private string GetName(object component)
        {
            if (component is FrameworkElement)
            {
                var element = (FrameworkElement)component;
                if (element is IScreen)
                {
                    return ((IScreen)element).Name;
                }
                else
                {
                    return element.Name;
                }
      
            }
            else
            {
                if (component is IComponent)
                {
                    var element = (IComponent)component;
                    if (element.Site != null)
                    {
                        return element.Site.Name;
                    }
                }

            }
            return String.Empty;
        }

        private void changeService_ComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Changes whose new value is a Delegate are ignored; only other value changes affect
            // highlighting.
            if (IsLocalHandler(e.NewValue))
            {
                return;
            }
            object component = e.Component;
            if (component == null)
            {
                return;
            }
            // Adapter-wrapped components are unwrapped so GetName produces the same key the node
            // was added under.
            var adapter = component as ObjectCFAdapter;
            if (adapter != null)
            {
                component = adapter.AdaptedObject;
            }
            // BeginUpdate/EndUpdate suppress repainting while colors change.
            BeginUpdate();
            var objectName = GetName(component);
            // Old value present and new value null means an unhook, so the highlight is cleared.
            // The reverse means a new hookup. Changes where both values are set, such as a rebind,
            // leave the color unchanged.
            if (e.OldValue != null && e.NewValue == null)
            {
                ChangeNodeBackColor(objectName, e.Member.DisplayName, DefaultBackColor);
            }
            else if (e.OldValue == null && e.NewValue != null && e.Member != null)
            {
                ChangeNodeBackColor(objectName, e.Member.DisplayName , UsedBackColor);
            }
            EndUpdate();
        }
        private bool IsLocalHandler(object val)
        {
            return val is Delegate;
        }

        public void Clear()
        {
            Nodes.Clear();
        }
        private void EventTreeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // The clicked node is selected explicitly, so a right-click opens the context menu for
            // that node rather than the previous selection.
            SelectedNode = e.Node;
            var node = e.Node;
            if (node.Parent != null)
            {
                // Clicking an event node selects its owner object, so the global selection always
                // holds the object and never the event.
                node = node.Parent;
            }
            var service = GlobalSelectionService;
            if (service == null)
            {
                return;
            }
            Object[] selectedComponents = new Object[] { node.Tag };
            service.SetSelectedComponents(selectedComponents);
        }
        private void EventTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (scriptEditorService == null)
            {
                return;
            }
            var node = e.Node;
            if (node.Parent == null)
            {
                return;
            }
            var parentNode = node.Parent;
            // A double-click binds the event with a service-chosen handler name and moves the
            // editor to the end of the file.
            scriptEditorService.ScriptEventService.HookupEvent(parentNode.Tag, node.Name);
            scriptEditorService.ScriptEditor.MoveFileEnd();
        }
        /// <summary>
        /// Returns a node only when both the owner name and the child key match exactly one node;
        /// otherwise it returns null.
        /// </summary>
        private TreeNode FindNode(string objectName, string memberDisplayName)
        {
            var nodeArray = Nodes.Find(objectName, false);
            if (nodeArray.Length != 1)
            {
                return null;
            }
            nodeArray = nodeArray[0].Nodes.Find(memberDisplayName, false);
            if (nodeArray.Length != 1)
            {
                return null;
            }
            return nodeArray[0];
        }
        private static void SetNodeBackColor(TreeNode node, SD.Color color)
        {
            node.BackColor = color;
            // The owner's highlight is recomputed after every change to one of its event nodes.
            ChangeEventNodeColor(node);
        }
        private void ChangeNodeBackColor(string objectName, string memberDisplayName, SD.Color color)
        {
            var node = FindNode(objectName, memberDisplayName);
            if (node != null)
            {
                SetNodeBackColor(node, color);
            }
        }
        private static void ChangeEventNodeColor(TreeNode node)
        {
            var parentNode = node.Parent;
            if (parentNode == null)
            {
                return;
            }
            // The owner stays highlighted while any of its events is still highlighted, and
            // returns to default only when none are.
            if (parentNode.Nodes.OfType<TreeNode>().Any(_node => _node.BackColor == UsedBackColor))
            {
                parentNode.BackColor = UsedBackColor;
                return;
            }
            parentNode.BackColor = DefaultBackColor;
        }
    }
}
