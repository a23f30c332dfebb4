using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.NuGetPackages;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.Tools.Script.Editor.Parsing;
using QWhale.Syntax;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;

namespace Peldevio.ApplicationFramework.Tools.Script
{
    using log4net;

    using System.ComponentModel;

    /// <summary>
    /// This class is used by the rule editor (and possibly other tools) to determine which types and assemblies the
    /// associated script has access to and that it should verify.
    /// </summary>
    public class ScriptEditorParserService : IScriptEditorParserService
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(typeof(ScriptEditorParserService));
        private PeldevioScriptingCsParser scriptParser;

        private IProjectManager projectManager;

        private IProjectItemFinder projectItemFinder;
        private readonly ILazy<ITargetService> _targetService;
        private readonly ILazy<ISystemGenerationService> _systemGenerationService;
        private EventHandler resolvedPackagesChangedEventHandlers;
        private readonly ILazy<INuGetPackagesService> nuGetPackageService;
        private readonly ILazy<IMessageBoxServiceIde> _messageBoxService;
        #endregion Fields

        public ScriptEditorParserService()
            : this(
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(),
                ServiceContainerCF.GetServiceLazy<INuGetPackagesService>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>())
        {
        }

        private ScriptEditorParserService(
            ILazy<ITargetService> targetService,
            ILazy<ISystemGenerationService> systemGenerationService,
            ILazy<INuGetPackagesService> nuGetPackageService,
            ILazy<IMessageBoxServiceIde> messageBoxService)
        {
            // Each lazy wrapper must not be null. The services themselves are only resolved
            // through Value on first use.
            Assert.IsNotNull(targetService, _Package_.Resources.PleaseReport);
            _targetService = targetService;
            Assert.IsNotNull(systemGenerationService, _Package_.Resources.PleaseReport);
            _systemGenerationService = systemGenerationService;
            Assert.IsNotNull(nuGetPackageService, _Package_.Resources.PleaseReport);
            this.nuGetPackageService = nuGetPackageService;
            Assert.IsNotNull(messageBoxService, _Package_.Resources.PleaseReport);
            _messageBoxService = messageBoxService;
        }

        #region Events
        /// <summary>
        /// Subscribes for the events <see cref="IProjectManager.ProjectClosing"/>,
        /// <see cref="IProjectManager.ProjectLoaded"/> and the collection changed event from
        /// <see cref="INuGetPackagesService.ResolvedPackages"/>.
        /// </summary>
        internal void SubscribeForEvents()
        {
            // This should be called only once, since every call adds one more subscription and
            // each event would then be handled twice. Calling ProjectManager here also resolves
            // and caches the project manager service.
            var projManager = this.ProjectManager;
            projManager.ProjectClosing += this.ProjectManagerProjectClosing;
            projManager.ProjectLoaded += this.ProjectManagerProjectLoaded;
            ((INotifyCollectionChanged)this.nuGetPackageService.Value.ResolvedPackages).CollectionChanged +=
                this.ResolvedPackagesOnCollectionChanged;
        }

        /// <summary>
        /// The <see cref="IProjectManager.ProjectLoaded"/> callback method that is called when
        /// the project manager determines that the project has been loaded.
        /// </summary>
        private void ProjectManagerProjectLoaded(object sender, EventArgs e)
        {
            this.UpdateAllScriptEditorParsers();
        }

        /// <summary>
        /// The <see cref="IProjectManager.ProjectClosing"/> callback method that is called when
        /// the project manager determines that the project is closing.
        /// </summary>
        private void ProjectManagerProjectClosing(object sender, EventArgs e)
        {
            // The shared parser is disposed and dropped on closing, so the next use of Parser
            // builds a new one without the closed project's assemblies and code.
            this.ResetScriptParser();
            this.FindAndAddTypes();
        }

        private void UpdateAllScriptEditorParsers()
        {
            var project = this.ProjectManager.Project;
        }

