using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Engine.DI.PlatformFactory;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Media;
using Peldevio.ApplicationFramework.Controls.PdfViewer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Tests.CoreParts;
using Xunit;

namespace Tests.Controls
{
    /// <summary>
    /// The PDF viewer and media player controls open with their buttons; off the panel the PDF
    /// viewer is the platform's simulation viewer and the media player has no video.
    /// </summary>
    [Collection(Tests.CoreParts.ServiceContainerCollection.Name)]
    public class PdfViewerAndMediaPlayerTests
    {
        [Fact]
        public void ThePdfViewerOpensWithThePlatformsViewer()
        {
            // The runtime's platform factory, which creates what the shipped PlatformFactory.xml names for a simulation.
            var toolManager = Start.CreateToolManager(Start.WriteToolList(Start.RuntimeTool(typeof(PlatformFactoryToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            try
            {
                using (var viewer = new PdfViewerControlCF())
                {
                    viewer.FileName = "manual.pdf";
                    viewer.Show();

                    Assert.Contains(All(viewer).OfType<PdfViewerSim>().Single().Controls.OfType<System.Windows.Forms.TextBox>(), box => box.Text == TextsCF.PdfNoSimulation);
                    Assert.Equal(9, All(viewer).OfType<ImageButton>().Count(button => button.Image != null));
                }
            }
            finally
            {
                toolManager.Stop();
            }
        }

        [Fact]
        public void TheMediaPlayerOpensWithoutVideo()
        {
            using (var player = new MediaPlayerCF())
            {
                player.Show();

                Assert.Equal(MediaStateCF.None, player.MediaState);
                Assert.Equal(3, All(player).OfType<ImageButton>().Count(button => button.Image != null));
            }
        }

        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
