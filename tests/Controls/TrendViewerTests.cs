using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Core.Api.Application;
using Core.Api.GlobalReference;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Runtime;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Dialogs.TrendViewer;
using Peldevio.ApplicationFramework.Controls.Trend;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.TrendViewer;
using Tests.Extensions;
using Xunit;
using Form = Peldevio.ApplicationFramework.Controls.Controls.Form;

namespace Tests.Controls
{
    /// <summary>
    /// A trend viewer on a screen: on each tick of the panel's timer its curve takes the value of
    /// its tag and draws it.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class TrendViewerTests : IDisposable
    {
        private static readonly Type[] Services =
        {
            typeof(IGlobalReferenceService), typeof(IDateTimeEditService), typeof(ITimerService),
            typeof(IFastLoggingFeatureLogicService), typeof(ITrendDataServiceCF), typeof(IDrawingServiceCF), typeof(IRenderableControlService), typeof(IScreenManager), typeof(INativeAPI)
        };

        private readonly GlobalDataItem tag = new GlobalDataItem();
        private readonly List<Action<int, bool>> ticks = new List<Action<int, bool>>();
        private DateTime now = new DateTime(2026, 12, 13, 14, 0, 0);

        public TrendViewerTests()
        {
            var tags = new ServiceDouble<IGlobalReferenceService>()
                .On("GetObject", args => (string)args[0] == "Tags.A0" ? tag : null)
                .On("GetObjects", args => new IDataLogger[0]).Service;
            var clock = new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", args => now).Service;
            Register(typeof(IGlobalReferenceService), tags);
            Register(typeof(IDateTimeEditService), clock);
            Register(typeof(ITimerService), new ServiceDouble<ITimerService>().On("Register", args =>
            {
                ticks.Add((Action<int, bool>)args[1]);
                return null;
            }).Service);
            Register(typeof(INativeAPI), new NativeAPIWinForms());
            Register(typeof(IDrawingServiceCF), new Peldevio.ApplicationFramework.Tools.Drawing.DrawingServiceCF());
            // The trend's background as the designer renders it for the panel.
            var background = new Bitmap(320, 200);
            var rendered = new ServiceDouble<INativeBitmap>().On("get_Bitmap", args => background).On("get_Width", args => 320).On("get_Height", args => 200).Service;
            Register(typeof(IRenderableControlService), new ServiceDouble<IRenderableControlService>().On("GetSymbol", args => (string)args[0] == "Background.Trend1" ? rendered : null).Service);
            Register(typeof(IFastLoggingFeatureLogicService), new ServiceDouble<IFastLoggingFeatureLogicService>().Service);
            // The trend data tool's service, its caches set up from the project's trend viewer list.
            var trendData = new TrendData(tags, clock);
            trendData.Setup(new XDocument(new XElement("TrendViewers",
                new XElement("TrendViewer", new XAttribute("Name", "Background.Trend1"), new XAttribute("Time", "PT4M"), new XAttribute("HistoryInterval", "300"),
                    new XElement("DataSources", new XElement("DataSource", new XAttribute("Name", "Tags.A0")))))));
            Register(typeof(ITrendDataServiceCF), trendData);
            // The application's thread helper may be an earlier test's, of a thread that has ended: this test's thread is the UI thread.
            typeof(PeldevioApplication).GetProperty("PeldevioThreadHelper", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            PeldevioApplication.Initialize();
        }

        public void Dispose()
        {
            foreach (Type service in Services)
            {
                ServiceContainerCF.Instance.RemoveService(service);
            }
        }

        private static void Register(Type service, object instance)
        {
            if (ServiceContainerCF.Instance.GetService(service) != null)
            {
                ServiceContainerCF.Instance.RemoveService(service);
            }

            ServiceContainerCF.Instance.AddService(service, instance);
        }

        [Fact]
        public void TheCurveTakesItsTagsValuesOnEachTick()
        {
            using (var screen = BackgroundScreenControlsTests.NewScreen(400, 300))
            {
                CurveCF curve;
                TrendViewerCF trend = ShowTrend(screen, out curve);

                tag.Value = new VariantValue(20);
                Tick();
                tag.Value = new VariantValue(80);
                Tick();

                Assert.Equal(80d, ((VariantValue)((ICurve)curve).GetCurveValueAtTime(now)).Double);
                Assert.Equal(20d, ((VariantValue)((ICurve)curve).GetCurveValueAtTime(now.AddSeconds(-1))).Double);
                Assert.Contains(Color.Red.ToArgb(), Pixels(trend.WorkAreaBitmap));
            }
        }

        [Fact]
        public void PressingTheCurvesIconInTheLegendHidesTheCurve()
        {
            using (var screen = BackgroundScreenControlsTests.NewScreen(400, 300))
            {
                Register(typeof(IScreenManager), new ServiceDouble<IScreenManager>().On("get_ActiveScreen", args => screen).Service);
                CurveCF curve;
                TrendViewerCF trend = ShowTrend(screen, out curve);

                trend.ShowLegend();
                var legend = screen.OwnedForms.OfType<TrendViewerLegend>().Single();
                Control legendArea = legend.Controls.OfType<System.Windows.Forms.Panel>().Single();
                Press(legendArea, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 8, 8, 0));

                Assert.False(((ICurve)curve).IsVisible);
                Assert.Equal(new[] { false }, trend.TrendViewerLegendSettings.CurveVisibility);
                ((ITrendViewerCF)trend).CloseTrendLegend();
            }
        }

        [Fact]
        public void ConfirmingTheHistoryDialogShowsItsRange()
        {
            using (var screen = BackgroundScreenControlsTests.NewScreen(400, 300))
            {
                Register(typeof(IScreenManager), new ServiceDouble<IScreenManager>().On("get_ActiveScreen", args => screen).On("get_OpenScreens", args => new List<IScreen> { screen }).Service);
                if (GlobalsBase.Instance == null)
                {
                    // The project's globals, whose settings the dialog reads (their tool manager registers itself and its application).
                    Type[] types = { typeof(ICoreApplication), typeof(Core.Api.Tools.IToolManager) };
                    object[] kept = types.Select(type => ServiceContainerCF.Instance.GetService(type)).ToArray();
                    Array.ForEach(types, type => ServiceContainerCF.Instance.RemoveService(type));
                    Tests.CoreParts.Start.SetGlobals(new Peldevio.ApplicationFramework.Generated.Globals());
                    for (int i = 0; i < types.Length; i++)
                    {
                        ServiceContainerCF.Instance.RemoveService(types[i]);
                        if (kept[i] != null)
                        {
                            ServiceContainerCF.Instance.AddService(types[i], kept[i]);
                        }
                    }
                }

                CurveCF curve;
                TrendViewerCF trend = ShowTrend(screen, out curve);
                EventHandler pressOk = null;
                pressOk = (sender, e) =>
                {
                    var dialog = Application.OpenForms.OfType<TrendViewerHistoryDialog>().FirstOrDefault();
                    if (dialog == null)
                    {
                        return;
                    }

                    Application.Idle -= pressOk;
                    var okButton = new MouseEventArgs(MouseButtons.Left, 1, 393, 201, 0);
                    Press(dialog, "OnMouseDown", okButton);
                    Press(dialog, "OnMouseUp", okButton);
                    if (dialog.Visible)
                    {
                        dialog.Close();
                    }
                };
                Application.Idle += pressOk;

                trend.ShowHistory(string.Empty);

                Assert.True(trend.TrendViewerLogic.IsHistoryMode);
                Assert.Equal(TrendViewerLogic.DateTimeToDouble(now), trend.TimeScaleMaximum, 6);
                Assert.Equal(TrendViewerLogic.DateTimeToDouble(now - trend.TimeRange), trend.TimeScaleMinimum, 6);
            }
        }

        [Fact]
        public void ADataLoggerClearedWhileItsCachesTakeASampleWaitsForTheSample()
        {
            var sampling = new System.Threading.ManualResetEvent(false);
            var release = new System.Threading.ManualResetEvent(false);
            var source = new ServiceDouble<IValue>().On("get_Value", args =>
            {
                sampling.Set();
                release.WaitOne(10000);
                return new VariantValue(1);
            }).Service;
            var logItem = new ServiceDouble<ILogItem>().On("get_FullName", args => "Tags.A0").Service;
            EventHandler cleared = null;
            var logger = new ServiceDouble<IDataLogger>().On("get_Name", args => "Logger1")
                .On("get_LogItems", args => new System.ComponentModel.BindingList<ILogItem> { logItem })
                .On("add_Cleared", args =>
                {
                    cleared = (EventHandler)args[0];
                    return null;
                }).Service;
            var tags = new ServiceDouble<IGlobalReferenceService>().On("GetObject", args => source).On("GetObjects", args => new[] { logger }).Service;
            Register(typeof(IGlobalReferenceService), tags);
            var trendData = new TrendData(tags, new ServiceDouble<IDateTimeEditService>().On("get_LocalTime", args => now).Service);
            trendData.Setup(new XDocument(new XElement("TrendViewers",
                new XElement("TrendViewer", new XAttribute("Name", "Background.Trend1"), new XAttribute("Time", "PT4M"), new XAttribute("HistoryInterval", "300"),
                    new XElement("DataSources", new XElement("DataSource", new XAttribute("Name", "Tags.A0")))))));

            // The sampling timer's update, under way on its own thread, while the data logger is cleared.
            var update = typeof(TrendDataServiceCF).GetMethod("UpdateCurveDataCache", BindingFlags.Instance | BindingFlags.NonPublic);
            var sampler = new System.Threading.Thread(() => update.Invoke(trendData, new object[] { trendData.SamplingInterval }));
            sampler.Start();
            Assert.True(sampling.WaitOne(10000));
            var clearing = System.Threading.Tasks.Task.Run(() => cleared(logger, EventArgs.Empty));

            Assert.False(clearing.Wait(500));
            release.Set();
            Assert.True(clearing.Wait(10000));
            sampler.Join();
        }

        private static void Press(Control control, string handler, MouseEventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        /// <summary>
        /// A trend of one curve on Tags.A0, as the generated screen sets it up, shown and painted
        /// once (which starts it); its history loaded.
        /// </summary>
        private static TrendViewerCF ShowTrend(Form screen, out CurveCF curve)
        {
            var trend = new TrendViewerCF
            {
                Name = "Trend1", Left = 10, Top = 10, Width = 320, Height = 200, ValueScaleMinimum = 0, ValueScaleMaximum = 100,
                Background = new BrushCF(Color.Black), Foreground = new BrushCF(Color.White), ScaleColor = new BrushCF(Color.White), GridLineColor = new BrushCF(Color.Gray),
                IndicatorMargin = new ThicknessCF(40d, 20d, 10d, 30d), TimeTextScaleMargin = new ThicknessCF(40d, 175d, 10d, 5d),
                ValueTextScaleMargin = new ThicknessCF(2d, 20d, 285d, 30d), ValueTextScaleMaxMargin = new ThicknessCF(2d, 20d, 285d, 30d),
                ValueMajorScaleMargin = new ThicknessCF(30d, 20d, 282d, 30d), ValueMajorScaleMaxMargin = new ThicknessCF(30d, 20d, 282d, 30d),
                ValueMinorScaleMargin = new ThicknessCF(34d, 20d, 282d, 30d), ValueMinorScaleMaxMargin = new ThicknessCF(34d, 20d, 282d, 30d)
            };
            curve = new CurveCF { Name = "Curve1", Color = Color.Red, DataSourceName = "Tags.A0" };
            ((System.ComponentModel.ISupportInitialize)trend).BeginInit();
            trend.Curves.Add(curve);
            trend.ScreenOwnerName = "Background";
            screen.DrawingPrimitives.Add(trend);
            ((System.ComponentModel.ISupportInitialize)trend).EndInit();
            BackgroundScreenControlsTests.Paint(screen).Dispose();

            WaitUntil(() => !trend.TrendViewerLogic.IsLoadingData);
            return trend;
        }

        private void Tick()
        {
            now = now.AddSeconds(1);
            ticks.ForEach(tick => tick(1000, true));
        }

        private static void WaitUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }

            Assert.True(condition());
        }

        private static IEnumerable<int> Pixels(Bitmap bitmap)
        {
            for (int x = 0; x < bitmap.Width; x++)
            {
                for (int y = 0; y < bitmap.Height; y++)
                {
                    yield return bitmap.GetPixel(x, y).ToArgb();
                }
            }
        }

        private sealed class TrendData : TrendDataServiceCF
        {
            public TrendData(IGlobalReferenceService tags, IDateTimeEditService clock)
                : base(new LazyWrapper<IGlobalReferenceService>(() => tags), new LazyWrapper<IDateTimeEditService>(() => clock))
            {
            }

            public void Setup(XDocument trendViewers)
            {
                SetupCachesFromDocumentContent(trendViewers);
            }

            public int SamplingInterval => CurveDataCacheManager.SamplingIntervals.Single();
        }
    }
}