        /// <summary>
        /// Event that is triggered when the <see cref="INuGetPackagesService.ResolvedPackages"/> has
        /// changed.
        /// </summary>
        public event EventHandler ResolvedPackagesChanged
        {
            add
            {
                EventHandler current;
                EventHandler original;
                do
                {
                    // This is a lock-free compare-and-swap loop. If another thread changed the
                    // field between the read and the exchange, the combine is retried with the
                    // newer value, so no subscription is lost.
                    original = this.resolvedPackagesChangedEventHandlers;
                    current = (EventHandler)Delegate.Combine(original, value);
                }
                while (Interlocked.CompareExchange(ref this.resolvedPackagesChangedEventHandlers, current, original) != original);
            }

            remove
            {
                EventHandler current;
                EventHandler original;
                do
                {
                    // Same retry loop as add. Removing a handler that was never added leaves the
                    // list unchanged.
                    original = this.resolvedPackagesChangedEventHandlers;
                    current = (EventHandler)Delegate.Remove(original, value);
                }
                while (Interlocked.CompareExchange(ref this.resolvedPackagesChangedEventHandlers, current, original) != original);
            }
        }

        /// <summary>
        /// Only Add and Remove give a list. Replace, Move and Reset give null, and the
        /// collection-changed handler then does nothing for them.
        /// </summary>
        private IReadOnlyList<string> GetCollectionFromNuGetEvents(NotifyCollectionChangedEventArgs args)
        {
            IList changedItems =
                args.Action == NotifyCollectionChangedAction.Add
                    ? args.NewItems
                    : args.Action == NotifyCollectionChangedAction.Remove ? args.OldItems : null;

            if (changedItems != null)
            {
                // Packages with no assembly paths are skipped. A package with several assemblies
                // adds one entry for each path.
                var changedPackages = changedItems.Cast<ResolvedPackage>().Where(x => x.AssemblyFilePaths != null)
                    .SelectMany(x => x.AssemblyFilePaths).ToList();
                return changedPackages;
            }
            return null;
        }

        /// <summary>
        /// In the Add branch a failure on one assembly stops the loop, so the later assemblies of
        /// the batch are not registered and subscribers are not notified; a single message is
        /// shown. The Remove branch has no catch, so its exceptions reach whoever raised the
        /// collection change.
        /// </summary>
        private void ResolvedPackagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            var changedItems = this.GetCollectionFromNuGetEvents(args);
            if (args.Action == NotifyCollectionChangedAction.Add)
            {
                try
                {
                    foreach (var assembly in changedItems)
                    {
                        this.Parser.RegisterAssembly(assembly);
                    }

                    // The delegate is read once into a local so a concurrent unsubscribe cannot
                    // make it null between the check and the call.
                    EventHandler handler = this.resolvedPackagesChangedEventHandlers;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                }
                catch (Exception ex)
                {
                    this._messageBoxService.Value.Show(
                        TextsIde.FailedToAdd3rdPartyNuGetAssembliesToScriptEditor);
                    Log.Error("ScriptEditor: Failed to add new assemblies from NuGet packages.", ex);
                }
            }
            else if (args.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var assembly in changedItems)
                {
                    this.Parser.UnregisterAssembly(assembly, true);
                }

                EventHandler handler = this.resolvedPackagesChangedEventHandlers;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void FindAndAddTypes()
        {
            var project = this.ProjectManager.Project;
        }

        #endregion // Events

        #region IScriptEditorParserService Members

