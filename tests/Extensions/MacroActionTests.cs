using System;
using System.IO;
using System.Linq;
using ADPMacro;
using Core.Api.Service;
using Core.Engine.GlobalReference;
using MacroExtensions.Interface;
using MacroExtensions.Macro;
using Peldevio.ApplicationFramework.Tools.Screen;
using Tests.CoreParts;
using Xunit;

namespace Tests.Extensions
{
    [Collection(ServiceContainerCollection.Name)]
    public class MacroActionTests
    {
        [Fact]
        public void ButtonOnAndOffMacrosRunTheButtonsMacrosOnTheMacroDriverBesideTheRuntime()
        {
            string folder = Path.Combine(Path.GetTempPath(), "macro" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ADPMACRO.EXE"), string.Empty);
            string currentDirectory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = folder;
            try
            {
                var toolManager = Start.CreateToolManager(Start.WriteToolList(
                    Start.RuntimeTool(typeof(GlobalReferenceTool)),
                    Start.RuntimeTool(typeof(ScreenManagerToolCF)),
                    Start.RuntimeTool(typeof(MacroActionTool))));
                toolManager.LoadTools();
                toolManager.Start();
                int before = MacroDriver.RunMacros.Length;

                var macros = ServiceContainerCF.GetService<IMacroActionService>();
                macros.ButtonOnMacro("Main", "Pump1");
                macros.ButtonOffMacro("Main", "Pump1");

                Assert.Equal(
                    new[] { "RUNTIMESTART", "RUNTIMESTARTED", "BUTTON_ON_Main_Pump1", "BUTTON_OFF_Main_Pump1" },
                    MacroDriver.RunMacros.Skip(before).ToArray());
            }
            finally
            {
                Environment.CurrentDirectory = currentDirectory;
                Directory.Delete(folder, true);
            }
        }
    }
}
