using System;
using System.Collections.Generic;
using System.Linq;
using Core.Api.Actions.Interfaces;
using Core.Api.Service;
using Peldevio.ApplicationFramework.IdeStart;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Constants;
using Peldevio.ApplicationFramework.Tools.Action;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;
using Peldevio.ApplicationFramework.Tools.Database;
using Peldevio.ApplicationFramework.Tools.Run;
using Peldevio.ApplicationFramework.Tools.Screen;
using Tests.CoreParts;
using Tests.Extensions;
using Xunit;

namespace Tests.IdeTools
{
    /// <summary>
    /// The action service the IDE's tools hand their action types to, and the system tag service the
    /// database tool asks for.
    /// </summary>
    public sealed class ActionServiceDoubleTool : ServiceDoubleTool
    {
        public static readonly List<Type> ToolActionTypes = new List<Type>();

        protected override void RegisterServices()
        {
            RegisterService<IActionService>(new ServiceDouble<IActionService>()
                .On("AddActionTypeFromTool", a => { ToolActionTypes.Add((Type)a[0]); return null; }).Service);
            RegisterService<ISystemTagServiceIde>(new ServiceDouble<ISystemTagServiceIde>().Service);
        }
    }

    /// <summary>
    /// The IDE offers the actions of the types its tools hand to the action service, and opens an
    /// action's editor from the type its [Action] attribute names ("…, ToolsIde"): ActionService takes ActionAttribute.EditorType, which finds the editor in Ide once the start
    /// registered the map of original assembly names. The editor then writes the parameters ActionService
    /// made from the contract's method, by their names.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class ActionEditorJoinTests : IDisposable
    {
        public void Dispose()
        {
            ServiceContainerCF.Instance.Clear();
        }

        [Fact]
        public void PrintScreenActionNamesItsEditorWhichFillsTheActionsParameters()
        {
            OriginalAssemblies.Register();
            var method = typeof(IPrintScreenService).GetMethod(nameof(IPrintScreenService.PrintCurrentScreen));
            var attribute = method.GetCustomAttributes(typeof(ActionAttribute), false).Cast<ActionAttribute>().Single();
            Assert.Equal(typeof(PrintScreenViewModel), attribute.EditorType);

            IAction action = ActionOf(method);
            ((IActionEditor)new PrintScreenViewModel()).Action = action;

            Assert.Equal(new object[] { "SaveScreenShot", "AppData", "" }, action.ActionMethodInfo.ActionParameterInfo.Select(p => p.Value).ToArray());
        }

        [Fact]
        public void RunEditorWritesTheProgramAndArgumentsIntoTheRunActionsParameters()
        {
            IAction action = ActionOf(typeof(IRunService).GetMethod(nameof(IRunService.LegacyRun)));
            var editor = new RunViewModel();
            ((IActionEditor)editor).Action = action;

            editor.ExecutableCommand.Execute("report.exe");
            editor.ArgumentsCommand.Execute("/daily");

            Assert.Equal(new object[] { "report.exe", "/daily" }, action.ActionMethodInfo.ActionParameterInfo.Select(p => p.Value).ToArray());
        }

        /// <summary>
        /// The run design tool, the screen manager tool and the database tool hand on the services whose
        /// Run, screen (ActionConstants' names) and cleanup actions are offered.
        /// </summary>
        [Fact]
        public void ToolsOfferTheActionsOfTheirServices()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.TestTool(typeof(ActionServiceDoubleTool)), Start.RuntimeTool(typeof(RunDesignTool)), Start.RuntimeTool(typeof(ScreenManagerIdeTool))));
            toolManager.LoadTools();
            toolManager.Start();
            // The database tool's Init as the tool manager calls it (its RegisterServices needs the project manager, whose members name WPF types).
            Core.Api.Tools.ITool database = new DatabaseToolIde();
            database.Owner = ServiceContainerCF.Instance;
            database.Init();

            var offered = ActionServiceDoubleTool.ToolActionTypes
                .SelectMany(t => t.GetMethods())
                .SelectMany(m => m.GetCustomAttributes(typeof(ActionAttribute), false).Cast<ActionAttribute>())
                .Select(a => a.Name);
            Assert.Subset(new HashSet<string>(offered), new HashSet<string>
            {
                "Run", ActionConstants.ShowStartScreenActionResourceKey, ActionConstants.ShowPreviousScreenActionResourceKey,
                ActionConstants.ShowNextScreenActionResourceKey, ActionConstants.CleanupDatabaseActionResourceKey,
            });
        }

        /// <summary>
        /// The action as ActionService.CreateIActionFrom makes it from the contract's method (ActionService
        /// itself doesn't load under Mono); the editors' view model base takes the command manager.
        /// </summary>
        private static IAction ActionOf(System.Reflection.MethodInfo method)
        {
            ServiceContainerCF.Instance.AddService(typeof(ICommandManagerService), new ServiceDouble<ICommandManagerService>().Service);
            var parameters = new ActionParameterInfoList();
            parameters.AddRange(method.GetParameters()
                .Select(p => new ActionParameterInfo { ParameterType = p.ParameterType, ParameterName = p.Name, Position = p.Position }));
            return new Peldevio.ApplicationFramework.Tools.Action.Action(new ActionMethodInfo(method.Name) { ActionParameterInfo = parameters });
        }
    }
}