        /// <summary>
        /// Refreshes the parser by adding all type definitions and references that the
        /// script owner contains.
        /// </summary>
        /// <param name="scriptOwner">The owner of the script that is being edited.</param>
        /// <param name="scriptParser">
        /// The <see cref="IComponent"/> instance that is the script parser that should be refreshed.
        /// </param>
        /// <inheritdoc cref="IScriptEditorParserService.RefreshScriptParser"/>
        protected virtual void RefreshScriptParser(IScriptOwner scriptOwner, IComponent scriptParser)
        {
            // Only designer project items get a refresh; any other script owner leaves the parser
            // as it is.
            if (!(scriptOwner is IDesignerProjectItem))
            {
                return;
            }

            var projItems = this.GetProjectItems();
            // A null list means no project is open, so nothing is registered.
            if (projItems == null)
            {
                return;
            }

            // The cast yields null when the component is not a PeldevioScriptingCsParser, and no
            // null check is made before it is used.
            this.UpdateAssemblyReferences(scriptParser as PeldevioScriptingCsParser, scriptOwner);
            // The project items are registered into the shared parser, not the one passed in; the
            // passed parser only gets them by the copy in RefreshTypeDefinitionsForProjectItem.
            this.RegisterProjectItems(projItems, this.Parser, false);
            this.RefreshTypeDefinitionsForProjectItem(scriptOwner, scriptParser);
        }

        void IScriptEditorParserService.RefreshScriptParser(IScriptOwner scriptOwner, IComponent scriptParser)
        {
            this.RefreshScriptParser(scriptOwner, scriptParser);
        }

        private void RefreshTypeDefinitionsForProjectItem(IScriptOwner scriptOwner, IComponent scriptParser)
        {
            var projectItem = scriptOwner as IProjectItem;

            var parser = scriptParser as PeldevioScriptingCsParser;
            // Both trees are cleared before anything is added, so every refresh starts empty and
            // no declaration from an earlier refresh or another script owner survives into this
            // one.
            parser.SyntaxTree.Clear();
            parser.CompletionRepository.SyntaxTrees.Clear();

            if (projectItem != null)
            {
                // Items that support unloading are left out here, matching the filter used for the
                // shared parser, so the editing parser only gets the item's own code when the
                // shared one would also hold it.
                if (!projectItem.SupportsUnloading)
                {
                    var list = new List<IProjectItem>();
                    list.Add(projectItem);
                    // forceRegister is true here and false for the shared parser, so the item's
                    // own code files are registered again into this parser.
                    this.RegisterProjectItems(list, parser, true);
                }
            }

            // copy the syntax trees of the shared parser into the script parser.
            using (var enumerator = this.Parser.CompletionRepository.SyntaxTrees.GetEnumerator())
            {
                // The shared parser's trees are copied after the item's own files are registered,
                // so the editing parser holds both the current item's code and every other project
                // item's code.
                while (enumerator.MoveNext())
                {
                    var tree = enumerator.Current;
                    parser.CompletionRepository.RegisterSyntaxTree(tree);
                }
            }
        }

        private List<IProjectItem> GetProjectItems()
        {
            var manager = this.ProjectManager;
            var project = manager?.Project;
            if (project == null)
            {
                return null;
            }

            var projectItemFinder = this.ProjectItemFinder;
            return projectItemFinder.GetProjectItems(projectItem => !(projectItem is GroupProjectItem)
                                                                    && projectItem.SupportsUnloading ==
                                                                    false).ToList();
        }

        private List<IScreenDesignerProjectItem> GetDesignerProjectItems()
        {
            var projectItemFinder = this.ProjectItemFinder;
            return
                projectItemFinder.GetProjectItems(projectItem => projectItem is IScreenDesignerProjectItem).Cast
                    <IScreenDesignerProjectItem>().ToList();
        }


        private void RegisterProjectItems(List<IProjectItem> projectItems, PeldevioScriptingCsParser peldevioScriptingCsParser,
            bool forceRegister)
        {
            List<string> codeFiles = this.GetCodeFiles(projectItems);
            peldevioScriptingCsParser.BeginUpdate();
            foreach (var filePath in codeFiles)
            {
                peldevioScriptingCsParser.RegisterCodeFile(filePath, forceRegister);
            }

            peldevioScriptingCsParser.EndUpdate();
        }

