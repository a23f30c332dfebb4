using System.IO;
using Peldevio.ApplicationFramework.Tools.Alarm.Remoting.Serializers;
using Xunit;

namespace Tests.Alarm
{
    /// <summary>
    /// The fast serializer and binary writer of the alarm server link.
    /// </summary>
    public sealed class AlarmRemotingSerializerTests
    {
        [Fact]
        public void AnArrayHoldingAPlainObjectIsWrittenAndTheItemsAfterItReadBack()
        {
            var serializer = new DefaultFastSerializer();
            var stream = new MemoryStream();

            serializer.Serialize(stream, new object[] { new object(), "next" });
            stream.Position = 0;
            var items = (object[])serializer.Deserialize(stream);

            Assert.Equal(2, items.Length);
            Assert.Equal("next", items[1]);
        }

        [Fact]
        public void AGenericArrayIsWrittenFromItsStartPosition()
        {
            var stream = new MemoryStream();

            new FSBinWriter(stream).WriteGenericArray(new short[] { 1, 2, 3 }, 2, 4);

            Assert.Equal(new byte[] { 2, 0, 3, 0 }, stream.ToArray());
        }
    }
}
