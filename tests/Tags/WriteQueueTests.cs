using System;
using System.Collections.Generic;
using System.Threading;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Xunit;

namespace Tests.Tags
{
    /// <summary>
    /// The write queue between the tags and the data source: what reaches the controller for each
    /// kind of write, and what happens when the controller does not take it.
    /// </summary>
    public class WriteQueueTests
    {
        private sealed class Controller : IWriteQueueDataSource
        {
            public double Held;
            public bool ReadWorks = true;
            public bool WriteWorks = true;
            public readonly List<string> Calls = new List<string>();
            public readonly SemaphoreSlim Done = new SemaphoreSlim(0);

            public string Name => "Modbus_TCP";
            public string GetDataItemName(int cookie) => "DataItem" + cookie;
            public bool IsValid(int cookie) => cookie != 0;
            public bool SetValues(int[] cookies, object[] values) => Record("Set", cookies, values);
            public bool WriteValues(int[] cookies, object[] values) => Record("Write", cookies, values);

            public bool ReadValue(int cookie, out double value)
            {
                value = Held;
                return ReadWorks;
            }

            public void SetValueFromSource(int cookie)
            {
                Calls.Add("FromSource " + cookie);
                Done.Release();
            }

            public void SetSetpointValue(int cookie, object value)
            {
            }

            private bool Record(string kind, int[] cookies, object[] values)
            {
                Calls.Add(kind + " " + cookies[0] + "=" + Convert.ToDouble(values[0]));
                Done.Release();
                return WriteWorks;
            }
        }

        private static string Run(Controller controller, WriteQueueOperationType operation, object value, int calls = 1)
        {
            IDataSourceWriteQueue queue = new DataSourceWriteQueue(controller);
            try
            {
                controller.Calls.Clear();
                queue.Add(operation, 3, value);
                for (var i = 0; i < calls; i++)
                {
                    Assert.True(controller.Done.Wait(5000));
                }

                return string.Join(", ", controller.Calls);
            }
            finally
            {
                ((IDisposable)queue).Dispose();
            }
        }

        [Fact]
        public void AToggleWritesTheInverseOfWhatTheControllerHoldsAndAnIncrementAddsToIt()
        {
            var controller = new Controller { Held = 0 };
            Assert.Equal("Write 3=1", Run(controller, WriteQueueOperationType.Toggle, null));
            controller.Held = 255;
            Assert.Equal("Write 3=0", Run(controller, WriteQueueOperationType.Toggle, null));
            Assert.Equal("Write 3=260", Run(controller, WriteQueueOperationType.Increment, 5));
            Assert.Equal("Set 3=42", Run(controller, WriteQueueOperationType.Set, (ushort)42));
        }

        [Fact]
        public void AWriteOrReadTheControllerRefusesGivesTheItemBackTheControllersValue()
        {
            var controller = new Controller { WriteWorks = false };
            Assert.Equal("Write 3=255, FromSource 3", Run(controller, WriteQueueOperationType.Write, (short)255, 2));

            controller = new Controller { ReadWorks = false };
            Assert.Equal("FromSource 3", Run(controller, WriteQueueOperationType.Toggle, null));
        }
    }
}