        private List<string> GetCodeFiles(List<IProjectItem> projectItems)
        {
            var codeFiles = new List<string>();
            var codeFileGenerator =
                new CodeFileGenerator(
                    this._targetService.Value.CurrentTargetInfo,
                    this._targetService.Value.CurrentTarget,
                    true,
                    true);

            // The screen designer object types are added before code generation, so the generated
            // code can refer to the designer types.
            this.AddObjectTypes(codeFileGenerator);
            // GetProjectItems is called again here and returns null when no project is open; only
            // RefreshScriptParser reaches this path, and it has already checked for a project.
            codeFileGenerator.GenerateCodeFiles(projectItems.ToArray(), this.GetProjectItems(), null);
            codeFiles.AddRange(codeFileGenerator.CodeFiles.Values);
            // Generated code files come first, then script files, so code generated for the
            // designers is registered before the scripts that may refer to it.
            codeFiles.AddRange(codeFileGenerator.GetScriptFiles(projectItems));
            return codeFiles;
        }

        private void AddObjectTypes(ICodeFileGenerator codeFileGenerator)
        {
            var screenDesignerProjectItems = this.GetDesignerProjectItems();
            foreach (var item in screenDesignerProjectItems)
            {
                codeFileGenerator.AddObjectType(item);
            }
        }

        #endregion // IScriptEditorParserService Members

        #region Properties

        private PeldevioScriptingCsParser Parser
        {
            get
            {
                if (this.scriptParser == null)
                {
                    // The parser is created on first use. A parser created while no project is
                    // open gets no assembly references, because UpdateAssemblyReferences returns
                    // early.
                    this.scriptParser = this.CreateParser();
                }

                return this.scriptParser;
            }
        }

        private void ResetScriptParser()
        {
            // Only the shared parser is disposed here; parsers handed out to callers are not
            // tracked by this class.
            var disposableScriptParser = this.scriptParser as IDisposable;
            disposableScriptParser?.Dispose();

            this.scriptParser = null;
        }

        /// <summary>
        /// Gets/Creates the script parser that is used.
        /// Override this method and create a custom script parser if the script editor needs other types.
        /// </summary>
        /// <returns>
        /// An <see cref="IComponent"/> instance containing the script parser that is used by (the language editor 
        /// in) the associated script editor.
        /// </returns>
        /// <inheritdoc cref="IScriptEditorParserService.GetScriptParser"/>
        protected virtual IComponent GetScriptParser(IScriptOwner scriptOwner)
        {
            return this.Parser;
        }

        /// <summary>
        /// Gets the project manager.
        /// </summary>
        /// <value>The project manager.</value>
        private IProjectManager ProjectManager
        {
            get
            {
                if (this.projectManager == null)
                {
                    this.projectManager = ((IProjectManager)ServiceContainerCF.GetService<IProjectManager>());
                }

                return this.projectManager;
            }
        }

        /// <summary>
        /// Gets the project item finder.
        /// </summary>
        /// <value>The project item finder.</value>
        private IProjectItemFinder ProjectItemFinder
        {
            get
            {
                if (this.projectItemFinder == null)
                {
                    this.projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
                }

                return this.projectItemFinder;
            }
        }
        #endregion // Properties

        #region Private

        private PeldevioScriptingCsParser CreateStandaloneParser()
        {
            var parser = new PeldevioScriptingCsParser { DefaultState = 0 };
            parser.Options = SyntaxOptions.CodeCompletion | SyntaxOptions.QuickInfoTips | SyntaxOptions.FormatCase;

            return parser;
        }

        private PeldevioScriptingCsParser CreateParser()
        {
            var parser = this.CreateStandaloneParser();

            this.UpdateAssemblyReferences(parser, null);
            return parser;
        }


        private bool IsMscorlibAssembly(string location)
        {
            return string.Compare(Path.GetFileName(location), "mscorlib.dll", true) == 0;
        }

        /// <summary>Gets a value indicating whether the current target only accepts compact framework assemblies.</summary>
        /// <returns>Returns <c>true</c> if the current target only accepts compact framework assemblies.</returns>
        private bool IsCompactFrameworkTarget => (int)this._targetService.Value.CurrentTarget.Id == 1;

