/*
 * Keeps a graph of project screens and the screens they navigate to, and draws that graph as
 * screen symbols and links on a Syncfusion diagram model. UpdateModel rebuilds the graph from the
 * ShowScreenAction cross references of every screen designer item, then walks it depth first so
 * that each node gets one symbol. AddLink, RemoveLink, MoveTargetLink and MoveSourceLink change
 * the source screen as well as the in-memory graph or the diagram. On a screen, a link is an
 * element carrying a ShowScreenAction whose object name is the target screen's name. Diagram
 * symbols are matched to project items by name through the IProjectItemFinder service, and the
 * bool-returning public methods give false when a service or item cannot be resolved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Interfaces;
using Syncfusion.Windows.Forms.Diagram;
using Core.Api.CrossReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Resources.Texts;
using Core.Api.Actions.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{

    /// <summary>
    /// Represents a model in the navigation manager
    /// </summary>
    public class NavigationModel
    {
        #region Fields

        /// <summary>
        /// Flat list of screen nodes; each node's Nodes list holds the screens it navigates to.
        /// ClearGraph puts every target into this list too, so those child entries are the same
        /// node instances as the top-level ones.
        /// </summary>
        private readonly List<NavigationNode<IDesignerProjectItem>> graph;
        /// <summary>
        /// Diagram that receives every screen and link symbol; symbols are only ever appended to it
        /// here.
        /// </summary>
        private readonly Model model;
        /// <summary>
        /// Shape given to each link when AddLinkSymbol creates it, so it must be set before
        /// UpdateModel or AddLink for those links to use it.
        /// </summary>
        private Syncfusion.Windows.Forms.Diagram.Link.Shapes linkShape;

        /// <summary>
        /// Cache for the ProjectManager property; AddLink resolves its own project manager instead.
        /// </summary>
        private IProjectManager projectManager;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Gets or sets the shape of the link between model items
        /// </summary>
        public Syncfusion.Windows.Forms.Diagram.Link.Shapes LinkShape
        {
            // Changing this does not reshape links already added to the model.
            get { return linkShape; }
            set { this.linkShape = value; }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes the navigation model class with the given syncfusion model
        /// </summary>
        /// <param name="model">The syncfusion model</param>
        public NavigationModel(Model model)
        {
            // The graph starts empty and is only filled by UpdateModel, AddLink and
            // MoveTargetLink.
            this.model = model;
            graph = new List<NavigationNode<IDesignerProjectItem>>();
        }

        #endregion Constructors

        #region Overrides

        private IProjectManager ProjectManager
        {
            get
            {
                // Looks the service up once and caches it; if the lookup gives null, nothing is
                // cached and the next access tries again.
                return this.projectManager ?? (this.projectManager = this.projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>());
            }
        }

        /// <summary>
        /// Updates the navigation manager model
        /// </summary>
        public void UpdateModel()
        {
            // Rebuilds the graph from the project, which may first prompt the user to save dirty
            // screens, before any symbols are drawn.
            this.ClearGraph();

            // Maps each graph node to its single symbol, so a screen reached from several places
            // is drawn once and shared by all its links.
            var symbols = new Dictionary<NavigationNode<IDesignerProjectItem>, ScreenSymbol>();
            foreach (NavigationNode<IDesignerProjectItem> node in this.graph)
            {
                // A node already in the map was drawn while recursing from an earlier root,
                // together with its outgoing links.
                if (symbols.ContainsKey(node))
                {
                    continue;
                }

                // The node is registered before recursing because the recursive overload reads the
                // source symbol from the map.
                ScreenSymbol screenSymbol = this.CreateScreenSymbol(node);
                symbols.Add(node, screenSymbol);
                this.CreateNavigationNode(node, symbols);
            }
        }
        #endregion

        /// <summary>
        /// Adds a link between two diagram nodes
        /// </summary>
        /// <param name="sourceSymbol">The diagram node that the link should start from</param>
        /// <param name="targetSymbol">The diagram node that the link should end in</param>
        /// <returns>True if the nodes could be added, false otherwise</returns>
        public bool AddLink(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol)
        {
            // Both services are needed, since creating a new target screen goes through the
            // project manager.
            IProjectManager projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager is null)
            {
                return false;
            }

            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (refFinder is null)
            {
                return false;
            }

            // Diagram symbols carry the project item's name, which is how each symbol is resolved
            // back to its screen.
            IDesignerProjectItem source = refFinder.GetProjectItem(sourceSymbol.Name) as IDesignerProjectItem;
            if (source is null)
            {
                return false;
            }

            IDesignerProjectItem target = null;
            // A null target means the user dropped a link on empty space, so a new screen designer
            // item is created and becomes the target.
            if (targetSymbol is null)
            {
                NavigationManagerTool.LoggerDef.LogOperationStarted();

                // Type.GetType with a name that has no assembly part only searches the calling
                // assembly and mscorlib.
                Type type = Type.GetType("Peldevio.ApplicationFramework.Tools.ScreenDesigner.ViewModels.ScreenDesignerViewModel");
                target = projectManager.AddNewDesigner(type, false, false);
                if (target is null)
                {
                    return false;
                }
                target.Init();
                // Only this branch adds the edge to the graph; for an existing target the graph is
                // left as it is.
                NavigationNode<IDesignerProjectItem> sourceNode = GraphContains(source, this.graph);

                // The new screen gets a new top-level node and is also added as a child of the
                // source node.
                NavigationNode<IDesignerProjectItem> targetNode = CreateNavigationNode(target, this.graph);
                sourceNode.AddNavigationNode(targetNode);

                targetSymbol = this.CreateScreenSymbol(targetNode);
                NavigationManagerTool.LoggerDef.LogOperationCompleted();
            }
            else
            {
                target = refFinder.GetProjectItem(targetSymbol.Name) as IDesignerProjectItem;
            }

            if (target is null)
            {
                return false;
            }

            // Despite its name, CanAddTarget places the navigation button on the source screen, so
            // from here on the source screen has been changed.
            if (!this.CanAddTarget(source, target))
            {
                return false;
            }

            this.AddLinkSymbol(sourceSymbol, targetSymbol);

            // Redraws the source symbol, whose image shows the screen that just got a new button.
            sourceSymbol.InvalidateImage();
            return true;
        }

        /// <summary>
        /// Adds a button captioned with the target's name to the source screen and attaches a
        /// ShowScreenAction for the target to it. The result is false, with the screen unchanged,
        /// when the source has no screen view or no action could be created.
        /// </summary>
        private bool CanAddTarget(IDesignerProjectItem sourceScreen, IDesignerProjectItem targetItem)
        {
            var sourceScreenView = sourceScreen.DesignerHost.GetService<IScreenDesignerView>();
            if (sourceScreenView is null)
            {
                return false;
            }

            string screenDesignerName = targetItem.Name;
            Button button = new Button();
            button.Text = screenDesignerName;

            button.Width = 95;
            button.Height = 20;


            // The action is created before the button is added to the view, so a failure here
            // leaves the screen untouched.
            IAction navigateAction = this.CreateShowScreenAction(screenDesignerName);
            if (navigateAction is null)
            {
                return false;
            }

            button.Visibility = Visibility.Visible;
            sourceScreenView.AddElement(button);


            // The button gets a fresh action list of its own; the navigate action is added to it
            // only after the item is marked changed.
            ActionList actions = new ActionList();
            ActionProperties.SetActions(button, actions);

            sourceScreen.FireItemChanged();
            actions.Add(navigateAction);

            return true;
        }

        /// <summary>
        /// Create a ShowScreen action.
        /// </summary>
        public IAction CreateShowScreenAction(string targetName)
        {
            // Create a new action
            IAction action = ServiceContainerCF.GetService<IActionService>().CreateAction("Peldevio.ApplicationFramework.Interfaces.ShowScreenAction");
            if (action is null)
            {
                return null;
            }

            // The action fires on the element's Click event; ObjectName holds the target screen
            // name, which RemoveLink and MoveTargetLink match against.
            action.ActionMethodInfo.EventName = "Click";
            action.ActionMethodInfo.ObjectPath = "Tools/GlobalScreenView";
            action.ActionMethodInfo.ObjectName = targetName;

            return action;
        }

        #region Utilities

        /// <summary>
        /// Removes the link between two diagram nodes
        /// </summary>
        /// <param name="sourceSymbol">The diagram node that the link starts from</param>
        /// <param name="targetSymbol">The diagram node that the link ends in</param>
        /// <returns>True if removal succeded, false otherwise</returns>
        public bool RemoveLink(IScreenSymbol sourceSymbol, IScreenSymbol targetSymbol)
        {
            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (refFinder is null)
            {
                return false;
            }

            IDesignerProjectItem sourceItem = refFinder.GetProjectItem(sourceSymbol.Name) as IDesignerProjectItem;
            if (sourceItem is null)
            {
                return false;
            }

            IDesignerProjectItem targetItem = refFinder.GetProjectItem(targetSymbol.Name) as IDesignerProjectItem;
            if (targetItem is null)
            {
                return false;
            }

            // Removes the first node for the target from the child list of every top-level node,
            // not only from the source's list. RemoveNode finds nothing and returns false where a
            // node has no such child.
            foreach (NavigationNode<IDesignerProjectItem> node in this.graph)
            {
                RemoveNode(targetItem, node.Nodes);
            }
            var sourceScreenView = sourceItem.DesignerHost.GetService<IScreenDesignerView>();
            if (sourceScreenView is null)
            {
                return false;
            }
            //Remove all needed target buttons.
            List<FrameworkElement> removedTargetElement = new List<FrameworkElement>();
            // Matching elements are collected first, so that the view's element list is not
            // changed while it is being enumerated.
            foreach (var target in sourceScreenView.Elements)
            {
                ActionList actions = ActionProperties.GetActions(target);
                if (!(actions is null))
                {
                    foreach (IAction action in actions)
                    {
                        if (action.Name != "ShowScreenAction")
                        {
                            continue;
                        }

                        // An element with several matching actions is added to the list more than
                        // once.
                        if (action.ActionMethodInfo.ObjectName == targetSymbol.Name)
                        {
                            removedTargetElement.Add(target);
                        }
                    }
                }

            }

            foreach(var target in removedTargetElement)
            {
                // Remove actions
                target.ClearValue(ActionProperties.ActionsProperty);

                // ClearValue has dropped the element's whole action list, not only the ShowScreen
                // action. Elements that still have hooked script events are kept, and the rest are
                // taken off the screen.
                if (!HasScriptEvents(target, sourceItem.DesignerHost))
                {
                    sourceScreenView.RemoveElement(target);
                }
            }

            // The graph and the screen are updated here, but the link symbol itself is not removed
            // from the model.
            sourceSymbol.InvalidateImage();

            return true;
        }

        /// <summary>
        /// Called when a target link is moved from one symbol to another
        /// </summary>
        /// <param name="sourceSymbol">The source symbol</param>
        /// <param name="oldTargetSymbol">The previous target symbol</param>
        /// <param name="newTargetSymbol">The new target symbol</param>
        /// <returns>True if the move command was successful</returns>
        public bool MoveTargetLink(IScreenSymbol sourceSymbol, IScreenSymbol oldTargetSymbol, IScreenSymbol newTargetSymbol)
        {
            if (sourceSymbol is null || oldTargetSymbol is null || newTargetSymbol is null)
            {
                return false;
            }

            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (refFinder is null)
            {
                return false;
            }

            IDesignerProjectItem sourceScreen = refFinder.GetProjectItem(sourceSymbol.Name) as IDesignerProjectItem;
            if (sourceScreen is null)
            {
                return false;
            }

            IDesignerProjectItem oldTarget = refFinder.GetProjectItem(oldTargetSymbol.Name) as IDesignerProjectItem;
            if (oldTarget is null)
            {
                return false;
            }

            IDesignerProjectItem newTarget = refFinder.GetProjectItem(newTargetSymbol.Name) as IDesignerProjectItem;
            if (newTarget is null)
            {
                return false;
            }

            // Only the top-level list is searched, so the source must have a node there, as
            // UpdateModel gives every screen.
            NavigationNode<IDesignerProjectItem> sourceNode = GraphContains(sourceScreen, this.graph);

            // The new target is added to the source's children as a freshly created node, not as
            // the existing top-level node for that screen.
            RemoveNode(oldTarget, sourceNode.Nodes);
            CreateNavigationNode(newTarget, sourceNode.Nodes);

            var sourceScreenView = sourceScreen.DesignerHost.GetService<IScreenDesignerView>();
            if (sourceScreenView is null)
            {
                return false;
            }
            // Retargets each ShowScreenAction on the source screen in place by renaming its
            // ObjectName, so the elements that carry those actions stay on the screen.
            foreach (FrameworkElement elementOnScreen in sourceScreenView.Elements)
            {
                ActionList actions = ActionProperties.GetActions(elementOnScreen);
                if (!(actions is null))
                {
                    foreach (IAction action in actions)
                    {
                        // As in RemoveLink, the name is read from the action itself.
                        if (action.Name != "ShowScreenAction")
                            continue;
                        if (action.ActionMethodInfo.ObjectName == oldTargetSymbol.Name)
                        {
                            action.ActionMethodInfo.ObjectName = newTargetSymbol.Name;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Called when a source link is moved from one symbol to another
        /// </summary>
        /// <param name="oldSourceSymbol">The previous source symbol</param>
        /// <param name="newSourceSymbol">The new source symbol</param>
        /// <param name="targetSymbol">The target symbol</param>
        /// <returns>True if the move command was successful</returns>
        public bool MoveSourceLink(IScreenSymbol oldSourceSymbol, IScreenSymbol newSourceSymbol, IScreenSymbol targetSymbol)
        {
            if (oldSourceSymbol is null || newSourceSymbol is null || targetSymbol is null)
            {
                return false;
            }

            // Implemented as remove then add. If AddLink fails, the removal is not undone, and the
            // link and its button are gone from the old source.
            if (!this.RemoveLink(oldSourceSymbol, targetSymbol))
            {
                return false;
            }

            // The target symbol is not null here, so AddLink links to the existing target screen
            // instead of creating a new one.
            if (!this.AddLink(newSourceSymbol, targetSymbol))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true at the first event of the element that the designer host's script event
        /// service reports as hooked up.
        /// </summary>
        private static bool HasScriptEvents(FrameworkElement element, IDesignerHost host)
        {
            IScriptEventService eventService = GetScriptEventService(host);

            foreach (EventDescriptor eventDescriptor in TypeDescriptor.GetEvents(element))
            {
                if (eventService.IsEventHookedUp(element, eventDescriptor))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Does nothing when the finder service or the named item is missing.
        /// </summary>
        public void RemoveScreen(string name)
        {
            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (refFinder is null)
            {
                return;
            }

            // The node is removed only from the top-level list; child lists of other nodes that
            // point to the same screen are not touched.
            IDesignerProjectItem source = refFinder.GetProjectItem(name) as IDesignerProjectItem;
            if (source is null)
            {
                return;
            }

            // Remove the node from the graph.
            RemoveNode(source, this.graph);

            NavigationManagerTool.LoggerDef.LogOperationStarted();
            // The deletion is wrapped in logger start and complete calls, as AddLink does when it
            // creates a screen.
            this.ProjectManager.Project.DeleteChildItem(source);
            NavigationManagerTool.LoggerDef.LogOperationCompleted();
        }

        /// <summary>
        /// Returns an empty list when the finder is missing; otherwise every project item of the
        /// screen designer view-model type.
        /// </summary>
        private static IEnumerable<IDesignerProjectItem> ScreensToDisplay()
        {
            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            if (refFinder is null)
            {
                return new List<IDesignerProjectItem>();
            }
            Type type = Type.GetType("Peldevio.ApplicationFramework.Tools.ScreenDesigner.ViewModels.ScreenDesignerViewModel");
            return refFinder.GetProjectItems(type);
        }

        // helper methods
        private static NavigationNode<IDesignerProjectItem> GraphContains(IDesignerProjectItem item, List<NavigationNode<IDesignerProjectItem>> graph)
        {
            // Compares item references and searches only the given list, not the child lists;
            // returns null when no node holds the item.
            return graph.Find(node => node.Value == item);
        }

        private static bool RemoveNode(IDesignerProjectItem item, List<NavigationNode<IDesignerProjectItem>> graph)
        {
            NavigationNode<IDesignerProjectItem> nodeToRemove = GraphContains(item, graph);
            // A null from GraphContains makes List.Remove return false, so a missing item is
            // simply not removed.
            return graph.Remove(nodeToRemove);
        }

        /// <summary>
        /// Always appends a new node with no duplicate check; callers use GraphContains first when
        /// they need one node per screen.
        /// </summary>
        private static NavigationNode<IDesignerProjectItem> CreateNavigationNode(IDesignerProjectItem item, List<NavigationNode<IDesignerProjectItem>> graph)
        {
            NavigationNode<IDesignerProjectItem> newNode = new NavigationNode<IDesignerProjectItem>(item);
            graph.Add(newNode);

            return newNode;
        }

        /// <summary>
        /// Rebuilds the graph from scratch: one node per screen, and an edge for each
        /// ShowScreenAction reference the screen holds.
        /// </summary>
        private void ClearGraph()
        {
            this.graph.Clear();

            IEnumerable<IDesignerProjectItem> designerProjectItems = ScreensToDisplay();
            IProjectItemFinder refFinder = ServiceContainerCF.GetServiceSafe<IProjectItemFinder>();
            // Called before the finder check, so the save prompt can appear even when the graph
            // stays empty.
            CheckItemsDirtyState(designerProjectItems);
            if (refFinder is null)
            {
                return;
            }

            using (var enumerator = designerProjectItems.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    IDesignerProjectItem source = enumerator.Current;

                    var sourceNode = GraphContains(source, this.graph);
                    if (sourceNode is null)
                    {
                        sourceNode = CreateNavigationNode(source, this.graph);
                    }

                    // A screen without ShowScreenAction references yields null and stays a node
                    // with no children.
                    IEnumerable<IActionCrossReferenceItem> referenceItems = this.GetCrossReferenceItems(source);
                    if (referenceItems is null)
                    {
                        continue;
                    }
                    foreach (IActionCrossReferenceItem item in referenceItems)
                    {
                        // Each reference's SourceFullName is resolved to the target screen; names
                        // that don't resolve to a designer item are skipped.
                        IDesignerProjectItem target = refFinder.GetProjectItem(item.SourceFullName) as IDesignerProjectItem;
                        if (target is null)
                        {
                            continue;
                        }
                        var targetSymbol = GraphContains(target, this.graph);
                        if (targetSymbol is null)
                        {
                            // Targets met before their own turn in the loop get their top-level
                            // node here, so GraphContains finds it later.
                            targetSymbol = new NavigationNode<IDesignerProjectItem>(target);
                            this.graph.Add(targetSymbol);
                        }

                        // Two references from one screen to the same target add that child twice,
                        // which later draws two links.
                        sourceNode.AddNavigationNode(targetSymbol);
                    }
                }
            }
        }

        private static void CheckItemsDirtyState(IEnumerable<IDesignerProjectItem> items)
        {
            // When any screen is dirty, the user is asked to save. Cancel, which is also the
            // default button, keeps the unsaved state, and OK saves the whole project.
            if (!items.Any(item => item.IsDirty))
            {
                return;
            }
            string message = string.Format(TextsIde.NavigationManagerCrossReferenceOutOfSync, TextsIde.NavigationManager);

            if (ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(message,
                   TextsIde.SaveProject, PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Exclamation, PeldevioDialogResult.Cancel) == PeldevioDialogResult.Cancel)
            {
                return;
            }
            ServiceContainerCF.GetService<IProjectManager>().SaveProject(null);
        }

        private IEnumerable<IActionCrossReferenceItem> GetCrossReferenceItems(IDesignerProjectItem item)
        {
            // Items that cannot report cross references give null, as do items with no
            // ShowScreenAction references.
            var crossReferenceItemSource = item as ICrossReferenceItemSource;
            if (crossReferenceItemSource is null)
            {
                return null;
            }

            var actionItems = crossReferenceItemSource.GetReferences<ICrossReferenceItem>(CrossReferenceTypes.Action.ToString()).OfType<IActionCrossReferenceItem>();
            var result = actionItems.Where(actionItem => actionItem.ActionName == "ShowScreenAction").ToArray();
            // Gives null instead of an empty array, so callers only need a null check.
            return result.Any() ? result : null;
        }

        /// <summary>
        /// Depth-first drawing. The node must already have a symbol in the map. For each child it
        /// reuses or creates the child's symbol and draws a link to it, then recurses only into
        /// children that were new. In a cycle A to B to A, B is new and is recursed into, and its
        /// link back to A reuses A's symbol and stops there.
        /// </summary>
        private void CreateNavigationNode(NavigationNode<IDesignerProjectItem> node, Dictionary<NavigationNode<IDesignerProjectItem>, ScreenSymbol> symbols)
        {
            foreach (NavigationNode<IDesignerProjectItem> targetNode in node.Nodes)
            {
                var sourceNode = symbols[node];
                ScreenSymbol targetScreenSymbol;
                if (symbols.ContainsKey(targetNode))
                {
                    targetScreenSymbol = symbols[targetNode];
                }
                else
                {
                    targetScreenSymbol = this.CreateScreenSymbol(targetNode);
                }

                this.AddLinkSymbol(sourceNode, targetScreenSymbol);

                // Registering the child only after its link is drawn still comes before the
                // recursion, which is what stops cycles.
                if (!symbols.ContainsKey(targetNode))
                {
                    symbols.Add(targetNode, targetScreenSymbol);
                    this.CreateNavigationNode(targetNode, symbols);
                }
            }
        }

        private ScreenSymbol CreateScreenSymbol(NavigationNode<IDesignerProjectItem> node)
        {
            // Every symbol starts at the origin with the fixed screen size and is named after the
            // item, which is the name the link methods resolve.
            var screenSymbol = new ScreenSymbol(0, 0, ScreenSymbol.ScreenSymbolWidth, ScreenSymbol.ScreenSymbolHeight, node.Value.Name, node.Value);
            this.model.AppendChild(screenSymbol);
            return screenSymbol;
        }

        private void AddLinkSymbol(IScreenSymbol source, IScreenSymbol target)
        {
            // Links always run from the east side of the source symbol to the west side of the
            // target symbol.
            var linkSymbol = new LinkSymbol(source, target, CompassHeading.East, CompassHeading.West);
            ((ILinkSymbol)linkSymbol).ChangeLinkShape(this.LinkShape);
            model.AppendChild(linkSymbol);
        }

        /// <summary>
        /// Gets a script event service.
        /// </summary>
        /// <param name="host">The designer host.</param>
        private static IScriptEventService GetScriptEventService(IDesignerHost host)
        {
            // Gives null when the host offers no script event service.
            return host.GetService(typeof(IScriptEventService)) as IScriptEventService;
        }
        #endregion
    }
}
