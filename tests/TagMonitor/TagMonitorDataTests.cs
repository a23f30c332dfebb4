using System.IO;
using Core.Api.Service;
using Core.Api.Tools;
using Peldevio.ApplicationFramework.Controls.TagMonitor;
using Peldevio.ApplicationFramework.Interfaces.TagMonitor;
using Peldevio.ApplicationFramework.Tools.Serialization;
using Peldevio.ApplicationFramework.Tools.TagMonitor;
using Tests.CoreParts;
using Xunit;

namespace Tests.TagMonitor
{
    /// <summary>
    /// The tag lists of the tag monitors, kept by the runtime's tag monitor data tool.
    /// </summary>
    [Collection(ServiceContainerCollection.Name)]
    public class TagMonitorDataTests
    {
        [Fact]
        public void TheTagsOfATagMonitorAreKeptBesideTheProgramForTheNextStart()
        {
            string file = Path.Combine(new TestApplication().StartupPath, "tagmonitorsdata.xml");
            File.Delete(file);
            IToolManager toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(ObjectSerializationToolCF)),
                Start.RuntimeTool(typeof(TagMonitorDataToolCF))));
            toolManager.LoadTools();
            toolManager.Start();
            try
            {
                var tagMonitorData = ServiceContainerCF.GetService<ITagMonitorDataServiceCF>();
                tagMonitorData.AddTag("TagMonitor1", "Tags.D1");
                tagMonitorData.AddTag("TagMonitor1", "Tags.A0");
                tagMonitorData.RemoveTag("TagMonitor1", "Tags.D1");

                Assert.True(File.Exists(file));
                var nextStart = new TagMonitorDataServiceCF(new TagMonitorDataFileHelper());
                Assert.Equal(new[] { "Tags.A0" }, nextStart.ReadTags("TagMonitor1"));
            }
            finally
            {
                toolManager.Stop();
                File.Delete(file);
            }
        }
    }
}