        /// <summary>
        /// Registers all the assembly references defined for the supplied script owner.
        /// </summary>
        /// <param name="parser">The parser.</param>
        /// <param name="scriptOwner">The owner of the script that is being edited.</param>
        private void UpdatePredefinedTypeReferences(PeldevioScriptingCsParser parser, IScriptOwner scriptOwner)
        {
            var compileUnit = scriptOwner as ICompileUnit;
            if (compileUnit != null)
            {
                compileUnit.UpdateTypeReferences();
                // Distinct keeps an assembly referenced more than once from being registered more
                // than once in one pass.
                foreach (var assembly in compileUnit.ReferencedAssemblies.Distinct())
                {
                    try
                    {
                        // mscorlib is always skipped. On a compact framework target only
                        // assemblies marked as compact framework are registered; on any other
                        // target every assembly except mscorlib is registered.
                        if (!this.IsMscorlibAssembly(assembly.Location) && (assembly.TargetsCompactFramework || !this.IsCompactFrameworkTarget))
                        {
                            parser.RegisterAssembly(assembly.Location);
                        }
                    }
                    catch (Exception exception)
                    {
                        // Each failing assembly shows its own message box, so n bad references
                        // give n dialogs while the remaining ones are still registered.
                        var message =
                            ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                        message.Show(TextsIde.FailedToAddReferencedAssembliesToScriptEditor);
                        Log.Error("", exception);
                    }
                }
            }
        }

        /// <summary>
        /// Registers predefined referenced assemblies
        /// </summary>
        /// <param name="parser"></param>
        private void RegisterPredefinedAssemblies(PeldevioScriptingCsParser parser)
        {
            foreach (var i in this.ProjectManager.Project.ReferencedAssemblies)
            {
                try
                {
                    parser.RegisterAssembly(i.FilePath);
                }
                catch (Exception ex)
                {
                    var message =
                        ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();
                    message.Show(TextsIde.FailedToAddReferencedAssembliesToScriptEditor);
                    Log.Error("", ex);
                }
            }
        }

        /// <summary>
        /// Registers  NuGet assemblies
        /// </summary>
        /// <param name="parser"></param>
        private void RegisterNuGetAssemblies(PeldevioScriptingCsParser parser)
        {
            var resolveNuGets = this.nuGetPackageService.Value.ResolvedPackages;
            // A package with no assembly paths adds nothing. The sequence is evaluated lazily, so
            // it reads ResolvedPackages as it is when the loop runs.
            var assemblies = resolveNuGets.Where(p => p.AssemblyFilePaths != null).SelectMany(p => p.AssemblyFilePaths);

            foreach (var filePath in assemblies)
            {
                try
                {
                    parser.RegisterAssembly(filePath);
                }
                catch (Exception ex)
                {
                    this._messageBoxService.Value.Show(
                        TextsIde.FailedToAdd3rdPartyNuGetAssembliesToScriptEditor);
                    Log.Error("ScriptEditor: Failed to add 3rd party NuGet assemblies.", ex);
                }
            }
        }

        /// <summary>
        /// Update assemblies references for script parser
        /// This method updates the assembly references for the rule editor or script
        /// function editor.
        /// It makes sure that all types defined/referenced by the supplied 
        /// script owner are available in the script parser.
        /// </summary>
        /// <param name="parser">The parser. All assemblies are added to this parser.</param>
        /// <param name="scriptOwner">The owner of the script that is being edited.</param>
        private void UpdateAssemblyReferences(PeldevioScriptingCsParser parser, IScriptOwner scriptOwner)
        {
            // With no project open no references are added, which is the state a parser created
            // before a project loads is left in.
            if (this.ProjectManager.Project == null)
            {
                return;
            }

            this.UpdatePredefinedTypeReferences(parser, scriptOwner);
            // NuGet assemblies are registered after the script owner's own references. With a null
            // script owner, as when the parser is first created, only the NuGet assemblies are
            // added.
            this.RegisterNuGetAssemblies(parser);
        }
        #endregion Private
    }
}
