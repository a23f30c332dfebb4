using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Core.Api.Application;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Component.Engine.Instantiation;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Symbol;
using Peldevio.ApplicationFramework.Generated;
using Peldevio.ApplicationFramework.Interfaces;
using Tests.CoreParts;
using Tests.Tags;
using Xunit;
using Form = System.Windows.Forms.Form;

namespace Tests.Startup
{
    /// <summary>
    /// The Background screen's jobs, through the program's own start (Globals.Main up to the screen manager
    /// handing out Background; the licence check in PeldevioApplication.Run comes after and is not passed):
    /// the tool manager from Modules.cfgtool, the root components Main names, the screen from its path index,
    /// shown as the main screen, with the Modbus device stand-in on a free port.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public sealed class BackgroundScreenStartTests : IDisposable
    {
        private sealed class ProjectApplication : ICoreApplication
        {
            public string StartupPath => Path.GetDirectoryName(typeof(Globals).Assembly.Location);

            public string HostingApplication => Path.GetFileName(typeof(Globals).Assembly.Location);

            public bool IsInSimulationMode => true;
        }

        // The root components Globals.Main hands to Go.
        private static readonly string[] RootComponents = { "Tags", "Modbus_TCP", "Modbus_RTU", "AlarmServer", "MultipleLanguages", "Expressions", "LicenseRootComponent", "ProjectConfiguration", "Security", "SntpClientRootComponent", "ProjectImages" };

        private readonly ModbusTagTests.Device device;
        private readonly IToolManager toolManager;
        private readonly IRootComponentServiceSetup rootComponents;
        private readonly Background background;
        private readonly Form mainScreen;

        public BackgroundScreenStartTests()
        {
            int port = ModbusTagTests.FreePort();
            device = new ModbusTagTests.Device(port, "1=42", "3=500");
            ServiceContainerCF.Instance.Clear();
            DataItemProxyFactory.Instance.Clear();
            // This thread is the program's UI thread; the globals' lazy service lookups start afresh.
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(GlobalsBase).GetField("GlobalReferenceService", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, ServiceContainerCF.GetServiceLazy<IGlobalReferenceService>());

            // Globals.Main
            GlobalsBase.IsCompiledForCE = true;
            typeof(GlobalsBase).GetProperty("Instance").GetSetMethod(true).Invoke(null, new object[] { new Globals() });
            // The application is the project's executable, as when Project1.exe is the entry assembly (here the test host is).
            ServiceContainerCF.Instance.RemoveService(typeof(ICoreApplication));
            ServiceContainerCF.Instance.AddService(typeof(ICoreApplication), new ProjectApplication());
            Directory.CreateDirectory(PeldevioApplication.DriverSettingsLocalAppDataFolder);
            File.WriteAllText(Path.Combine(PeldevioApplication.DriverSettingsLocalAppDataFolder, "Modbus_TCP.settings"),
                "Host=localhost\nPort=" + port + "\nStation=1\nTimeout=500\n");

            // GlobalsBase.Go up to Run
            typeof(GlobalsBase).GetProperty("ExecutablePath").GetSetMethod(true).Invoke(null, new object[] { typeof(Globals).Module.FullyQualifiedName });
            toolManager = ServiceContainerCF.GetService<IToolManager>();
            toolManager.LoadTools();
            PeldevioApplication.Initialize();
            toolManager.Start();
            rootComponents = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            rootComponents.LoadConfig(typeof(Globals).Namespace, RootComponents);
            rootComponents.Start();
            background = (Background)Globals.Background.AdaptedObject;
            PeldevioApplication.SetMainScreen(background);
            mainScreen = (Form)PeldevioApplication.MainScreen;
            mainScreen.Show();
            Application.DoEvents();
        }

        public void Dispose()
        {
            mainScreen.Dispose();
            rootComponents.Stop();
            toolManager.Stop();
            device.Dispose();
            ServiceContainerCF.Instance.Clear();
        }

        private T Control<T>(string name)
        {
            return (T)typeof(Background).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(background);
        }

        private void Press(BaseObject control)
        {
            var point = new Point(control.Left + control.Width / 2, control.Top + control.Height / 2);
            Press(point);
        }

        private void Press(Point point)
        {
            var args = new MouseEventArgs(MouseButtons.Left, 1, point.X, point.Y, 0);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(background, new object[] { args });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(background, new object[] { args });
        }

        /// <summary>
        /// Waits while the program's UI thread handles its messages.
        /// </summary>
        private static bool Within(Func<bool> condition)
        {
            for (int i = 0; i < 100 && !condition(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }

            return condition();
        }

        [Fact]
        public void TheInputsShowTheDevicesValuesAndFollowThem()
        {
            var d1 = Control<AnalogNumeric>("m_AnalogNumeric1");
            var a0 = Control<AnalogNumeric>("m_AnalogNumeric2");
            var meter = Control<LinearMeterCF>("m_LinearMeter");
            Assert.Equal(new Size(800, 480), background.ClientSize);
            Assert.True(Within(() => d1.Text == "42" && a0.Text == "500" && meter.Value == 500d));

            device.Set(1, 43);
            device.Set(3, 250);
            Assert.True(Within(() => d1.Text == "43" && a0.Text == "250" && meter.Value == 250d));
        }

        [Fact]
        public void TheSliderWritesD0()
        {
            var slider = Control<SliderCF>("m_Slider");
            Press(new Point(slider.Left + slider.Width - 2, slider.Top + slider.Height / 2));

            Assert.True(slider.Value > 128);
            Assert.True(Within(() => device.Get(0) == (int)slider.Value));
        }

        [Fact]
        public void TheButtonsWrite255And0ToD0()
        {
            Press(Control<SymbolCF>("m_Switch02"));
            Assert.True(Within(() => device.Get(0) == 255));

            Press(Control<SymbolCF>("m_Switch01"));
            Assert.True(Within(() => device.Get(0) == 0));
        }

        [Fact]
        public void TheSwitchTogglesR0AndTheLampFollows()
        {
            var lamp = Control<SymbolCF>("m_MultiPicture1");
            Assert.True(Within(() => lamp.CurrentSymbolItem?.SymbolName == "led_red"));

            Press(Control<SymbolCF>("m_MultiPicture4"));
            Assert.True(Within(() => device.Get(2) == 1));
            Assert.True(Within(() => lamp.CurrentSymbolItem.SymbolName == "led_green"));
        }

        [Fact]
        public void TheClockShowsTheTime()
        {
            var clock = Control<DigitalClockCF>("m_DigitalClock");
            Assert.True(Within(() =>
            {
                DateTime now = DateTime.Now;
                return clock.Text == now.ToShortDateString() + " " + now.ToShortTimeString();
            }));
        }

        [Fact]
        public void AnOperatorsActionReachesTheAuditTrail()
        {
            // The project holds no audit trail: this one is the framework's, as a project with one creates it.
            using (new Peldevio.ApplicationFramework.Tools.AuditTrail.AuditTrail())
            {
                IAuditTrailService auditTrail = GlobalsBase.AuditTrailService;
                Press(Control<SymbolCF>("m_Switch02"));

                Assert.True(Within(() => auditTrail.GetLogItems()?.Any(item => item.Message == "Switch02 MouseDown 'Set Analog' 'Tags.D0'") == true));
            }
        }
    }
}
