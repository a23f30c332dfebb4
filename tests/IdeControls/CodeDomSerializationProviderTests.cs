using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design.Serialization;
using Core.Component.Api.CodeGeneration;
using Core.Component.Engine.Design;
using Xunit;

namespace Tests.IdeControls
{
    public class CodeDomSerializationProviderTests
    {
        // (Mono's serialization manager serializes no primitives, so the dictionary serializer's
        // Add calls are followed through the code, not run here.)
        [Fact]
        public void DictionariesGetTheDictionarySerializerAndTypesTheCustomOneUnlessOneWasChosen()
        {
            IDesignerSerializationProvider provider = new CodeFormattingCodeDomSerializationProvider();
            var manager = new DesignerSerializationManager();

            var dictionarySerializer = provider.GetSerializer(manager, null, typeof(Dictionary<string, int>), typeof(CodeDomSerializer));
            Assert.Equal("DictionaryCodeDomSerializer", dictionarySerializer.GetType().Name);
            Assert.Same(dictionarySerializer, provider.GetSerializer(manager, null, typeof(Hashtable), typeof(CodeDomSerializer)));
            Assert.Null(provider.GetSerializer(manager, dictionarySerializer, typeof(Hashtable), typeof(CodeDomSerializer)));
            Assert.Null(provider.GetSerializer(manager, null, typeof(string), typeof(CodeDomSerializer)));

            Assert.IsType<CustomTypeCodeDomSerializer>(provider.GetSerializer(manager, null, typeof(object), typeof(TypeCodeDomSerializer)));
            var chosen = new TypeCodeDomSerializer();
            Assert.Same(chosen, provider.GetSerializer(manager, chosen, typeof(object), typeof(TypeCodeDomSerializer)));
        }
    }
}
