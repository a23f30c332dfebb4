using System;
using System.Globalization;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Instantiation;
using Core.Controls.Api.Bindings.PropertyBinders;
using Core.Engine.GlobalReference;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interop.DataSource;
using Tests.CoreParts;
using Xunit;

namespace Tests.CommonParts.Generated
{
    /// <summary>
    /// The Tags root component as the generated project holds it, with one tag.
    /// </summary>
    public sealed class Tags : RootComponent
    {
        public Tag D0 = new Tag();
    }

    /// <summary>
    /// A controller tag holding one 32-bit integer (the controller side is not part of these tests).
    /// </summary>
    public sealed class Tag : IDataItemProxySource
    {
        private VariantValue value = new VariantValue(0);

        public event EventHandler<ValueChangedEventArgs> ValueChange;

        public string Name => "D0";

        public object Value
        {
            get { return value; }
            set
            {
                this.value = value as VariantValue ?? new VariantValue(value);
                ValueChange?.Invoke(this, new ValueChangedEventArgs(this.value));
            }
        }

        public VariantValue[] Values
        {
            get { return new[] { value }; }
            set { Value = value[0]; }
        }

        public BEDATATYPE GlobalDataTypeOrDataTypeIfDefault => BEDATATYPE.INT32;

        public bool IsQualityChanged => false;

        public short ArraySize => 1;
    }
}

namespace Tests.CommonParts
{
    using Generated;

    [Collection(ServiceContainerCollection.Name)]
    public class DataBindingTests
    {
        /// <summary>
        /// A screen control with a Level property and its LevelChanged event.
        /// </summary>
        private sealed class Gauge : BindableObject
        {
            private int level;

            public event EventHandler LevelChanged;

            public int Level
            {
                get { return level; }
                set
                {
                    level = value;
                    LevelChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Shows a tag's value at twice its size.
        /// </summary>
        private sealed class DoublingConverter : IValueConverterCF
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return ((VariantValue)value).Int * 2;
            }
        }

        /// <summary>
        /// Starts the engine's global references and root components and creates the Tags root, as the start does.
        /// </summary>
        private static Tags StartWithTags()
        {
            var toolManager = Start.CreateToolManager(Start.WriteToolList(
                Start.RuntimeTool(typeof(GlobalReferenceTool)),
                Start.RuntimeTool(typeof(RootComponentTool))));
            toolManager.LoadTools();
            toolManager.Start();
            var setup = ServiceContainerCF.GetService<IRootComponentServiceSetup>();
            setup.LoadConfig("Tests.CommonParts.Generated", new[] { "Tags" });
            DataItemProxyFactory.Instance.Clear();
            return ServiceContainerCF.GetService<Core.Api.GlobalReference.IGlobalReferenceService>().GetObject<Tags>("Tags");
        }

        [Fact]
        public void TheFactoryFindsATagByItsPathAndGivesNoProxyForAPathWithoutTag()
        {
            var tags = StartWithTags();
            tags.D0.Value = 42;

            var proxy = DataItemProxyFactory.Instance.GetProxy("Tags.D0");

            Assert.True(proxy.IsConnected);
            Assert.Equal(42, ((VariantValue)proxy.Value).Int);
            Assert.Same(proxy, DataItemProxyFactory.Instance.GetProxy("Tags.D0"));
            Assert.Null(DataItemProxyFactory.Instance.GetProxy("Tags.D9"));
        }

        [Fact]
        public void ABindingSetsTheControlFromTheTagThroughItsConverterAndWritesTheControlsChangesToTheTag()
        {
            var tags = StartWithTags();
            tags.D0.Value = 5;
            var factory = DataItemProxyFactory.Instance;
            factory.StartRecordProxies("Screen1");
            var proxy = factory.GetProxy("Tags.D0");
            factory.EndRecordProxies("Screen1");
            var gauge = new Gauge();

            gauge.DataBindings.Add(new DynamicBinding("Level", proxy, "Value", false, DataSourceUpdateMode.OnPropertyChanged, new DoublingConverter()));
            Assert.Equal(10, gauge.Level);

            // The screen refreshes its recorded proxies on a timer; the control follows the tag from then on.
            tags.D0.Value = 21;
            Assert.Equal(10, gauge.Level);
            factory.RefreshDataItems();
            Assert.Equal(42, gauge.Level);

            gauge.Level = 7;
            Assert.Equal(7, ((VariantValue)tags.D0.Value).Int);
        }
    }
}
