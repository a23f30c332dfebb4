using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Threading;
using System.Windows.Forms;
using Core.Api.Application;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Engine.Application;
using Core.Component.Engine.Instantiation;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Generated;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.ProjectInformation;
using Tests.CoreParts;
using Tests.Tags;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace Tests.Startup
{
    /// <summary>
    /// The Background screen's jobs through the program's own start, behind the licence check (the licence tool's
    /// check and PeldevioApplication.Run's are not run): the tools Modules.cfgtool lists, the root components
    /// Globals.Main names, the screen the screen manager hands out through its path index, shown as the main
    /// screen, with the Modbus device stand-in on a free port.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class BackgroundScreenStartTests
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string BrandName => null;

            public string StartupPath => Path.GetDirectoryName(typeof(Globals).Assembly.Location);

            public string HostingApplication => Path.GetFileName(typeof(Globals).Assembly.Location);

            public bool IsInSimulationMode => true;
        }

        // The root components Globals.Main hands to Go.
        private static readonly string[] RootComponents = { "Tags", "Modbus_TCP", "Modbus_RTU", "AlarmServer", "MultipleLanguages", "Expressions", "LicenseRootComponent", "ProjectConfiguration", "Security", "SntpClientRootComponent", "ProjectImages" };

        private Background background;

        static BackgroundScreenStartTests()
        {
            // Without a handler, Mono's Windows Forms ends the application on an exception in a window message
            // (Windows shows its exception dialog); here NotifierView.OnResize calls Gdi32.dll, which Linux has not.
            Application.ThreadException += (sender, args) => Console.WriteLine(args.Exception);
        }

        /// <summary>
        /// GlobalsBase keeps the global reference service it first looked up; a start in this process looks it up again.
        /// </summary>
        private static void LookUpGlobalReferenceServiceAgain()
        {
            typeof(GlobalsBase).GetField("GlobalReferenceService", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>());
        }

        /// <summary>
        /// Starts the program on a thread of its own, its UI thread (as Main's), runs the test there and stops the program.
        /// </summary>
        private void RunProgram(Action<ModbusTagTests.Device> test)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    RunProgramOnThisThread(test);
                }
                catch (Exception exception)
                {
                    failure = exception;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            Assert.True(thread.Join(TimeSpan.FromMinutes(1)), "the program's thread did not end");
            if (failure != null)
            {
                throw new Exception(failure.Message, failure);
            }
        }

        private void RunProgramOnThisThread(Action<ModbusTagTests.Device> test)
        {
            int port = ModbusTagTests.FreePort();
            using (var device = new ModbusTagTests.Device(port, "1=42", "3=500"))
            {
                DataItemProxyFactory.Instance.Clear();
                typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                LookUpGlobalReferenceServiceAgain();

                // Globals.Main, with the tools of Modules.cfgtool but the licence tool, for the project's executable
                ServiceContainerCF.Instance.Clear();
                GlobalsBase.IsCompiledForCE = true;
                Start.SetGlobals(new Globals());
                var application = new ProjectApplication();
                XDocument tools = XDocument.Load(Path.Combine(application.StartupPath, "Modules.cfgtool"));
                tools.Root.Elements("Tool").Where(tool => tool.Element("ObjectTypeName").Value.EndsWith(".LicenseToolCF")).Remove();
                string toolList = Path.Combine(Path.GetTempPath(), "Modules." + Guid.NewGuid().ToString("N") + ".cfgtool");
                tools.Save(toolList);
                ServiceContainerCF.Instance.Clear();
                // earlier runs' comm error status would show on this start's notifier
                Start.StopCommErrorStatus();
                IToolManager toolManager = Start.KeepOpcClientTool(new ApplicationEngineCe().CreateToolManager(true, application, toolList));
                // The start shows the test mode notification, which hides itself 15 s later through the UI thread helper
                // of that time: in this process a later test's, whose thread cannot hide this thread's notifier window
                // (Mono's Windows Forms then waits for ever). The program's end hides it here, on its own UI thread.
                NotificationLogic testModeNotification = null;
                toolManager.ToolInitialized += (tool, e) => testModeNotification = tool is ProjectInformationToolCF
                    ? (NotificationLogic)typeof(ProjectInformationToolCF).GetField("_notificationLogic", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tool)
                    : testModeNotification;
                Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
                File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                    "Host=localhost\nPort=" + port + "\nStation=1\nTimeout=500\n");

                // GlobalsBase.Go up to Run
                typeof(GlobalsBase).GetProperty("ExecutablePath").GetSetMethod(true).Invoke(null, new object[] { typeof(Globals).Module.FullyQualifiedName });
                toolManager.LoadTools();
                PeldevioApplication.Initialize();
                toolManager.Start();
                var rootComponents = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
                try
                {
                    rootComponents.LoadConfig(typeof(Globals).Namespace, RootComponents);
                    rootComponents.Start();
                    background = (Background)Globals.Background.AdaptedObject;
                    PeldevioApplication.SetMainScreen(background);
                    using (var mainScreen = (Form)PeldevioApplication.MainScreen)
                    {
                        mainScreen.Show();
                        Application.DoEvents();
                        test(device);
                    }
                }
                finally
                {
                    if (testModeNotification != null)
                    {
                        ((System.Threading.Timer)typeof(NotificationLogic).GetField("timer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(testModeNotification))?.Dispose();
                        testModeNotification.HideNotification();
                    }

                    Start.StopCommErrorStatus();

                    // GlobalsBase.Go's end
                    toolManager.StopStoppable();
                    rootComponents.Stop();
                    // the process would end here: its tools' timers go with it
                    toolManager.Stop();
                    ServiceContainerCF.Instance.Clear();
                    // and the next start in this process (another test's too)
                    LookUpGlobalReferenceServiceAgain();
                    File.Delete(toolList);
                }
            }
        }

        private T Control<T>(string name)
        {
            return (T)typeof(Background).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(background);
        }

        /// <summary>
        /// The value the control shows.
        /// </summary>
        private int Shown(string name)
        {
            object control = Control<object>(name);
            object value = control.GetType().GetProperty("Value").GetValue(control);
            return value is VariantValue ? ((VariantValue)value).Int : Convert.ToInt32(value);
        }

        /// <summary>
        /// Presses and releases the left mouse button on the screen at the part of the control given (0..1 of its
        /// width, its middle height): the button messages go to the screen's window procedure, as the display's would.
        /// </summary>
        private void Press(string name, double across = 0.5)
        {
            object control = Control<object>(name);
            Func<string, int> get = property => Convert.ToInt32(control.GetType().GetProperty(property).GetValue(control));
            int x = get("Left") + (int)(get("Width") * across), y = get("Top") + get("Height") / 2;
            MethodInfo windowProcedure = typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance);
            foreach (int message in new[] { 0x201, 0x202 })
            {
                windowProcedure.Invoke(background, new object[] { Message.Create(background.Handle, message, (IntPtr)(message == 0x201 ? 1 : 0), (IntPtr)((y << 16) | x)) });
            }
        }

        /// <summary>
        /// Waits (up to 30 s, for a loaded machine) while the program's UI thread handles its messages.
        /// </summary>
        private static bool Within(Func<bool> condition)
        {
            for (int i = 0; i < 300 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            return condition();
        }

        [Fact]
        public void TheClockShowsTheTime()
        {
            RunProgram(device =>
            {
                var clock = Control<DigitalClockCF>("m_DigitalClock");
                Assert.True(Within(() =>
                {
                    DateTime now = DateTime.Now;
                    return clock.Text == now.ToShortDateString() + " " + now.ToShortTimeString();
                }));
            });
        }

        [Fact]
        public void D1AndA0ShowTheDevicesValuesAndFollowItsChanges()
        {
            RunProgram(device =>
            {
                Assert.True(Within(() => Shown("m_AnalogNumeric1") == 42 && Shown("m_AnalogNumeric2") == 500 && Shown("m_LinearMeter") == 500));
                device.Set(1, 43);
                device.Set(3, 250);
                Assert.True(Within(() => Shown("m_AnalogNumeric1") == 43 && Shown("m_AnalogNumeric2") == 250 && Shown("m_LinearMeter") == 250));
            });
        }

        [Fact]
        public void TheSliderAndThe0And255ButtonsWriteD0()
        {
            RunProgram(device =>
            {
                Press("m_Switch02");
                Assert.True(Within(() => device.Get(0) == 255));
                Press("m_Switch01");
                Assert.True(Within(() => device.Get(0) == 0));
                Press("m_Slider");
                Assert.True(Within(() => device.Get(0) > 0 && device.Get(0) < 255));
            });
        }

        [Fact]
        public void TheSlidersLeftKeyAtItsMinimumHandsNoValueBelowIt()
        {
            RunProgram(device =>
            {
                var slider = Control<SliderCF>("m_Slider");
                Assert.True(Within(() => Shown("m_Slider") == 0));
                var handed = new System.Collections.Generic.List<double>();
                ((IInternalValue)slider).InternalValueChanged += (sender, e) => handed.Add(Convert.ToDouble(e.Value));

                // a key panel edit: the Left key, then the end of the edit
                var edit = (Peldevio.ApplicationFramework.Interfaces.KeyPanel.IKeyPanelEditControl)slider;
                edit.InEditMode = true;
                edit.HandleKeyEvent(new Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs(Keys.Left, IntPtr.Zero, Peldevio.ApplicationFramework.Interfaces.Events.TerminalKeyEventArgs.KeyCommand.Key));
                edit.InEditMode = false;

                Assert.DoesNotContain(handed, value => value < slider.Minimum);
            });
        }

        [Fact]
        public void TheSwitchTogglesR0AndItsLampFollows()
        {
            RunProgram(device =>
            {
                Assert.True(Within(() => Shown("m_MultiPicture1") == 0));
                Press("m_MultiPicture4");
                Assert.True(Within(() => device.Get(2) == 1 && Shown("m_MultiPicture1") == 1));
                Press("m_MultiPicture4");
                Assert.True(Within(() => device.Get(2) == 0 && Shown("m_MultiPicture1") == 0));
            });
        }
    }
}
